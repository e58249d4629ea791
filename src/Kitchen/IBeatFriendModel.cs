/*
 * Model that setData gives friend users and a kitchen result; it offers share, and a close that
 * reports cancellation.
 */
using System;
using System.Collections.Generic;
using kitchenLib;
using Models;

namespace Kitchen
{
	public interface IBeatFriendModel : Engine.IWindowModel, Engine.IObservable
	{
		void close(bool isCanceled);
		void share();
        void setData(List<BaseUser> friendUsers, KitchenResult kitchenRes);
	}
}
