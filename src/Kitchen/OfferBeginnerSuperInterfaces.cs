/*
 * Offer window contracts with two purchase choices, left and right, each bought by purchase id,
 * plus a close that carries a cancel flag.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IOfferBeginnerSuperModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		void buyLeft (string purchaseId);
		void buyRight (string purchaseId);
	}

	public interface IOfferBeginnerSuperPresenter: IWindowPresenter
	{
		void closePressed ();
		void buyLeftPressed (string purchaseId);
		void buyRightPressed (string purchaseId);
	}
}
