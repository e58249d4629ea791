/*
 * Message window contracts: the model takes an isFromStack flag in setData, exposes a read-only
 * isFromStack and closes with a level id, and the presenter exposes its model.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IMessageWindowModel: IWindowModel, IObservable
	{
		bool isFromStack { get; }
		void close (int idLevel);
		void setData (bool isFromStack);
	}

	public interface IMessageWindowPresenter: IWindowPresenter
	{
		IMessageWindowModel model { get; }
		void closePressed (int idLevel);
	}
}
