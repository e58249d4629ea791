/*
 * No-connection window contracts: a closable model and a presenter for close presses.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface INoConnectionModel: IWindowModel, IObservable
	{
		void close ();
	}

	public interface INoConnectionPresenter: IWindowPresenter
	{
		void closePressed ();
	}
}
