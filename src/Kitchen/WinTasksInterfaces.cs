/*
 * Win tasks contracts: the model closes and exposes a read-only map id, and the presenter exposes
 * that model.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IWinTasksModel: IWindowModel, IObservable
	{
		void close ();
		int mapId { get; }
	}

	public interface IWinTasksPresenter: IWindowPresenter
	{
		void closePressed ();
		IWinTasksModel model { get; }
	}
}
