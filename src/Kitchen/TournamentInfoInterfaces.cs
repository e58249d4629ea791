/*
 * Tournament info contracts: a closable model and a presenter for close presses.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface ITournamentInfoModel: IWindowModel, IObservable
	{
		void close ();
	}

	public interface ITournamentInfoPresenter: IWindowPresenter
	{
		void closePressed ();
	}
}
