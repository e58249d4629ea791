/*
 * Builds one PopupActors in Init and passes it to each popup it creates. Init must run before
 * InitUser or any Show call, because those calls read _popupActors. Each Show method constructs
 * its popup and keeps no reference to it.
 */
using Engine;
using Engine.Localization;
using Kitchen;
using Models;
using UnityEngine.Events;
using Xmls;

namespace PopupManagers
{
	public class ShowPopupManager : IShowPopupManager
	{

        private PopupActors _popupActors;

        public ShowPopupManager() {
        }

        public void Init(IUIManager uiManager, GameXmlWrapper gameXML, ILocalization localization)
        {
            _popupActors = new PopupActors(uiManager, gameXML, localization);
        }
		
        public void InitUser(IMUser user)
        {
            _popupActors.InitUser(user);
        }

        public void Show1010(StartKitchenData data, System.Action close) {
            new ShowAction1010(_popupActors, data, close);
        }

        public void ShowRateUS(int locationID) {
            new RateUSPopup(_popupActors, locationID);
        }
	}
}
