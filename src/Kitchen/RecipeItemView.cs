/*
 * Holds one recipe entry for a list: its xml, its icon key and whether it is new. It forwards
 * presses to OnClick and exposes itself to bindings under the name "itemView".
 */
using System;
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
	public class RecipeItemView : MonoBehaviour, ISourceProvider
	{
		public Action<RecipeItemView> OnClick;
		public Image recipeItemImage;
		public Image newIconImage;

		string _itemImageKey;
		bool _isNew;

		[Inject]
		app.ILibrary _library;

		public string itemImageKey { get { return _itemImageKey;} }
		public bool isNew { get { return _isNew; } }
		Models.MItem _model;

		public Models.MItem model { get { return _model; } }

		public System.Xml.XmlNode xmlData;

		/// <summary>
		/// Only stores the item model; the icon key and the new flag come from the XmlNode
		/// overload.
		/// </summary>
		public void setData(Models.MItem model)
		{
			_model = model;
		}

		public void setData(System.Xml.XmlNode model)
		{
			xmlData = model;
			_itemImageKey = utils.XmlDataAdapter.attrAsString(xmlData, "icon");
			// Falls back to the "pic" attribute when "icon" is empty.
			if(string.IsNullOrEmpty(_itemImageKey)) _itemImageKey = utils.XmlDataAdapter.attrAsString(xmlData, "pic");

            string id = utils.XmlDataAdapter.attrAsString(xmlData, "id");
            // The recipe is new when it opens at the user's current level and its id is not in
            // trainingComplete. For example, openAt 5 at level 5 stays new until it is trained.
            _isNew = utils.XmlDataAdapter.attrAsInt(xmlData, "openAt", false) == app.Game.instance.user.level && !kitchenLib.TKitchen.trainingComplete.Contains(id);
		}

		public void itemPressed()
		{
			if(OnClick != null)
				OnClick(this);
		}

		public object getSource(string name)
		{
			// Any other name returns null.
			if(name == "itemView") return this;
			return null;
		}
	}
}
