/*
 * Drives the chest-opening window. setChestWindow stores the chest node id and its sub-chest list
 * and fills each chest slot. shafleChestsPressed hides the slots and plays the mixing animation,
 * and onChestShafleEnd brings the slots back. onChestClick reveals every slot and asks the server
 * for the reward. The sub-chest list is shared state read by index in setChestWindow, onChestClick
 * and completeGetReward, so setChestWindow must run before the others. A successful server reply
 * credits the first sub-chest's rewards to the user and marks the chest received; a failed one
 * closes the window through the presenter.
 */
using System.Collections.Generic;
using System.Linq;
using app;
using Engine;
using Net;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
	public class ChestOpenView: MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _descriptionText = null; 
		[SerializeField] private Button _shafleChestsButton = null;
	    [SerializeField] private Button _closeButton = null;
	    [SerializeField] private Animator _chestMixAnimator = null;
	    /// <summary>
	    /// Chest slots in display order; the sub-chest list must hold at least as many entries as
	    /// this list, because slots are matched to it by index.
	    /// </summary>
	    [SerializeField] private List<ChestOpenItem> _availableChests = new List<ChestOpenItem>();
	    
	    [Inject] private ILog _log = null;
	    [Inject] private IServerFacade _serverFacade = null;
	    [Inject] private Purchases.IPurchasesManager _purchasesManager = null; 
	    
	    private ChestOpenPresenter _presenter = null;
	    private List<ChestData> _subs = null;
	    private int _chestNodeId = 0;
	    
		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter) {
		    _presenter = (ChestOpenPresenter) presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

	    public void shafleChestsPressed() {
	        _shafleChestsButton.gameObject.SetActive(false);
	        _descriptionText.text = string.Empty;

	        for (int i = 0; i < _availableChests.Count; i++) {
	            _availableChests [i].hideChestInsides();
	            _availableChests [i].gameObject.SetActive(false);
	        }

	        _chestMixAnimator.gameObject.SetActive(true);
	    }

	    public void setChestWindow(int chestNodeId, List<ChestData> subs) {
	        _chestNodeId = chestNodeId;
	        _subs = subs;

            _closeButton.gameObject.SetActive(false);
	        _descriptionText.text = Game.instance.getText("CHEST_MIX_WINDOW");

	        for (int i = 0; i < _availableChests.Count; i++) {
	            // Slot i gets sub-chest i, so a list shorter than the slot count throws here.
	            _availableChests [i].setChestData(_subs [i]);
	        }
	    }

	    public void onChestShafleEnd() {
	        _descriptionText.text = Game.instance.getText("CHEST_TITLE_CHOOSE_REWARD");

	        for (int i = 0; i < _availableChests.Count; i++) {
	            _availableChests [i].gameObject.SetActive(true);
	        }

	        // Rebind resets the animator so the mix plays from its start the next time its object
	        // is activated.
	        _chestMixAnimator.Rebind();
	        _chestMixAnimator.gameObject.SetActive(false);
	    }

        public void onChestClick(ChestOpenItem clickedChest) {
            _descriptionText.text = Game.instance.getText("CHEST_TITLE_CHOOSE_CHEST");

            _closeButton.gameObject.SetActive(true);
            // The clicked slot always shows the first sub-chest, the one whose rewards
            // completeGetReward credits; the other slots take the rest in order. With three slots
            // and the third clicked, slots one and two show sub-chests 1 and 2.
            clickedChest.setChestData(_subs[0]);

            List<ChestOpenItem> _hidedChests = _availableChests.Where(x => x != clickedChest).ToList();
            for (int i = 0; i < _hidedChests.Count; i++) {
                _hidedChests [i].setChestData(_subs [i + 1], true);
            }

            clickedChest.chestObtained();
            // On failure the window is only closed; no reward is added locally.
            _serverFacade.getChestReward(completeGetReward, s => {
                _presenter.closePressed();
            }, _chestNodeId);
        }

	    private void completeGetReward(object data) {
	        addReward(_subs[0].rewards);
            app.Game.instance.user.setChestReceived(_chestNodeId);
	    }

	    private void addReward(List<SubChestRewardData> data) {
	        foreach (var reward in data) {
	            // Reward types not listed here are skipped; Item adds to the inventory entry found
	            // by the reward's id.
	            switch (reward.rewardType) {
	                case RewardImageType.Energy:
	                    app.Game.instance.user.energy += reward.count;
	                    break;
	                case RewardImageType.Gold:
	                    app.Game.instance.user.gold += reward.count;
	                    break;
	                case RewardImageType.Keys:
	                    app.Game.instance.user.starKeys += reward.count;
	                    break;
	                case RewardImageType.Money:
	                    app.Game.instance.user.money += reward.count;
	                    break;
	                case RewardImageType.Item:
	                    app.Game.instance.user.items.find(reward.id).count += reward.count;
	                    break;
                }
            }
	    }
	    
	    public void buyChest(ChestOpenItem clickedChest) {
	        OnlineChecker.checkOnline(() => {
	            if (!string.IsNullOrEmpty(clickedChest.chestData.purchaseId)) {
	                _purchasesManager.Buy(clickedChest.chestData.purchaseId);
	            }
	            else {
	                _log.logWarning("ChestOpenView :: buyChest");
	            }
	            
	            // The slot is marked obtained whether or not a purchase id was present.
	            clickedChest.chestObtained();
			}, true);
	    }
	    
    }
}
