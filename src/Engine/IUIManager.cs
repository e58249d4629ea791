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

		/// <summary>
		/// A modal window (the default) goes on the layer the priority names; UIModality.NONE puts it
		/// on the base layer 0. The callback is the onClosed continuation.
		/// </summary>
		Window showWindow(Type windowType, UIPriority priority = UIPriority.DEFAULT, Action<Window, object> callback = null, UIModality modal = UIModality.BACK_BLOCK);

		T showWindow<T>() where T : Window;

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
