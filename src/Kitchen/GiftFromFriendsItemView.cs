/*
 * Shows one gift received from friends as an icon and a count prefixed with x, so 3 reads x3, and
 * resets the icon's scale after setting the sprite.
 */
using utils;
using Engine;
using kitchenLib;
using UnityEngine;

using UnityEngine.UI;

using System.Xml;
using kitchenLib.uiLib;
using Models;

namespace Kitchen
{
    public class GiftFromFriendsItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _itemCountText;

        [SerializeField] 
        private Image _itemImage;

        private string _itemImageKey;

        public XmlNode xmlData;

        public void setData(Sprite iconSprite, int count)
        {
            this._itemImage.sprite = iconSprite;
            this._itemCountText.text = "x" + count;

            RectTransformUtils.SetDefaultScale(_itemImage.rectTransform);
        }
        
    }
}
