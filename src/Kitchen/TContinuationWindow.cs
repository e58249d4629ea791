/*
 * Window that bundles the continuation window's model, view and presenter through the base
 * constructor.
 */
namespace Kitchen {
	using Engine;

	public class TContinuationWindow: Window {
		public TContinuationWindow(
			IWindowModel model,
			IWindowView view, 
			IWindowPresenter presenter) : base(model, view, presenter) {}
	}
}
