/*
 * Holds the newly available item nodes for the new-equipment window. It closes the window with a
 * Result that tells the caller whether the player cancelled or chose to go to the shop.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Kitchen
{
	public class NewTechnicsModel : INewTechnicsModel
	{
		public class Result
		{
			public const string CANCEL = "RESULT_CANCEL";
			public const string SHOP = "RESULT_SHOP";
			
			public readonly string type;
			public Result(string type)
			{
				this.type = type;
			}
		}
		
		private readonly IUIManager _uiManager;
		
		public NewTechnicsModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}
		
		public Action<string, object, object> OnChanged { get; set; }

		public List<XmlNode> items { get; private set; }

		
		public void init()
		{
		}

		public void destroy()
		{
		}

		public void setData(List<XmlNode> items)
		{
			this.items = items;
			// Listeners get an empty field name and null values, so they only learn that the data
			// changed.
			WindowModelHelper.safeCall(OnChanged, string.Empty, null, null);
		}

		public void close()
		{
			_uiManager.closeWindow(this, new Result(Result.CANCEL));
		}

		public void toShop()
		{
			_uiManager.closeWindow(this, new Result(Result.SHOP));
		}
	}
}
