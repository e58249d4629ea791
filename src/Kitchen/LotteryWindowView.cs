/*
 * Unity view for the lottery window. init stores the presenter cast to LotteryWindowPresenter,
 * Start hands the serialized ticket a click callback and the injected server facade, and the take
 * button goes through the presenter, which init must have set.
 */
using UnityEngine;
using Zenject;

namespace Kitchen
{
    public class LotteryWindowView : MonoBehaviour, Engine.IWindowView
    {
        [Inject]
        private Net.IServerFacade _serverFacade;
        [SerializeField]
        private LotteryTicket _ticket;

        LotteryWindowPresenter _presenter;

        public LotteryWindowView()
        {
        }

        #region IWindowView implementation

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(Engine.IWindowPresenter presenter)
        {
            _presenter = (LotteryWindowPresenter)presenter;
        }

        #endregion

        #region Unity methods

        private void Start()
        {
            _ticket.init(onTicketClick, _serverFacade);
        }

        #endregion

        public void onTicketClick(double value)
        {
        }

        public void onTakeClick()
        {
            _presenter.onTakeClick();
        }
    }
}
