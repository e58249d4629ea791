/*
 * Window that ties a settings model, view and presenter together.
 */
using Engine;
 
namespace Kitchen {
	public class SettingsWindow: Window { 
		public SettingsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
	}
}
