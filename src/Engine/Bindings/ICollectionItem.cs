/*
 * Lets a collection item receive its data object and owning MonoBehaviour through init.
 */
using UnityEngine;

namespace Engine.Bindings
{
	public interface ICollectionItem
	{
		void init(object data, MonoBehaviour owner);
	}
}
