/*
 * Shows one reward's amount and icon, and plays the money pickup sound each time setData runs.
 */
using app;
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using utils;
using sound;
namespace Kitchen
{
	public class RewardItemView : MonoBehaviour 
	{
		[SerializeField]
		Text _counterText;

		[SerializeField]
		Image _itemImage;

		[SerializeField]
		Sprite _energySprite;

		[SerializeField]
		Sprite _goldSprite;

		[SerializeField]
		Sprite _keysSprite;

		[SerializeField]
		Sprite _moneySprite;

		[Inject]
		ILibrary _library;
		
		[Inject]
		readonly TSounds _tSounds;

		RewardData _rewardData;

		public RewardData rewardData { get { return _rewardData; } }

		public void setData(RewardData data)
		{
			_rewardData = data;
			_counterText.text = _rewardData.amount.ToString();

            // Energy, gold, keys and money use serialized sprites. Item builds its sprite from the
            // reward item's "pic" attribute through the library. A type with no case keeps the
            // previous sprite.
            switch (_rewardData.type)
            {
                case RewardData.RewardType.Energy:
                    _itemImage.sprite = _energySprite;
                    break;
                case RewardData.RewardType.Gold:
                    _itemImage.sprite = _goldSprite;
                    break;
                case RewardData.RewardType.Keys:
                    _itemImage.sprite = _keysSprite;
                    break;
                case RewardData.RewardType.Money:
                    _itemImage.sprite = _moneySprite;
                    break;
                case RewardData.RewardType.Item:
                    _itemImage.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(_rewardData.rewardItem.xml.attrAsString("pic")));
                    break;

            }
			// The sound plays for every reward type, not only money.
			_tSounds.PlaySound(SoundConstants.MONEY_PICKUP, 0, true, 1f);
		}
	}
}
