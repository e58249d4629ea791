/*
 * Window type for the shop-purchase screen; it only passes its parts to Window.
 */
using Engine;

namespace Kitchen
{
	public class TBuyInShop : Window
	{
		public TBuyInShop(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view,
			presenter)
		{
		}

	}
}
