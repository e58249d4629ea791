/*
 * Stop-blockpost window contracts: the model holds settable Post data and can close, open the post
 * or show win tasks, and the presenter's buy press reports a bool through a callback.
 */
using System;
using Engine;
using mapLib;

namespace Kitchen
{
	public interface IStopBlockpostModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		void OpenPost ();
		void ShowWinTasks ();
		Post PostData { get; set; }
	}

	public interface IStopBlockpostPresenter: IWindowPresenter
	{
		void closePressed ();
		void buyPressed (Action<bool> OnResult);
		void earnPressed ();
		IStopBlockpostModel Model { get; }
	}
}
