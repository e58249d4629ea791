/*
 * Mirrors the coroutine methods of MonoBehaviour, so a MonoBehaviour subclass can implement it
 * with the methods it inherits and other code can start and stop coroutines through it.
 */
using System.Collections;
using UnityEngine;

namespace Engine
{
	public interface ICoroutineHost
	{
		// MonoBehaviour
		Coroutine StartCoroutine(IEnumerator routine);

		// MonoBehaviour
		void StopCoroutine(Coroutine routine);

		// MonoBehaviour
		void StopCoroutine(IEnumerator routine);

		// MonoBehaviour
		void StopAllCoroutines();
	}
}
