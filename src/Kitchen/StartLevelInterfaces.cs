/*
 * Start level window contracts: the model plays with booster and premium XML nodes, runs shop,
 * invite, recipe, premium food, challenge and fbLogin actions and lists rewards by star count; the
 * presenter mirrors these presses.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Engine;
using Models;

namespace Kitchen
{
	/// <summary>
	/// Values are explicit, so Item stays 4 even if the members are reordered.
	/// </summary>
	public enum RewardImageType {Energy = 0, Gold = 1, Keys = 2, Money = 3, Item = 4};

	public interface IStartLevelModel: IWindowModel, IObservable
	{
		void play (XmlNode[] boosters, XmlNode[] premium, StartLevelView view);
		void shop ();
		void invite ();
		void tryRecipe (XmlNode model);
		void buyPremiumFood (XmlNode model);
		void challengeFriend (string model);
		void close ();
		void setData (StartKitchenData startKitchenData);
		void fbLogin (Action<bool> callback);
		bool isFbConnected { get; }
		int level { get; }
		string challengeUid { get; }
		List<RewardData> getRewards (int stars);
	}

	public interface IStartLevelPresenter: IWindowPresenter
	{
		void playPressed (XmlNode[] boosters, XmlNode[] premium);
		void shopPressed ();
		void invitePressed ();
		void tryRecipePressed (XmlNode model);
		void buyPremiumFoodPressed (XmlNode model);
		void challengeFriendPressed (string model);
		void closePressed ();
		List<FriendListData> getFriendsData ();
		void connectPressed ();
	}
}
