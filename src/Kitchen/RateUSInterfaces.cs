/*
 * Rate-us window contracts: the model and the presenter each declare close handling and
 * SetPlayerRateUS.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IRateUSModel: IWindowModel, IObservable
	{
		void close ();
		void SetPlayerRateUS ();
	}

	public interface IRateUSPresenter: IWindowPresenter
	{
		void closePressed ();
		void SetPlayerRateUS ();
	}
}
