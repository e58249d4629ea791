/*
 * Finished-level model that setLevelData gives the start data and kitchen result. It offers next
 * with a sendPost flag, shop with an afterLocId that defaults to -1, invite, challengeFriend,
 * close and endLevelCheck. fbLogin reports through a bool callback, and properties expose the
 * connection state, the level, the challenge uid and the start data.
 */
using System;
using kitchenLib;
using Models;

namespace Kitchen
{
    public interface IFinishLevelModel : Engine.IWindowModel, Engine.IObservable
    {
        void next(bool sendPost);
        void close();
        void shop(int afterLocId = -1);
        void invite();

        void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes);
        void endLevelCheck();
        void fbLogin(Action<bool> callback);
        bool isFbConnected { get; }
        int level { get; }

        void challengeFriend(string model);
        string challengeUid { get; }
        StartKitchenData startKitchenData { get; }
    }
}
