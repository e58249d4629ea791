/*
 * Shop purchase model that setData gives an item id. It lists XML item nodes, buys one of them,
 * opens the money or gold bank, and closes with an optional bought MItem that defaults to null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
	public interface IBuyInShopModel : Engine.IWindowModel, Engine.IObservable
	{
		void setData(int itemId);

		void close(Models.MItem boughtItem = null);

        List<XmlNode> items { get; }

        void bankMoney();
		void bankGold();

        void buyItem(XmlNode itemModel);
	}
}
