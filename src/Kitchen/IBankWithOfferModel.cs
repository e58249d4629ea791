/*
 * Declares the same members as IBankModel, for the bank window that carries an offer.
 */
using System;
using System.Xml;

namespace Kitchen
{
	public interface IBankWithOfferModel : Engine.IWindowModel, Engine.IObservable
	{
		void close(bool isCanceled);
		void setData(bool isGold);

		bool isGold { get; }

		void buyItem(XmlNode data);
	}
}
