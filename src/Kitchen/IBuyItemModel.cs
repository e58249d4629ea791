/*
 * Item purchase model that setData gives ItemData and two flags, both false by default; it offers
 * premium buy, buy, ask and close.
 */
using System;
using itemsLib;

namespace Kitchen
{
	public interface IBuyItemModel : Engine.IWindowModel, Engine.IObservable
	{
		void buyPremium();
		void buy();
		void ask();
		void close();

		void setData(ItemData nowNeedItemDev, bool buyInLevel = false, bool premium = false);
	}
}
