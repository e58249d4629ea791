/*
 * Beginner's kit offer contracts: the model closes with a cancel flag or buys by purchase id, and
 * the presenter takes the matching presses.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IOfferBeginnersKitModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		void buy (string purchaseId);
	}

	public interface IOfferBeginnersKitPresenter: IWindowPresenter
	{
		void closePressed ();
		void buyPressed (string purchaseId);
	}
}
