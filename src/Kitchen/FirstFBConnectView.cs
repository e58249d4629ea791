/*
 * Window view that, on init, fills RewardTxt with the reward computed by RewardCalculation from
 * the game XML's device/firstLogin node and the injected library, and passes close clicks to the
 * presenter.
 */
using app;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class FirstFBConnectView : MonoBehaviour, IWindowView
    {
        public Text RewardTxt;
        
        
        [Inject] 
        private readonly ILibrary _library;
        private IFirstFBConnectPresenter _presenter;
        
        public GameObject getGameObject()
        {
            return gameObject;
        }
        public void init(Engine.IWindowPresenter presenter)
        {
            _presenter = (IFirstFBConnectPresenter) presenter;
            // _library must already be injected when init runs; the label reads as "x" followed by
            // the count, e.g. "x50".
            SavePanelData savePanelData = RewardCalculation.CalculateReward(Game.instance.gameXML["device"]["firstLogin"], _library);
            RewardTxt.text = "x" + savePanelData.rewardCount;
        }
        
        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
