/*
 * Update warning contracts: the model holds a settable seconds count as a long and handles next,
 * time-over and close, and the presenter mirrors those three.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IWarningUpdateModel: IWindowModel, IObservable
	{
		void next ();
		void timeOver ();
		void close ();
		long seconds { get; set; }
	}

	public interface IWarningUpdatePresenter: IWindowPresenter
	{
		void nextPressed ();
		void timeOver ();
		void close ();
	}
}
