/*
 * Lottery exchange model offering exchange and close.
 */
namespace Kitchen
{
	public interface ILotteryExchangeWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		void onExchange();
	}
}
