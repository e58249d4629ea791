/*
 * Friends list contracts: the model takes a request type and an item id in setData and asks a list
 * of BaseUser friends, the same list type the presenter's askPressed takes.
 */
using System;
using System.Collections.Generic;
using Engine;
using Models;

namespace Kitchen
{
	public interface ITAllFriendsListModel: IWindowModel, IObservable
	{
		void ask (List<BaseUser> friends);
		void close ();
		void setData (string requestType, string itemID);
	}

	public interface ITAllFriendsListPresenter: IWindowPresenter
	{
		void askPressed (List<BaseUser> friends);
		void closePressed ();
	}
}
