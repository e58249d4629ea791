/*
 * Lottery presenter whose only added action is the take click.
 */
namespace Kitchen
{
	public interface ILotteryWindowPresenter : Engine.IWindowPresenter
	{
		void onTakeClick();
	}
}
