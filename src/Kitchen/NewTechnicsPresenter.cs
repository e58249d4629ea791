/*
 * Forwards the new-equipment window's close and shop buttons to the model. It also builds a
 * comma-separated list of localized item names from the model's items.
 */
using System;
using System.Text;
using Engine;
using Engine.Localization;

namespace Kitchen
{
	public class NewTechnicsPresenter : INewTechnicsPresenter
	{
		private readonly ILocalization _localization;
		
		private INewTechnicsModel _model;
		private string _itemsDesc;
		
		public NewTechnicsPresenter(ILocalization localization)
		{
			_localization = localization;
		}

		public INewTechnicsModel model
		{
			get { return _model; }
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (INewTechnicsModel) model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close();
		}

		public void toShopPressed()
		{
			_model.toShop();
		}
		
		/// <summary>
		/// The list is built on first read and cached; items A, B and C give "A, B, C". Later reads
		/// return the cached text, and it is rebuilt only while the result is empty.
		/// </summary>
		public string itemsDesc
		{
			get
			{
				if (String.IsNullOrEmpty(_itemsDesc))
				{
					var sb = new StringBuilder();
					for (var i = 0; i < _model.items.Count; i++)
					{
						var item = _model.items[i];
						if( sb.Length > 0 )
						{
							sb.Append(", ");
						}
						sb.Append(_localization["ITEMS_PROD_ID_" + utils.XmlDataAdapter.attrAsString(item, "id")]);
					}
					_itemsDesc = sb.ToString();
				}
				return _itemsDesc;
			}
		}
	}
}
