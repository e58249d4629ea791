/*
 * Tournament result window contracts: the model opens info or closes, and the presenter's
 * openInfoWin and closePressed match those two actions.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IResultTourneyModel: IWindowModel, IObservable
	{
		void openInfo ();
		void close ();
	}

	public interface IResultTourneyPresenter: IWindowPresenter
	{
		void openInfoWin ();
		void closePressed ();
	}
}
