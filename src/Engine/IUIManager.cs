using System;

namespace Engine
{
	/// <summary>
	/// Opens and closes windows by type and layer, and raises the show and close callbacks.
	/// </summary>
	public interface IUIManager
	{
		Action<Window> onShowWindow { get; set; }
		Action<Window> onCloseWindow { get; set; }

		int openCount { get; }

		/// <summary>
		/// The onClosed callback receives the window and the result object passed when it closes.
		/// </summary>
		Window showWindow(Type windowType, int layer, Action<Window, object> onClosed = null);

		void closeWindow(Window window, object windowResult = null);

		/// <summary>
		/// Lets a model close its own window without holding the Window object.
		/// </summary>
		void closeWindow(IWindowModel windowModel, object windowResult = null);

		/// <summary>
		/// Passes a result object for a window, taking the window itself or its model.
		/// </summary>
		void sendWindowResult(Window window, object windowResult = null);

		void sendWindowResult(IWindowModel windowModel, object windowResult = null);

		void closeAll();

		Window findWindow(Type windowType);
	}
}
