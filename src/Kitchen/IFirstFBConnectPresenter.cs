/*
 * Presenter for the first connect window with only a close press.
 */
namespace Kitchen
{
	public interface IFirstFBConnectPresenter : Engine.IWindowPresenter
	{
		void closePressed();
	}
}
