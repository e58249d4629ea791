/*
 * Failed-level model that setLevelData gives the start data and kitchen result. It offers replay,
 * shop, invite, trying an XML recipe, challenging a friend by uid, and close. fbLogin reports
 * through a bool callback, and properties expose the connection state, the level, the challenge
 * uid and the start data.
 */
using System;
using System.Xml;
using kitchenLib;

namespace Kitchen
{
	public interface IFailLevelModel : Engine.IWindowModel, Engine.IObservable
	{
		void replay();
		void shop();
		void invite();
        void tryRecipe(XmlNode model);
        void challengeFriend(string uid);
        void close();

        void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes);

        void fbLogin(Action<bool> callback);
        bool isFbConnected { get; }
        int level { get; }

        string challengeUid { get; }
        StartKitchenData startKitchenData { get; }
	}
}
