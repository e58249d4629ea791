/*
 * Viral quest contracts: the model and the presenter both expose fb connection state, and login,
 * reward claiming and telling about the game report back through callbacks, with a bool result for
 * all but the telling one.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IViralQuestModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		void fbLogin (Action<bool> callback);
		bool isFbConnected { get; }
		void inviteFriendsPressed ();
		void claimReward (Action<bool> callback);
		void tellAboutGame (Action callback);
	}

	public interface IViralQuestPresenter: IWindowPresenter
	{
		bool isFbConnected { get; }
		void closePressed ();
		void getRewardPressed (Action<bool> callback);
		void connectPressed (Action<bool> callback);
		void missionPressed ();
		void friendsPressed ();
		void tellPressed (Action callback);
	}
}
