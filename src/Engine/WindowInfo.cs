using UnityEngine;

namespace Engine
{
	///<summary>Links a window's game object with its Window</summary>
	public class WindowInfo : MonoBehaviour
	{
		/// <summary>
		/// Set by UIView.insertWindow when the window's game object is placed on a layer.
		/// </summary>
		public Window window;
	}
}
