/*
 * Window model returning an array of CookBookRewardData, plus close.
 */
namespace Kitchen
{
	public interface ICookBookRewardPopupWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		CookBookRewardData[] getRewards();
		void close();
	}
}
