using UnityEngine;

namespace Engine
{
	/// <summary>
	/// Lifts a window's own sorting orders above the layer it is put on.
	/// </summary>
	public static class SortingOrderAdjuster
	{
		/// <summary>
		/// Adds baseOrder to the sorting order of every Canvas and Renderer in view, inactive ones
		/// included, so their order inside the window is kept.
		/// </summary>
		public static void adjustOrdersInView(GameObject view, int baseOrder)
		{
			foreach(Canvas canvas in view.GetComponentsInChildren<Canvas>(true))
				canvas.sortingOrder += baseOrder;

			foreach(Renderer renderer in view.GetComponentsInChildren<Renderer>(true))
				renderer.sortingOrder += baseOrder;
		}
	}
}
