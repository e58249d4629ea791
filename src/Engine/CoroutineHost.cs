/*
 * Exposes this MonoBehaviour's coroutine methods through ICoroutineHost by explicit interface
 * implementation, so coroutines started through it run on this component and stop with it.
 */
using System.Collections;
using UnityEngine;

namespace Engine
{
    public class CoroutineHost : MonoBehaviour, ICoroutineHost
    {
        Coroutine ICoroutineHost.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        void ICoroutineHost.StopCoroutine(Coroutine routine)
        {
            StopCoroutine(routine);
        }

        void ICoroutineHost.StopCoroutine(IEnumerator routine)
        {
            StopCoroutine(routine);
        }

        void ICoroutineHost.StopAllCoroutines()
        {
            StopAllCoroutines();
        }
    }
}
