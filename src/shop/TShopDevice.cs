/*
 * Binds a shop item to its existing device view in the kitchen clip, found by item id and, for
 * doubled items, a copy number. It can fade that view in or out with a tween. On init it adds an
 * upgrade marker when the shop still sells a same-type item whose id is at least its own. The
 * marker's new-item badge lights for matching nodes in NewTechnicsWindow.new_item, and those nodes
 * go into the static saveShowedNewItem list, which TNewShop clears against on close.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using itemsLib;
using System;
using DigitalRuby.Tween;
using utils;
using Zenject;
namespace shop
{
	public class TShopDevice : TItem
	{
		private ItemDeviceView _clip;
		private List<ShopItemInfo> _itemsForBuying;
		private int _id;
		private int _type;
		private Transform _upgradeClip;

        public enum TweenAlphaType
        {
            Show,
            Hide
        }

		/// <summary>
		/// Static across all devices; TShopResult's checkDontShowedNewItem matches these nodes by
		/// reference.
		/// </summary>
		public static List<XmlNode> saveShowedNewItem = new List<XmlNode>();

		public ItemDeviceView clip
		{
			get
			{
				return _clip;
			}
		}

		public int type
		{
			get
			{
				return _type;
			}
		}
		
		public void init(int id, int type, List<ShopItemInfo> itemsForBuying, Kitchen.MainGameView clipKitchen = null, Action<object>onPress = null, int _double = 0)
		{
			// The view name is built from itemXML after base.init, e.g. id 105 gives "_105_" and
			// the second copy of a doubled item "_105_2_".
			base.init(id, clipKitchen, onPress, _double);
			_itemsForBuying = itemsForBuying;
			_id = id;
			_type = type;

            string itemCodeAsString = "_" + XmlDataAdapter.attrAsString(itemXML, "id") + "_";
            if (_double != 0)
                itemCodeAsString += _double + "_";

            // clipKitchen defaults to null but is dereferenced here, so callers must pass the
            // kitchen view.
            _clip = clipKitchen.findDevice(itemCodeAsString).GetComponent<ItemDeviceView>();

            _clip.activate();
            _clip.stop();

            _clip.gameObject.SetActive(true);

            _clip.mouseEnabled = true;
            if (_clip != null)
            {
                _clip.connect(this);
            }

			checkNewItem();

			// The view starts on its first frame with no cups shown.
			_clip.gotoAndStop(0);
			_clip.showCups(0);
		}
		
		public override void free()
		{
            _clip.gameObject.SetActive(false);
            if (_upgradeClip != null)
			{
                UnityEngine.Object.Destroy(_upgradeClip.gameObject);
			}
		}

        public void animateItem(TweenAlphaType type, Action callback)
        {
            float fromAlpha = 0;
            float toAlpha = 0;
            float time = 0.5f;
            
            _clip.data.getRenderData();

            switch (type)
            {
                case TweenAlphaType.Show:
                    fromAlpha = 0;
                    toAlpha = 1;
                    break;
                case TweenAlphaType.Hide:
                    fromAlpha = 1;
                    toAlpha = 0;
                    break;
            }

            // Linear 0.5 second tween named "alphaTween". Each step writes the current alpha to
            // the device, and on completion it calls callback, which must not be null.
            _clip.data.gameObject.Tween("alphaTween", fromAlpha, toAlpha, time, TweenScaleFunctions.Linear,
                delegate (ITween<float> q)
                {
                    _clip.data.setDeviceAlpha(q.CurrentValue);
                }, delegate (ITween<float> q)
                {
                    callback();
                });
        }

        public void setVisability(float alpha)
        {
            _clip.data.getRenderData();
            _clip.data.setDeviceAlpha(alpha);
        }

		protected override void OnSelect(bool selected)
		{
			
		}
		
		/// <summary>
		/// Only the first same-type item with an id at or above this device's id creates the marker
		/// and is checked against new_item. Later matches are skipped because _upgradeClip is
		/// already set.
		/// </summary>
		private void checkNewItem()
		{
			for (int i = 0; i < _itemsForBuying.Count; i++)
			{
				if (_itemsForBuying[i].type == _type)
				{
					if (_itemsForBuying[i].id >= _id)
					{
						if (_upgradeClip == null)
						{
							Transform upgradeItem = _library.createMovieClip("upgradeItem");
                            ShopItemButton itemButton;
                            itemButton = upgradeItem.GetComponent<ShopItemButton>();

                            Transform holder = _clip.instance.transform.FindChildRecursive("upgradeHolder");
							_upgradeClip = itemButton.transform;
							holder.addChild(_upgradeClip);
                            itemButton.new_item.SetActive(false);

                            // проверка мигания НОВОГО ОБОРУДОВАНИЯ
                            if (Kitchen.NewTechnicsWindow.new_item != null)
							{
								for (int k = 0; k < Kitchen.NewTechnicsWindow.new_item.Count; k++)
								{
									if (_itemsForBuying[i].id == XmlDataAdapter.attrAsInt(Kitchen.NewTechnicsWindow.new_item[k], "id"))
									{
										saveShowedNewItem.Add(Kitchen.NewTechnicsWindow.new_item[k]);//важно сохранить в список чтобы удалить их в дальнейшем
                                        itemButton.new_item.SetActive(true);
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
