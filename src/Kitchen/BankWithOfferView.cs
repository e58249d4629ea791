/*
 * Bank view for the buy-again offer, with a money tab and a gold tab of three positions each.
 * Start builds every position from the user's offerBuyAgain JSON: its "g" and "m" arrays hold
 * payment ids that are looked up in the payments XML, and its "c" value becomes the multiplier in
 * the description. If any of those keys is missing, the window closes itself during setup and
 * Start skips the tab switch. While TOfferBuyAgain is active, a one-second timer copies its
 * countdown into the timer label, and OnDestroy removes that handler.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using Engine.Time;
using LitJson;
using sound;
using Social;
using Xmls;
using utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class BankWithOfferView : MonoBehaviour, IWindowView
    {  
        [Inject] private readonly ISocialManager _socManager;
        [Inject] private readonly IUIManager _uiManager;        
        [Inject] private readonly TSounds _tSounds;
        [Inject] private readonly PaymentsXmlWrapper _paymentsXml;
        [Inject] private ITimersManager _timersManager;
		
		
		[SerializeField]
        public BankItemWithOfferView[] moneyItems;
		[SerializeField]
        public BankItemWithOfferView[] goldItems;
        public Transform moneyContainer;
		public Transform goldContainer;
        public Button moneyTab;
        public Button goldTab;
		[SerializeField] private Text _description;
		[SerializeField] private Text _timerTF;
		
		/// <summary>
		/// Positions per tab; the "g" and "m" arrays and both item arrays each need at least this
		/// many entries.
		/// </summary>
		private const int _POSITIONS_COUNT = 3;
		private Timer _timer;
		private IBankWithOfferPresenter _presenter;
		private double _multiplier = 1;
		/// <summary>
		/// Set when setup finds missing data, after which later initPosition calls, the rest of
		/// initWindow and the tab switch in Start all return early.
		/// </summary>
		private bool _closing;
        private void Start()
        {
            initWindow();
            if (_closing) return;
            switchTabs(_presenter.model.isGold);
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBankWithOfferPresenter) presenter;
        }

        public void closePressed()
        {
			//проверить показ оффера next_benefit
			if (_socManager.socialNetwork.networkIdPrefix() == 2) {
				// Each returned entry opens a window of its key type and passes the entry's value
				// as that window's data.
				Dictionary<System.Type, object> fbWindows = Game.instance.user.checkCurrentFBOffer();
				if (fbWindows != null) {
					foreach (var paramWindow in fbWindows) {
						_uiManager.showWindow(paramWindow.Key, 4).setData(new object[] {paramWindow.Value});
					}
				}
			} else {
				// On other networks, FirstOfferPopup opens only when firstOffer is non-empty and
				// openForPayers is set.
				if (Game.instance.user.firstOffer.Count > 0 && Game.instance.user.openForPayers) {
					_uiManager.showWindow(typeof(FirstOfferPopup), 4);
				}
			}
            // This also runs during setup when initPosition finds missing keys.
            _presenter.closePressed();
        }

		public void moneyTabPressed()
		{
			switchTabs(false);
		}

		public void goldTabPressed()
		{
			switchTabs(true);
		}		
		
		public void switchTabs(bool isGold)
		{
			_description.text = isGold ? Game.instance.getText("BUY_AGAIN_GOLD").Replace("%COUNT%", _multiplier.ToString()) : Game.instance.getText("BUY_AGAIN_MONEY").Replace("%COUNT%", _multiplier.ToString());
			moneyContainer.gameObject.SetActive(!isGold);
			goldContainer.gameObject.SetActive(isGold);
			// The sound plays on every switch, including the one Start makes.
			_tSounds.PlaySound("audioSwf_snd_money_pickup");
		}
		
		private void initWindow()
		{
			_multiplier = JsonDataAdapter.hasOwnProperty(Game.instance.user.offerBuyAgain, "c") ? Convert.ToDouble(Game.instance.user.offerBuyAgain["c"].ToString()) : 1;
			// TOfferBuyAgain.instance must exist when the window opens, since its timer string is
			// read here.
			_timerTF.text = Game.instance.getText("CLIENTS_LEFT") + ": " + TOfferBuyAgain.instance.timerString;
			_description.text = _presenter.model.isGold ? Game.instance.getText("BUY_AGAIN_GOLD").Replace("%COUNT%", _multiplier.ToString()) : Game.instance.getText("BUY_AGAIN_MONEY").Replace("%COUNT%", _multiplier.ToString());
			// Gold positions are built first, then money; the first call that finds a field
			// missing closes the window and the remaining calls are skipped.
			for(int i = 0; i < _POSITIONS_COUNT; i++)
			{
				initPosition(true, i);
			}
			for(int i = 0; i < _POSITIONS_COUNT; i++)
			{
				initPosition(false, i);
			}
			// No timer is created if setup has already closed the window.
			if(_closing) return;
			
			if(TOfferBuyAgain.instance.active)
			{
				_timer = _timersManager.createTimer(1000);
				_timer.onTimer += updateTimerTF;
				_timer.start();
			}
		}
		
		private void updateTimerTF(TimerEvent timerEvent)
		{
			if(TOfferBuyAgain.instance.timerString != null)
			{
				_timerTF.text = Game.instance.getText("CLIENTS_LEFT") + ": " + TOfferBuyAgain.instance.timerString;				
			}
		}
		
		private void initPosition(bool gold, int i) {
			if(_closing) return;
			// All three keys are checked on every call, even though each call uses only one array.
			if(!JsonDataAdapter.hasOwnProperty(Game.instance.user.offerBuyAgain, "g") || !JsonDataAdapter.hasOwnProperty(Game.instance.user.offerBuyAgain, "m") || !JsonDataAdapter.hasOwnProperty(Game.instance.user.offerBuyAgain, "c"))
			{
				_closing = true;
				closePressed();
				return;
			}
			
			JsonData[] goldArray = JsonDataAdapter.toArray(Game.instance.user.offerBuyAgain["g"]);
			JsonData[] moneyArray = JsonDataAdapter.toArray(Game.instance.user.offerBuyAgain["m"]);
			// Array entries are payment ids; for example, goldArray[1] names the payment for the
			// second gold position.
			string buyId = gold ? goldArray[i].ToString() : moneyArray[i].ToString();

			var paymentNode = _paymentsXml.getPaymentById(buyId);

            if (gold)
            {
                goldItems[i].setData(paymentNode);
                // A click on an item passes its payment node to buyItem, which forwards it to the
                // presenter.
                goldItems[i].OnClick = buyItem;
            }

            if (!gold)
            {
                moneyItems[i].setData(paymentNode);
                moneyItems[i].OnClick = buyItem;
            }
        }

        private void buyItem(XmlNode data)
        {
            _presenter.buyItem(data);
        }

        private void OnDestroy()
        {
            if(_timer != null)
            {
                _timer.onTimer -= updateTimerTF;
                _timer.stop();
            }
        }
    }
}
