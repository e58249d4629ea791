/*
 * Offer-after-bank contracts: the model buys by purchase id, closes and takes untyped data in
 * setData, so implementations must cast it to use it.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface ITOfferAfterBankModel: IWindowModel, IObservable
	{
		void buy (string purchseId);
		void close ();
		void setData (object data);
	}

	public interface ITOfferAfterBankPresenter: IWindowPresenter
	{
		void buyPressed (string purchseId);
		void closePressed ();
	}
}
