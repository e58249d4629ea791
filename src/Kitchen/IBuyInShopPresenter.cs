/*
 * Presenter for shop presses: close, gold bank, money bank, and buying an XML item.
 */
using System.Xml;
using Models;

namespace Kitchen
{
	public interface IBuyInShopPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void bankGoldPressed();
		void bankMoneyPressed();

        void buyItem(XmlNode itemModel);

	}
}
