/*
 * Displays one chest in the chest window. setChestData fills it from a ChestData: the open chest,
 * one reward icon and count per serialized slot, and the price when asked. hideChestInsides
 * switches to the closed chest and hides the rewards. chestObtained disables the buy button and
 * shrinks the chest with a tween. Reward sprites come from the asset library, by fixed names for
 * currencies or by the item's pic attribute from the game XML.
 */
using System.Collections.Generic;
using Kitchen;
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DigitalRuby.Tween;
using System;
using utils;

namespace Kitchen
{
    public class ChestOpenItem : MonoBehaviour
    {
        [Inject] private app.ILibrary _library;

        [SerializeField] private GameObject _chestOpen;
        [SerializeField] private GameObject _chestClosed;

        [SerializeField] private List<ChestOpenReward> _rewardItems;

        [SerializeField] private Text _chestCost;
        [SerializeField] private Button _buyChestButton;

        private ChestData _chestData;

        private Sprite resultImage;

        public ChestData chestData
        {
            get { return _chestData; }
        }
        
        /// <summary>
        /// Resets the scale and button state that chestObtained changes, so a reused item starts
        /// normal. The data must be stored before the two init calls read it.
        /// </summary>
        public void setChestData(ChestData data, bool showPrice = false)
        {
            transform.localScale = Vector3.one;
            _buyChestButton.interactable = true;

            _chestData = data;
            
            setChestStatus(true);
            initChestRewards();
            initChestPrice(showPrice);
        }

        public void hideChestInsides()
        {
            setChestStatus(false);
            
            foreach (ChestOpenReward reward in _rewardItems)
            {
                reward.rewardImage.gameObject.SetActive(false);                
            }
        }

        private void setChestStatus(bool status)
        {
            _chestOpen.SetActive(status);
            _chestClosed.SetActive(!status);
        }

        /// <summary>
        /// Slot i shows reward i when that reward exists. With 3 slots and 2 rewards the third slot
        /// is hidden, and rewards beyond the last slot are not shown.
        /// </summary>
        private void initChestRewards()
        {
            for (int i = 0; i < _rewardItems.Count; i++)
            {
                if (i < _chestData.rewards.Count)
                {
                    _rewardItems[i].rewardImage.gameObject.SetActive(true);
                    _rewardItems[i].rewardImage.sprite = setRewardSprite(_chestData.rewards[i]);
                    _rewardItems[i].rewardCountText.text = "x" + _chestData.rewards[i].count;
                }
                else
                {
                    _rewardItems[i].rewardImage.gameObject.SetActive(false);
                }
            }
        }
        
        private void initChestPrice(bool status)
        {
            _chestCost.text = _chestData.price;
            _chestCost.gameObject.SetActive(status);
        }

        public void chestObtained()
        {
            _buyChestButton.interactable = false;
            
            // Scales from the current x scale to that value divided by 1.2 over one second, for
            // example 1 to about 0.83. Each step sets x and y to the same value.
            gameObject.Tween("ScaleDown", transform.localScale.x, transform.localScale.x / 1.2f, 1f, TweenScaleFunctions.QuadraticEaseOut, (t) =>
            {
                transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue);
            }, (t) =>
            {
            });
        }
        
        /// <summary>
        /// The sprite is kept in a field, so a reward type not handled below returns whatever
        /// sprite was set last.
        /// </summary>
        private Sprite setRewardSprite(SubChestRewardData data)
        {
            switch (data.rewardType)
            {
                case RewardImageType.Energy:
                    resultImage = ItemIcon.getIcon(_library.createObject<Sprite>("picEnergy"));
                    break;
                case RewardImageType.Gold:
                    resultImage = ItemIcon.getIcon(_library.createObject<Sprite>("PicGold"));
                    break;
                case RewardImageType.Keys:
                    resultImage = ItemIcon.getIcon(_library.createObject<Sprite>("30900"));
                    break;
                case RewardImageType.Money:
                    resultImage = ItemIcon.getIcon(_library.createObject<Sprite>("money"));
                    break;
                case RewardImageType.Item:
                    // Item rewards look in the regular item list first and fall back to the
                    // in-game items.
                    var item = app.Game.instance.gameXML.getItem(data.id);
                    if (item != null)
                    {
                        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(item, "pic")));
                    }
                    else
                    {
                        var ingameItem = app.Game.instance.gameXML.getIngameItem(data.id);
                        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(ingameItem, "pic")));
                    }
                    
                    break;
            }
            
            return resultImage;
        }
    }

    /// <summary>
    /// One reward slot assigned in the inspector: its icon and the text that shows the count.
    /// </summary>
    [Serializable]
    public class ChestOpenReward
    {
        public Image rewardImage;
        public Text rewardCountText;
    }
}
