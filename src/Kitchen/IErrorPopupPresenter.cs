/*
 * Presenter whose only action is the close press of the error popup.
 */
namespace Kitchen
{
	public interface IErrorPopupPresenter : Engine.IWindowPresenter
	{
		void closePressed();
	}
}
