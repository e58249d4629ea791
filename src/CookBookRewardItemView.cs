/*
 * Shows one cookbook reward. Keys, money and unlimit rewards turn on the simple layout, with an
 * icon loaded by name from the injected library and a count text. Skin rewards turn on the kitchen
 * layout, showing the sprite named in KitchenSprite.
 */
using app;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CookBookRewardItemView : MonoBehaviour
    {
        [Inject]
        private ILibrary _library;

        [SerializeField]
        private GameObject _simpleReward;

        [SerializeField]
        private GameObject _kitchenReward;

        [SerializeField]
        private Image _rewardImage;

        [SerializeField]
        private Text _rewardText;

        [SerializeField]
        private Image _kitchenImage;

        /// <summary>
        /// Only the chosen layout is switched on; the other keeps whatever state the prefab gave
        /// it, and an unmatched type changes nothing.
        /// </summary>
        public void Init(CookBookRewardData data)
        {
            switch (data.Type)
            {
                case CookBookRewardType.keys:
                    _simpleReward.SetActive(true);
                    _rewardImage.sprite = _library.createObject<Sprite>("PicIconKeyBig");
                    // Keys show the bare count, while money and unlimit get a leading plus.
                    _rewardText.text = data.Count.ToString();
                    break;
                case CookBookRewardType.money:
                    _simpleReward.SetActive(true);
                    _rewardImage.sprite = _library.createObject<Sprite>("PicMoney");
                    _rewardText.text = "+" + data.Count;
                    break;
                case CookBookRewardType.unlimit:
                    _simpleReward.SetActive(true);
                    _rewardImage.sprite = _library.createObject<Sprite>("picEnergyBig");
                    // Count is seconds, turned into whole hours by integer division: 7200 shows
                    // "+2H" and 5400 shows "+1H".
                    _rewardText.text = "+" + data.Count / (60 * 60) + "H";
                    break;
                case CookBookRewardType.skin:
                    _kitchenReward.SetActive(true);
                    _kitchenImage.sprite = _library.createObject<Sprite>(data.KitchenSprite);
                    break;
                default:
                    break;
            }
        }
    }
