/*
 * Model that receives an XML buy item and an integer factor through setData, exposes both, and
 * adds nAmount.
 */
using System;
using System.Xml;

namespace Kitchen
{
	public interface IBankNPayModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		void setData (XmlNode buyItem, int factor);

		XmlNode buyItem { get; }

		int factor { get; }

		int nAmount { get; }
	}
}
