/*
 * Presenter for the log-out window with only a close press.
 */
namespace Kitchen
{
	public interface IFBLogOutPresenter : Engine.IWindowPresenter
	{
		void closePressed();
	}
}
