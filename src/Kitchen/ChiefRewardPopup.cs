/*
 * Window that bundles the chief reward popup's model, view and presenter through the base Window
 * constructor.
 */
namespace Kitchen {
    
    using Engine;
    
	public class ChiefRewardPopup: Window {
		public ChiefRewardPopup(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) {}
	}
}
