using System;
using UnityEngine;
using Engine;

namespace Kitchen
{
	public interface ITournamentRewardModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		/// <summary>
		/// Reward in the window: its range id, the tournament's place.
		/// </summary>
		void setData (int value);
		Sprite getImage (string idKey);
	}

	public interface ITournamentRewardPresenter: ITourneyGiftGeneralPresenter, IWindowPresenter
	{
		void closePressed ();
		void getPressed ();
	}

	/// <summary>
	/// Base for the gift windows: close, claim, and an image by key.
	/// </summary>
	public interface ITourneyGiftGeneralPresenter: IWindowPresenter
	{
		void closePressed ();
		void getPressed ();
		Sprite getImage (string idKey);
	}
}
