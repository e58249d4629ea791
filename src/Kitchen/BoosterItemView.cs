/*
 * Represents one selectable booster, linking an XML entry to the user's item and exposing count
 * and isChecked to data bindings through getSource. Both properties raise OnChanged with the field
 * name, old value and new value only when the value actually changes. Pressing toggles the
 * selection when the user owns some boosters. Otherwise it opens a purchase, and when that
 * completes the count is refreshed and the booster is selected.
 */
using System;
using Engine.Localization;
using UnityEngine;

using Zenject;
using UnityEngine.UI;
using System.Xml;

using Engine;
using Models;

using utils;
using buy;
using externalLib;
using itemsLib;

namespace Kitchen
{
	public class BoosterItemView : MonoBehaviour, Engine.Bindings.ISourceProvider, IObservable
	{
        private MItem _itemDat;
		public XmlNode xmlData;

		[Inject]
		private ILog _log;

		[Inject]
		private IMUser _user;

		[Inject]
		private IUIManager _uiManager;
		
		[Inject]
		private ILocalization _localization;

	    [Inject]
	    private DiContainer _container;

		private string _itemImageKey;


		public const string field_count = "count";

		private int _count;

		public const string field_isChecked = "isChecked";

		private bool _isChecked;


		public Action<string,object,object> OnChanged {get;set;}

		public void setData(XmlNode model)
		{
			xmlData = model;

			int remoteId = xmlData.attrAsInt("id", false);

			// The XML id must match an item the user has, since its count is read right away.
			_itemDat = _user.items.find(remoteId);

			_itemImageKey = xmlData.attrAsString("pic");
            count = _itemDat.count;
			// Reset on every setData, which raises OnChanged if the previous entry was selected.
			isChecked = false;
		}

		public string itemImageKey
		{
			get
			{
				return _itemImageKey;
			}
		}

		public int count
		{
			get
			{
				return _count;
			}
			set
			{
				if (_count != value)
				{
					var count0 = (int)_count;

					_count = value;

					WindowModelHelper.safeCall(OnChanged,field_count,count0,_count);
				}
			}

		}

		public bool isChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				if (_isChecked != value)
				{
					var isChecked0 = (bool)_isChecked;
					_isChecked = value;

					WindowModelHelper.safeCall(OnChanged,field_isChecked,isChecked0,_isChecked);
				}
			}
		}



		public void itemPressed()
		{
		    if (count > 0)
		    {
				isChecked = !isChecked;
            }
            else
            {
                var data = new ItemData("premium", _itemDat, _localization);

                var buy = _container.Resolve<Buy>();
                buy.item(data, () =>
                {
                    this.count = _itemDat.count;
                    this.isChecked = true;
                });
            }
		}

		#region ISourceProvider implementation

		/// <summary>
		/// Only the name itemView resolves, to this view; any other name gives null.
		/// </summary>
		public object getSource (string name)
		{
			if (name == "itemView")
			{
				return this;
			}

			return null;
		}

		#endregion
	}
}
