/*
 * Presenter handling the close and buy presses of the tray window.
 */
namespace Kitchen
{
	public interface IBuyTrayPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void buyPressed();
	}
}
