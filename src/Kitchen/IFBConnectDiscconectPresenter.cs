/*
 * Presenter for IFBConnectDiscconect with only a close press.
 */
namespace Kitchen
{
	public interface IFBConnectDiscconectPresenter : Engine.IWindowPresenter
	{
		void closePressed();
	}
}
