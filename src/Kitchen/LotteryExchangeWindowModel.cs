/*
 * Lottery exchange model in which onExchange sends the fish exchange to the server. On success it
 * closes this window, clears the exchange flag, releases the lottery icon and opens the lottery
 * window. On failure it logs the error and only closes the window.
 */
using System;
using Engine;
using Net;
using Zenject;

namespace Kitchen
{
    public class LotteryExchangeWindowModel : ILotteryExchangeWindowModel
    {
		[Inject]
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly IServerFacade _serverFacade;

		[Inject]
		private readonly ILog _log;

		public LotteryExchangeWindowModel(IUIManager uiManager)
        {
			_uiManager = uiManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public void init()
		{
		}

        public void destroy()
        {
        }

		public void close() {
			_uiManager.closeWindow( this );
		}

		public void onExchange()
		{
			_serverFacade.exchangeLotteryFish(onExchangeCompleted, onErrorExchange);
		}

		private void onErrorExchange(object data = null)
		{
			_log.logFormat("EXCHANGE LOTTERY FISH ERROR");
			_uiManager.closeWindow(this);
		}

		private void onExchangeCompleted(object data = null)
		{
			_uiManager.closeWindow(this);
			app.Game.instance.user.lotteryModel.needExchange = false;
			LotteryIcon.instance.free();
			_uiManager.showWindow(typeof(LotteryWindow), -1);
		}
    }
}
