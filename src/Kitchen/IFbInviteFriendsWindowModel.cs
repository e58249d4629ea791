/*
 * Model offering friend invitation and close.
 */
using System;

namespace Kitchen
{
	public interface IFbInviteFriendsWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		void inviteFriends ();
	}
}
