/*
 * Birthday window contracts: the model closes with a cancel flag, and through
 * ITourneyGiftGeneralPresenter the presenter must also provide getImage by key.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface ITHappyBirthdayModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
	}

	public interface ITHappyBirthdayPresenter: ITourneyGiftGeneralPresenter, IWindowPresenter
	{
		void closePressed ();
		void getPressed ();
	}
}
