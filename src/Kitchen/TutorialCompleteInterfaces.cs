/*
 * Tutorial complete contracts: the model takes a TItem in setData, retries or closes and has a
 * write-only isShare, and both presenter presses carry an isShare flag.
 */
using System;
using Engine;
using itemsLib;

namespace Kitchen
{
	public interface ITutorialCompleteModel: IWindowModel, IObservable
	{
		void retry ();
		void close ();
		void setData (TItem item);
		bool isShare { set; }
	}

	public interface ITutorialCompletePresenter: IWindowPresenter
	{
		void retryPressed (bool isShare);
		void closePressed (bool isShare);
	}
}
