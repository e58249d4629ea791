/*
 * Shows the chief reward items, asking the presenter for each reward's icon with an "hd" prefix on
 * the key.
 */
using app;
using Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Engine;
using kitchenLib;
using utils;

namespace Kitchen {
	public class ChiefRewardPopupView: MonoBehaviour, IWindowView
	{
		private ChiefRewardPopupPresenter _presenter;

		[SerializeField] private Transform _itemsContainer;
		[SerializeField] private GiftFromFriendsItemView _giftItem;
		[SerializeField] private Text _ofRewadTF;
		
		
		public GameObject getGameObject()
		{
			return gameObject;
		}
		
		public void initItems(MCharacter model) {
			_ofRewadTF.gameObject.SetActive(model.isAdOfReward);
			var counter = 0;
			// The first reward fills the prefab's own gift item, and each further reward clones it
			// into the container, so N rewards yield N items.
			foreach (var rewardItem in model.rewardItems) {
				var resImage = _presenter.getImage("hd" + rewardItem.Key);
				if (counter == 0) {
					_giftItem.setData(resImage, rewardItem.Value);
				} else {
					var newItem = Instantiate(_giftItem, _itemsContainer);
					newItem.setData(resImage, rewardItem.Value);
				}

				counter++;
			}
		}

		public void init(IWindowPresenter presenter) {
		    _presenter = (ChiefRewardPopupPresenter) presenter;
		}

		void OnDestroy()
		{
		}
		
		public void closePressed()
		{
			_presenter.closePressed();
		}

	}
}
