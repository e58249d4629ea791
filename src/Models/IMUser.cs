/*
 * Declares the observable player model: profile data, progress counters and currencies, friend and
 * request lists held as JSON, offer and tournament state, and operations that load it from server
 * JSON and update level, task, chest and item progress. Collections are exposed as List and
 * JsonData objects, so a caller can change their contents even where the property has no setter.
 */
using System;
using System.Collections.Generic;
using Engine;
using LitJson;
using Kitchen;
using kitchenLib;
using utils;
namespace Models
{
	public interface IMUser : IObservable
	{
		int level { get; }
		int genderInt { get; } 
		int age { get; }
		string imageUrl { get; }
		int postBlockLevel { get; }
		int unlockCount { get; }
		int maxOpenLevelId { get; }
		/// <summary>
		/// The map is settable, unlike items, so any holder of the interface can swap the whole
		/// MMap object.
		/// </summary>
		MMap map { get; set; }
		MItems items { get; }
		int unlockBlockLevel { get; }

		/// <summary>
		/// From here the counters are read-write, so currency and energy values can be assigned
		/// directly by any caller.
		/// </summary>
		int currentLevelId { get; set; }
		int currentFloor { get; set; }
		int money { get; set; }
		int spentMoneyByLevel { get; set; }	
		int gold { get; set; }
		int starKeys{ get; set; }
		int energy { get; set; }
		int maxEnergy { get; set; }
		int heartBlastTournament { get; set; }
		bool isFbRewardCanBeReceived { get; }
		int maxLevelCount { get; }
		int premiumRequestCount { get; }
		int maxAskPremiumItems { get; set; }
		int currentAskPremiumItems { get; set; }
		int haveAsksPremiumItems { get; set; }
		bool needSendName { get; }
		string firstname { get; }
		string bigImageUrl { get; }
		JsonData viralQuestInfo { get; set; }
		JsonData energySets { get; set; }
		JsonData tutorialState { get; set; }
		List<JsonData> friendsWhomISentPremiumRequest { get; set; }
		List<JsonData> gifts { get; set; }
		List<JsonData> notifyMessages { get; set; }
		List<JsonData> unlocksAskers { get; set; }
		List<JsonData> unlocksHelpers { get; set; }
		List<JsonData> friendsWhoAreAskingForEnergy { get; set; }
		List<JsonData> friendsWhoHaveHelpedMe { get; set; }
		List<JsonData> friendsWhomISentEnergyRequest { get; set; }
		List<JsonData> friendsWhoAreAskingForPremium { get; set; }
		List<JsonData> friendsWhoHaveHelpedMePremium { get; set; }
		List<JsonData> sendGift { get; set; }
		List<BaseUser> appFriends { get; set; }
		List<BaseUser> noAppFriendsOnline { get; set; }
		/// <summary>
		/// tasks has no setter while completeTask does, so the completed list can be replaced but
		/// the task list only changed in place.
		/// </summary>
		List<Task> tasks { get;}
		List<Task> completeTask { get; set; }
		List<JsonData> firstOffer { get; }
		JsonData actions { get; }
		JsonData secondOffer { get; }
		JsonData beginnersKitOffer { get; set; }
		JsonData goodBeginnerSetOffer { get; set; }
		JsonData superBeginnerSetOffer { get; set; }
		JsonData startLvlOffer { get; set; }
		JsonData activeActionsList { get; set; }
		/// <summary>
		/// An array rather than a List, so changing the number of players means assigning a new
		/// array through the setter.
		/// </summary>
		JsonData[] appPlayersTourney { get; set; }
		JsonData appUserTourney { get; set; }
		int secondsToUpdate { get; set; }
		bool showUpdateWin { get; }
		JsonData dailyBonusData { get; }
		bool openFirstOffer { get; }
		bool openForPayers { get; }
		JsonData offerAfterLose { get;}
		JsonData offerAfterLoseActive { get; set; }
		JsonData inActiveOffers { get; set; }
		int needShowBDWin { get; set; }
		int unlimitedEnergyTime { get; set; }
		int energyTime { get; set; }
		List<JsonData> listOfferFB { get; set; }
		int activeOfferFB { get; set; }
		int countMessages {get; }
		string birthday { get; }
		JsonData[] unlocks { get; set; }
		/// <summary>
		/// Unsigned, so assigning from the int members here needs a cast.
		/// </summary>
		uint hero {get ; set;}
		string serverBirthDay { get; set; }
		int energyAddTime { get; }
		int errorEnergyTime { get; set; }
		bool stopPEPack { get; set; }	
		int tournamentGameCounter { get; set; }
		LotteryModel lotteryModel{get; set;}
		BankNPayOfferModel nPayOfferModel{get; set;}
		bool isChestReceived (int id);
		void setChestReceived (int id);
		int getStars (int start, int finish);
		/// <summary>
		/// init takes a single result object, while initialization takes friend data plus map
		/// progress that arrives as null when omitted.
		/// </summary>
		void init (JsonData result);
		void updateMessages();
		/// <summary>
		/// Keyed by Type with object values, so callers must cast each value back.
		/// </summary>
		Dictionary<Type,object> checkCurrentFBOffer();
		void initialization (JsonData friendData, JsonData mapProgres = null);
		/// <summary>
		/// locId is a string, and isBonus is false when omitted.
		/// </summary>
		int getLocationScore(string locId,bool isBonus = false);
		JsonData getBonusLevelData (int id);
		void update (JsonData serverObj);
		void openUnlock ();
		void updateLocalData(string messageId);
		int getChiefHelpState(int characterID, int levelID);
		void updateViralQuestProgress ();
		void updateChestProgress ();
		void updateTasksProgress ();
		void updateItemsProgress ();
		/// <summary>
		/// progress arrives as null when omitted, and the method returns a string.
		/// </summary>
		string updateTask (kitchenLib.TKitchen.Progress progress = null);
		/// <summary>
		/// Regular and bonus levels have separate update methods with the same arguments: a
		/// location, the gold and the stars for the level.
		/// </summary>
		void updateLevel (MLocation location, int currentLevelGold, int currentLevelStars);
		void updateBonusLevel (MLocation location, int currentLevelGold, int currentLevelStars);
		BaseUser getAppFriend (string id);
		JsonData openBonusLevel (int id);
		void openPost ();
		void updateBeginnerOffer (JsonData obj);
		bool isPayer { get; set; }
		bool isOneTimeOfferActive (string offerId);
		/// <summary>
		/// Takes the level id as a string, unlike the int ids used by currentLevelId,
		/// getBonusLevelData and openBonusLevel.
		/// </summary>
		List<FriendListData> getFriendsDataForChallenge (string levelID);
		TimerUpdateHelper bankTimer { get; set; }
		float bankFactor { get; set; }
		int bankFactorTime { get; set; }
		JsonData offerBuyAgain {get; set;}
	}
}
