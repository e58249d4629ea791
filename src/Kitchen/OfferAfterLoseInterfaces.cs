/*
 * Offer-after-lose window contracts: the model closes with a cancel flag or buys by purchase id,
 * and the presenter takes the matching presses.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IOfferAfterLoseModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		void buy (string purchaseId);
	}

	public interface IOfferAfterLosePresenter: IWindowPresenter
	{
		void closePressed ();
		void buyPressed (string purchaseId);
	}
}
