/*
 * Start-levels offer contracts: the model takes an XML offer node in setData, closes with a cancel
 * flag and buys by purchase id.
 */
using System;
using System.Xml;
using Engine;

namespace Kitchen
{
	public interface IStartLevelsOfferModel: IWindowModel, IObservable
	{
		void setData (XmlNode startlevelOfferData);
		void close (bool isCanceled);
		void buy (string purchaseId);
	}

	public interface IStartLevelsOfferPresenter: IWindowPresenter
	{
		void closePressed ();
		void buyPressed (string purchaseId);
	}
}
