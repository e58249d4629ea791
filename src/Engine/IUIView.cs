/*
 * Layered container that windows are inserted into at a layer index and removed from.
 */
using UnityEngine;

namespace Engine
{
	public interface IUIView
	{
		void insertWindow(Window window, int layer);

		void removeWindow(Window window);

		int layerCount { get; }
		Transform transform { get; }
	}
}
