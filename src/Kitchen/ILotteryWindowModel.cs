/*
 * Lottery model whose only added action is onTake.
 */
namespace Kitchen
{
	public interface ILotteryWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		void onTake();
	}
}
