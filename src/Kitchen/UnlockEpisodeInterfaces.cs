/*
 * Unlock episode contracts, where the model and the presenter each declare a parameterless close.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IUnlockEpisodeModel: IWindowModel, IObservable
	{
		void close ();
	}

	public interface IUnlockEpisodePresenter: IWindowPresenter
	{
		void close ();
	}
}
