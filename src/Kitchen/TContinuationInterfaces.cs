/*
 * Continuation window contracts: the model buys, closes and exposes a read-only timeEndedState,
 * which setData takes as its only argument.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface ITContinuationModel: IWindowModel, IObservable
	{
		void buy ();
		void close ();
		void setData (bool timeEndedState);
		bool timeEndedState { get; }
	}

	public interface ITContinuationPresenter: IWindowPresenter
	{
		void buyPressed ();
		void closePressed ();
	}
}
