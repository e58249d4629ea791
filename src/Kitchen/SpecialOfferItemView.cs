/*
 * Displays one special-offer entry by copying the description, count text and sprite from the
 * data, and keeps the data for callers.
 */
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class SpecialOfferItemView :MonoBehaviour
    {
        [SerializeField]
        Text _itemDescription;

        [SerializeField]
        Text _itemCountText;

        [SerializeField]
        Image _itemImage;

        public SpecialOfferItemData specialOfferItemData { get; private set;}

        public void setData(SpecialOfferItemData data)
        {
            specialOfferItemData = data;
            _itemDescription.text = data.itemDescription;
            _itemCountText.text = data.itemCount;
            _itemImage.sprite = data.itemSprite;
        }
    }
}
