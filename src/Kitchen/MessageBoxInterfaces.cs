/*
 * Message box contracts: the model closes with a cancel flag and has a settable disableClose,
 * while the presenter takes close and next presses.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IMessageBoxModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		bool disableClose { get; set; }
	}

	public interface IMessageBoxPresenter: IWindowPresenter
	{
		void closePressed ();
		void nextPressed ();
	}
}
