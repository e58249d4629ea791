/*
 * Window model for the fortune wheel popup. It exposes the injected advertising XML wrapper, from
 * which the presenter reads wheel odds and rewards. It shows the won reward through the ads view
 * controller and closes itself through the UI manager.
 */
using System;
using advertising;
using Engine;
using Engine.Localization;
using Kitchen;
using Xmls;
using ILog = Engine.ILog;

namespace Kitchen
{
    public class FortuneWheelPopupModel : IFortuneWheelPopupModel
    {   
        private readonly IUIManager _uiManager;
        private readonly ILanguageSource _languageSource;
        private readonly AdvertismentXmlWrapper _advertismentXmlWrapper;
        private readonly AdsViewController _adsViewController;
        
        public FortuneWheelPopupModel(IUIManager uiManager, AdvertismentXmlWrapper advertismentXml, AdsViewController adsViewController)
        {
            _uiManager = uiManager;
            _advertismentXmlWrapper = advertismentXml;
            _adsViewController = adsViewController;
        }
        
        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
       
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public AdvertismentXmlWrapper advertismentXmlWrapper()
        {
           return _advertismentXmlWrapper;
        }

        public void showReward(bool gold, int awardValue)
        {
            // Opens the chief reward window with the "lobby_icon" tag; gold picks the reward kind
            // and awardValue its amount.
            _adsViewController.showChiefRewardWindow("lobby_icon", gold, awardValue);
        }

        public void destroy()
        {
        }
    }
}
