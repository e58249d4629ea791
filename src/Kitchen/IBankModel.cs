/*
 * Bank model: setData chooses the gold mode, buyItem takes an XML node, and close reports
 * cancellation.
 */
using System;
using System.Xml;

namespace Kitchen
{
	public interface IBankModel : Engine.IWindowModel, Engine.IObservable
	{
		void close(bool isCanceled);
		void setData(bool isGold);

		bool isGold { get; }
		
		void buyItem(XmlNode data);
	}
}
