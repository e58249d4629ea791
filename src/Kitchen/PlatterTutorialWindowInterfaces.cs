/*
 * Platter tutorial window contracts: a closable model and a presenter for close presses.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IPlatterTutorialWindowModel: IWindowModel, IObservable
	{
		void close ();
	}

	public interface IPlatterTutorialWindowPresenter: IWindowPresenter
	{
		void closePressed ();
	}
}
