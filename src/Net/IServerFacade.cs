/*
 * Declares the client's server interface: a setup call with user id, auth key and URLs, a URL
 * update and an online-mode switch, then request methods. Every request method takes a completion
 * callback that receives the response as an object and an error callback that receives a string.
 * Every method returns void, so results arrive only through those callbacks, and callers must cast
 * the response object themselves.
 */
using System.Collections.Generic;
using System;
using Engine.Net;

namespace Net
{
	/// <summary>
	/// Delegate type for handlers that take an int level and return nothing.
	/// </summary>
	public delegate void ServerFacadeEventHandler (int level);
	public interface IServerFacade
	{
		/// <summary>
		/// sessionKey may be omitted, but the other four strings must be given.
		/// </summary>
		void initialization (string userId, string authKey, string serverUrl, string fullLogsUrl, string sessionKey = "");
		void updateUrls (string fullLogsUrl, string installsUrl);
		void setOnlineMode (bool value);
		/// <summary>
		/// The completion handler comes first and the error handler second, an order every request
		/// method keeps except serverTimeUpdate.
		/// </summary>
		void filesVersionsGet (Action<object> completeHandler, Action<string> errorHandler, string deviceID);
		void flashvarsGet (Action<object> completeHandler, Action<string> errorHandler, string fbId, string offersIds);
		void authorize (Action<object> completeHandler, Action<string> errorHandler, string guid);
		void levelStart (Action<object> completeHandler, Action<string> errorHandler, string levelId, string items, bool isBonus, string gameGUID);
		/// <summary>
		/// Besides the level id and status, carries gold, a task string, a bonus flag, win keys as
		/// JSON text, a heart count and a lottery fish count; heartsCount and lotteryFish are
		/// adjacent ints, so swapping them still compiles.
		/// </summary>
		void levelComplete (Action<object> completeHandler, Action<string> errorHandler, string levelId, int gold, bool status, string task, bool isBonus, string jsonWinKeys, int heartsCount, int lotteryFish);
		void itemsUse (Action<object> completeHandler, Action<string> errorHandler, string itemId);
		void friendsGet (Action<object> completeHandler, Action<string> errorHandler, string friendsIds);
		void sendUserNameAndAvatar (Action<object> completeHandler, Action<string> errorHandler, string name, string avatarLink);
		void tutorialUpdate (Action<object> completeHandler, Action<string> errorHandler, string tutorialState);
		/// <summary>
		/// Here deviceId comes before the two handlers, unlike in every other request method.
		/// </summary>
		void serverTimeUpdate (string deviceId, Action<object> completeHandler, Action<string> errorHandler);
		void dailyBonus (Action<object> completeHandler, Action<string> errorHandler);
		void levelPass (Action<object> completeHandler, Action<string> errorHandler, string levelId);
		void buyOffer (Action<object> completeHandler, Action<string> errorHandler, string idOffer);
		/// <summary>
		/// useItem is false when omitted.
		/// </summary>
		void itemsBuy (Action<object> completeHandler, Action<string> errorHandler, string itemId, bool useItem = false);
		void playTimeUpdate (Action<object> completeHandler, Action<string> errorHandler, int playTime);
		void selectHero (Action<object> completeHandler, Action<string> errorHandler, string heroId);
		void postOpen (Action<object> completeHandler, Action<string> errorHandler, int postId);
		void taskRewardGive (Action<object> completeHandler, Action<string> errorHandler, int taskId, int mapId);
		void sendGift (Action<object> completeHandler, Action<string> errorHandler, string gifts);
		/// <summary>
		/// giftGet takes a send flag beside the gift string, while sendGift takes only the string.
		/// </summary>
		void giftGet (Action<object> completeHandler, Action<string> errorHandler, string gifts, bool send);
		/// <summary>
		/// Unlock, energy and premium exchanges each have send, request and accept calls addressed
		/// by receiver uid.
		/// </summary>
		void unlockSend (Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
		void unlockRequest (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, bool answer);
		void unlockAccept (Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
		void energySend (Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
		void energyRequest (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, bool answer);
		void energyAccept (Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
		void energyRequestShown (Action<object> completeHandler, Action<string> errorHandler);
		void premiumRequest (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, string item);
		/// <summary>
		/// premiumSend takes its answer as an int, whereas unlockRequest and energyRequest take a
		/// bool answer.
		/// </summary>
		void premiumSend (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, int answer);
		void premiumAccept (Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
		void premiumRequestShown (Action<object> completeHandler, Action<string> errorHandler);
		void notifyMessageShown (Action<object> completeHandler, Action<string> errorHandler, string id);
		void lastTransactionInfo (Action<object> completeHandler, Action<string> errorHandler);
		void updateUserInfo (Action<object> completeHandler, Action<string> errorHandler);
		void updateProductsTimer (Action<object> completeHandler, Action<string> errorHandler);
		void viralPost (Action<object> completeHandler, Action<string> errorHandler, int postId);
		void viralGroup (Action<object> completeHandler, Action<string> errorHandler, int group);
		void viralComplete (Action<object> completeHandler, Action<string> errorHandler);
		void buyOnFB (Action<object> completeHandler, Action<string> errorHandler, string data);
		void inviteFriendFBRespond (Action<object> completeHandler, Action<string> errorHandler, string data);
		void initOffer (Action<object> completeHandler, Action<string> errorHandler, string offerId);
		void getChestReward (Action<object> completeHandler, Action<string> errorHandler, int id);
		void getChiefReward (Action<object> completeHandler, Action<string> errorHandler, int id);
		void startQuizGame (Action<object> completeHandler, Action<string> errorHandler, int money, string typeRound);
		void sendLog (Action<object> completeHandler, Action<string> errorHandler, string data);
		void sendStartQuizRound (Action<object> completeHandler, Action<string> errorHandler);
		void sendQuizAnswer (Action<object> completeHandler, Action<string> errorHandler, int mark);
		void getQuizReward (Action<object> completeHandler, Action<string> errorHandler);
		void sendBirthday (Action<object> completeHandler, Action<string> errorHandler, string birthday);
		void requestOfferType (Action<object> completeHandler, Action<string> errorHandler);
		void sendTourneyGetList (Action<object> completeHandler, Action<string> errorHandler);
		void getTournamentReward (Action<object> completeHandler,	Action<string> errorHandler,	string rangeId);
		void exchangeLotteryFish (Action<object> completeHandler,	Action<string> errorHandler);
		void useLotteryTicket (Action<object> completeHandler, Action<string> errorHandler);
		void updateNPayOfferData (Action<object> completeHandler, Action<string> errorHandler);
		void getNPayBonusState (Action<object> completeHandler, Action<string> errorHandler);
		/// <summary>
		/// Progress and max level are sent as strings, debug as an int.
		/// </summary>
		void syncProgress (Action<object> completeHandler, Action<string> errorHandler, string progress, string maxLevel, int debug);
		/// <summary>
		/// sendResLog and sendFullLog have the same signature, a device id and a list of FileData,
		/// so calling the wrong one still compiles.
		/// </summary>
		void sendResLog (Action<object> completeHandler, Action<string> errorHandler, string deviceId, List<FileData> logFiles);
		void sendFullLog (Action<object> completeHandler, Action<string> errorHandler, string deviceId, List<FileData> logFiles);
		void reachResourses (Action<object> completeHandler, Action<string> errorHandler, string deviceId, string status);
		void buySaleItem (Action<object> completeHandler, Action<string> errorHandler, string currentMapId);
		void getShopSale (Action<object> completeHandler, Action<string> errorHandler);
		/// <summary>
		/// Takes install data as a string-to-string dictionary rather than as one prepared string.
		/// </summary>
		void sendInstall (Action<object> completeHandler, Action<string> errorHandler, System.Collections.Generic.Dictionary<string, string> data);
		void registerTester (Action<object> completeHandler, Action<string> errorHandler, string advertisingId);
	}
}
