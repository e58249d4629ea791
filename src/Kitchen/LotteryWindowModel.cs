/*
 * Lottery window model. When the take button is pressed, onTake opens the bank through
 * BankModel.show and closes this window through the UI manager; init and destroy do nothing.
 */
using System;
using Net;

namespace Kitchen
{
    public class LotteryWindowModel : ILotteryWindowModel
    {
        private Engine.IUIManager _uiManager;
        /// <summary>
        /// Field-injected, so it is set only after construction; it is passed on to BankModel.show.
        /// </summary>
        [Zenject.Inject]
        private IServerFacade _serverFacade;

        public LotteryWindowModel(Engine.IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        #region IObservable implementation

        public Action<string, object, object> OnChanged { get; set; }

        #endregion

        #region IWindowModel implementation

        public void init()
        {

        }

        public void destroy()
        {

        }

        #endregion

        #region ILotteryWindowModel implementation

        /// <summary>
        /// Opens the store before closing this window.
        /// </summary>
        public void onTake()
        {
            BankModel.show(true, _uiManager, -1, _serverFacade);
            _uiManager.closeWindow(this);
        }

        #endregion
    }
}
