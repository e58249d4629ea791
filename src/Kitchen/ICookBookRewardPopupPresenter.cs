/*
 * Presenter supplying an array of CookBookRewardData and handling the close press.
 */
namespace Kitchen
{
	public interface ICookBookRewardPopupPresenter : Engine.IWindowPresenter
	{
		CookBookRewardData[] getRewards();
		void closePressed();
	}
}
