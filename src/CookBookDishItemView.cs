/*
 * Fills one cookbook dish tile from a CookBookDishItemData. It sets the picture and name, and the
 * Prepeared flag switches the checkmark, sticker and background between completed and new.
 */
using Kitchen;
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CookBookDishItemView: MonoBehaviour
    {
        [SerializeField]
        private Image _dishImage;
        [SerializeField]
        private Image _dishSticker;
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private GameObject _checkMark;
        [SerializeField]
        private Text _dishName;
        [SerializeField]
        private Sprite _completedSticker;
        [SerializeField]
        private Sprite _newSticker;
        [SerializeField]
        private Sprite _completedBackground;
        [SerializeField]
        private Sprite _newBackground;

        /// <summary>
        /// Every element is set on each call, so a reused tile keeps nothing from its previous
        /// dish.
        /// </summary>
        public void Init(CookBookDishItemData dishItemData)
        {
            _checkMark.SetActive(dishItemData.Prepeared);
            _dishImage.sprite = dishItemData.DishSprite;
            _dishName.text = dishItemData.DishName;
            _dishSticker.sprite = dishItemData.Prepeared ? _completedSticker : _newSticker;
            _backgroundImage.sprite = dishItemData.Prepeared ? _completedBackground : _newBackground;
        }
    }

    /// <summary>
    /// Plain data for one tile; Prepeared true selects the completed look.
    /// </summary>
    public class CookBookDishItemData
    {
        public bool Prepeared;
        public Sprite DishSprite;
        public string DishName;
    }
