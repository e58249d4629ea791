/*
 * Connects the shop-purchase window's model and view. init casts both and subscribes to the
 * model's OnChanged, so an "initWindow" change hands its integer value and the model's items to
 * the view. Button calls pass straight to the model. destroy must run to remove the subscription.
 */
using System.Xml;
using Engine;

namespace Kitchen
{
	public class BuyInShopPresenter : IBuyInShopPresenter
	{
		private IBuyInShopModel _model;

		private BuyInShopView _view;
		
		
		public BuyInShopPresenter()
		{
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IBuyInShopModel) model;

			_view = (BuyInShopView) view;
			
			_model.OnChanged += OnModelChanged;
		}

		void OnModelChanged(string field, object oldVal, object newVal)
		{
			switch (field)
			{
				case "initWindow":
					_view.initWindow((int)newVal, _model.items);
					break;
				default:
					break;
			}
		}

		public IBuyInShopModel model
		{
			get { return _model; }
		}

		public void destroy()
		{
			_model.OnChanged -= OnModelChanged;
		}

		public void closePressed()
		{
			_model.close(null);
		}

		public void bankGoldPressed()
		{
			_model.bankGold();
		}

		public void bankMoneyPressed()
		{
			_model.bankMoney();
		}

		public void buyItem(XmlNode itemModel)
		{
			_model.buyItem(itemModel);
		}
	}
}
