/*
 * Model offering receive and close.
 */
using System;

namespace Kitchen
{
	public interface IInviteFriendsPopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void receive();
		void close();
	}
}
