using System.Xml;
using app;
using kitchenLib;
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// Recipe panel of the kitchen: the ingredients of the dish a guest orders.
	/// </summary>
	public class RecipePanel : MonoBehaviour
	{
		[Inject]
		private readonly ILibrary _library;

		public Transform ReceipesContainer;

		/// <summary>
		/// Lists an icon for each "prod" of the recipe of TKitchen's current food, named by the
		/// product id, and shows the panel.
		/// </summary>
		public void show()
		{
			ReceipesContainer.RemoveChildren();
			XmlNode recipes = TKitchen.instance.currentFood["recipes"];
			if (recipes != null)
			{
				foreach (XmlNode prod in recipes.getChildrenOfType("prod"))
				{
					XmlNode product = Game.instance.gameXML.getItem(prod.attrAsInt("id"));
					Image icon = new GameObject(prod.attrAsString("id")).AddComponent<Image>();
					icon.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(product.attrAsString("pic")));
					ReceipesContainer.addChild(icon.transform);
				}
			}
			gameObject.SetActive(true);
		}
	}
}
