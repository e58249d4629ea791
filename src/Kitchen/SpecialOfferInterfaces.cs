/*
 * Special offer contracts: the model only closes, with a cancel flag, while the presenter takes
 * close presses and buy presses with no purchase id.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface ISpecialOfferModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
	}

	public interface ISpecialOfferPresenter: IWindowPresenter
	{
		void closePressed ();
		void buyPressed ();
	}
}
