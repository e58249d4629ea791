/*
 * Wraps the IronSource SDK for rewarded video and offerwall ads. Start registers placement names,
 * subscribes to SDK and game events, initializes the agent and starts a coroutine that refreshes
 * server time every 900 seconds after a 5-second delay. Callers query availability and limits,
 * then call showVideoAd, showIncentivizedAd or showOfferWall, which record the tag in _lastTag.
 * The SDK callbacks later read that tag to grant rewards, update limits through AdsHelper and send
 * DevToDev events. Opening and closing callbacks raise ProcessAdsWindow and mute or restore sound
 * through the shared _showingAdMode flag.
 */
using System;
using System.Collections.Generic;
using Engine.Guid;
using Engine.Time;
using Net;
using Server;
using UnityEngine;
using utils;
using Xmls;
using Zenject;
using System.Collections;
using app;
using Logger = utils.Logger;

namespace advertising
{
	
	public class MonetizedAdsController : MonoBehaviour
	{
		
		[Inject]
		private readonly AdvertismentXmlWrapper _advertismentXml;
		
		[Inject]
		private readonly ITime _time;
		
		[Inject]
		private readonly AdsViewController _adsViewController;
		
		[Inject]
		private readonly TSounds _tSounds;
		
		[Inject]
		private readonly IServerFacade _serverFacade;
		
		[Inject]
		private readonly IUserGuidProvider _guidProvider;
		
		[Inject]
		private readonly ICheckConnectionHelper _checkConnectionHelper;
		
		/// <summary>
		/// Raised through Engine.WindowModelHelper.Call whenever either the rewarded video or the
		/// offerwall availability callback fires.
		/// </summary>
		public event Action AvailabilityChanged;
	
		/// <summary>
		/// Receives true when a video or offerwall opens, and false when one closes or an offerwall
		/// fails to show.
		/// </summary>
		public event Action<bool> ProcessAdsWindow;
		
		/// <summary>
		/// Assigned in Start. The offerwall credit callback reads the reward state back through it.
		/// </summary>
		public static MonetizedAdsController instance;
		
		/// <summary>
		/// Maps caller tags to IronSource placement names and is filled in Start. A tag without an
		/// entry falls back to the default placement and skips the capping check.
		/// </summary>
		private Dictionary<string, string> _placements = new Dictionary<string, string>();
		
		enum AdType
		{
			VIDEO,
			INCENTIVIZED,
			OFFER_WALL
		}
		
		/// <summary>
		/// Start overwrites this with the advertiser id. SynqUserID fills it from the guid provider
		/// only while it is still empty. It is sent with every server time request.
		/// </summary>
		private string userAdsID = string.Empty;
		
		private bool _offerWallRewardAvailable;
		
		private int _offerWallRewardAmount;
		
		private bool _canPlayVideo;

		private bool _showingAdMode;
		
		private bool _sound;
		
		private bool _muzic;

		/// <summary>
		/// -1 means no time is known yet. Both failure paths then seed it with local unix time, and
		/// SetTimeForTag stamps first showings with this value.
		/// </summary>
		private long cachedServerTime = -1;
		
		/// <summary>
		/// Prevents overlapping server time requests. Both the success callback and the error
		/// callback clear it.
		/// </summary>
		private bool _requesting;
		
		/// <summary>
		/// Tag of the latest showAd call. The open and reward callbacks report against it, because
		/// the SDK callbacks carry no tag of their own.
		/// </summary>
		string _lastTag = string.Empty;
		
		/// <summary>
		/// Stored in PlayerPrefs so it survives restarts. A missing key reads as false.
		/// </summary>
		private bool OfferWallWasOpened
		{
			get
			{
				return PlayerPrefs.HasKey("OFFERWALL_WAS_OPENED_FLAG") && PlayerPrefs.GetInt("OFFERWALL_WAS_OPENED_FLAG") == 1;
			}
			set
			{
				Logger.log("[AD] setting OFFERWALL_WAS_OPENED_FLAG " + value);
				PlayerPrefs.SetInt("OFFERWALL_WAS_OPENED_FLAG", value ? 1 : 0);
			}
		}
		
		private void SynqUserID()
		{
			if (string.IsNullOrEmpty(userAdsID))
				userAdsID = _guidProvider.getGuid();
		}
		
		/// <summary>
		/// The yield instructions are cached once and reused on every loop pass instead of being
		/// allocated each time.
		/// </summary>
		private WaitForSeconds delayPeriod = new WaitForSeconds(5f);
		private WaitForSeconds pingPeriod = new WaitForSeconds(900f);
		
		private bool _oldInternetStatus;
		
		/// <summary>
		/// Subscribes to connectivity changes only after the first 5-second wait, then loops for
		/// the lifetime of the component. Each pass fills the user id if needed and requests server
		/// time.
		/// </summary>
		private System.Collections.IEnumerator CheckUpdateLimits()
		{
			yield return delayPeriod;
			
			_checkConnectionHelper.OnChanged += InternetChanged;
			
			while (true)
			{
				SynqUserID();
				ServerTimeUpdate();
				yield return pingPeriod;
			}
		}
		
		/// <summary>
		/// Does nothing while offline or while a request is pending. The next attempt then comes
		/// from the next ping, a reconnect, or a negative GetTimeLeft.
		/// </summary>
		private void ServerTimeUpdate()
		{
			if (app.Game.instance.isOnline && _requesting == false)
			{
				_requesting = true;
				_serverFacade.serverTimeUpdate(userAdsID, ServerTimeGot, ServerTimeGot_Error);
			}
		}
		
		private void ServerTimeGot(object timeData)
		{
			_requesting = false;
			
			LitJson.JsonData d = (LitJson.JsonData)timeData;
			
			// On success, time-based limit resets are applied against the fresh server time before
			// it is cached.
			if (d != null && d.hasOwnProperty("HTTP_SERVER_UNIXTIME"))
			{
				long serverTime = d["HTTP_SERVER_UNIXTIME"].toLong();
				
				AdsHelper.CheckAndApplyTimeResetLimits(serverTime, _advertismentXml);
				
				cachedServerTime = serverTime;
			}
			else
			{
				// A response without the time field keeps any earlier server time. It falls back
				// to the local clock only when nothing has been cached yet.
				if (cachedServerTime < 0)
				{
					cachedServerTime = Engine.Time.TimeHelper.unixTimeStamp();
				}
				
				Logger.log("[AD] time value not parsed " + d.hasOwnProperty("HTTP_SERVER_UNIXTIME"), true);
			}
		}
		
		private void ServerTimeGot_Error(string error)
		{
			_requesting = false;
			if (cachedServerTime < 0)
			{
				cachedServerTime = Engine.Time.TimeHelper.unixTimeStamp();
			}
			Logger.log("[AD] time synq error" + error, true);
		}
		
		/// <summary>
		/// Reacts only to changes in connectivity status; repeated reports of the same status are
		/// ignored. Going online triggers an immediate time refresh. Because the stored status
		/// starts false, a first "offline" report is also ignored.
		/// </summary>
		private void InternetChanged(string senderName, object sender, object online)
		{
			bool internet = (bool)online;
			
			if (_oldInternetStatus == internet)
				return;
			
			_oldInternetStatus = internet;
			if (internet)
			{
				ServerTimeUpdate();
			}
		}
		
		private void Start()
		{
			
			_placements.Add("lobby_icon", "Lobby_Icon");
			_placements.Add("level_complete", "Level_End");
			_placements.Add("restore_products", "Restore_Products");
			StartCoroutine(CheckUpdateLimits());
			
			
			Logger.log("[AD] start initialization");
			instance = this;
			Logger.log("[AD] unity-script: MyAppStart Start called");
	
			IronSource.Agent.reportAppStarted();

			IronSourceConfig.Instance.setClientSideCallbacks(true);

			// Replaces any id set earlier. SynqUserID only fills this when it is empty, so the
			// advertiser id wins while it is non-empty.
			userAdsID = IronSource.Agent.getAdvertiserId();
			Logger.log("[AD] unity-script: IronSource.Agent.getAdvertiserId : " + userAdsID);
			
			Logger.log("[AD] unity-script: IronSource.Agent.validateIntegration");
			IronSource.Agent.validateIntegration();

			//IronSourceAgentEvents
			
			//video
			IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
			IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;
			
			//offerwall
			IronSourceEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
			IronSourceEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
			IronSourceEvents.onOfferwallShowFailedEvent += this.OfferwallShowFailedEvent;
			IronSourceEvents.onOfferwallAdCreditedEvent += this.OfferwallAdCreditedEvent;
			IronSourceEvents.onGetOfferwallCreditsFailedEvent += this.GetOfferwallCreditsFailedEvent;
			IronSourceEvents.onOfferwallAvailableEvent += OfferwallAvailableEvent;
			
			app.Game.instance.OnChanged += onGameEventsHandler;
			
			Logger.log("[AD] unity-script: unity version" + IronSource.unityVersion());
			Logger.log("[AD] unity-script: IronSource.Agent.init app_id =  YOUR_IRONSOURCE_APP_KEY");
			// Initializes the SDK for both ad units. The handlers are attached above before this
			// call, so callbacks raised once init runs can reach them.
			IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.OFFERWALL);
		}
		
		/// <summary>
		/// Returns null for unknown tags. For example, "level_complete" gives "Level_End", while
		/// "oferwall_hard_free" gives null.
		/// </summary>
		private string GetPlacementName(string adatag)
		{
			return _placements != null && _placements.ContainsKey(adatag) ? _placements[adatag] : null;
		}
		
		/// <summary>
		/// Uses the placement name when the tag has one; otherwise it shows the rewarded video on
		/// the default placement.
		/// </summary>
		private void FireAdsVideoShow(string adstag)
		{
			string p_name = GetPlacementName(adstag);
			if (string.IsNullOrEmpty(p_name))
			{
				Logger.log("[AD] showing video ads taqg: " + adstag + "no placements_name ");
				IronSource.Agent.showRewardedVideo();
			}
			else
			{
				Logger.log("[AD] showing video ads taqg: " + adstag + " placements_name :" + p_name);
				IronSource.Agent.showRewardedVideo(p_name);
			}
		}

		/// <summary>
		/// A placement cap is checked only for tags that have a placement; otherwise the tag counts
		/// as uncapped. The result is true only if the SDK has a video, the placement is not
		/// capped, and AdsHelper allows it for the user's level.
		/// </summary>
		private bool CheckAvailability(string adstag)
		{
			bool capping = false;
			
			string p_name = GetPlacementName(adstag);
			
			if (string.IsNullOrEmpty(p_name) == false)
			{
				capping = IronSource.Agent.isRewardedVideoPlacementCapped(p_name);
			}
			
			return IronSource.Agent.isRewardedVideoAvailable() && capping == false && AdsHelper.availableByLevel(adstag, _advertismentXml, app.Game.instance.user);
		}
		
		
		void RewardedVideoAvailabilityChangedEvent(bool canShowAd)
		{
			Logger.log("[AD] unity-script: I got RewardedVideoAvailabilityChangedEvent, value = " + canShowAd);
			_canPlayVideo = canShowAd;
			Engine.WindowModelHelper.Call(AvailabilityChanged);
			
		}
		
		/// <summary>
		/// Sends the ads_start event for _lastTag, then switches into ad mode.
		/// </summary>
		void RewardedVideoAdOpenedEvent()
		{
			DevToDevSendAdsProcess(_lastTag, true);
			SettupShowingAds();
			Logger.log("[AD] unity-script: I got RewardedVideoAdOpenedEvent");
		}

		/// <summary>
		/// The SDK reward amount is only logged. The reward window receives _lastTag and 0, the
		/// per-tag limit data is updated, and then ads_reward is sent.
		/// </summary>
		void RewardedVideoAdRewardedEvent(IronSourcePlacement ssp)
		{
			Logger.log("[AD] unity-script: I got RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
			_adsViewController.showRaward(_lastTag, 0);
			AdsHelper.updateHeyzapPrefs(_lastTag, _advertismentXml);
			DevToDevSendAdsProcess(_lastTag, false);
		}
		
		void RewardedVideoAdClosedEvent()
		{
			SettupBackFromAds();
			Logger.log("[AD] unity-script: I got RewardedVideoAdClosedEvent");
		}
		
		void RewardedVideoAdStartedEvent()
		{
			Logger.log("[AD] unity-script: I got RewardedVideoAdStartedEvent");
		}
		
		void RewardedVideoAdEndedEvent()
		{
			Logger.log("[AD] unity-script: I got RewardedVideoAdEndedEvent");
		}
		
		void RewardedVideoAdShowFailedEvent(IronSourceError error)
		{
			Logger.log("[AD] unity-script: I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
		}
		
		void RewardedVideoAdClickedEvent(IronSourcePlacement ssp)
		{
			Logger.log("[AD] unity-script: I got RewardedVideoAdClickedEvent, name = " + ssp.getRewardName());
		}
		
		/// <summary>
		/// Setting the persisted flag here lets a later credit callback grant a reward, even after
		/// a restart.
		/// </summary>
		void OfferwallOpenedEvent()
		{
			OfferWallWasOpened = true;
			DevToDevSendAdsProcess("oferwall_hard_free", true);
			SettupShowingAds();
			Logger.log("[AD] I got OfferwallOpenedEvent");
		}
		
		/// <summary>
		/// Restores sound and window state first, then shows any deferred reward window.
		/// </summary>
		void OfferwallClosedEvent()
		{
			SettupBackFromAds();
			Logger.log("[AD] I got OfferwallClosedEvent");
			_adsViewController.showDeferredRewardWindow();
		}
		
		/// <summary>
		/// Also leaves ad mode, so a failed show does not leave sound muted.
		/// </summary>
		void OfferwallShowFailedEvent(IronSourceError error)
		{
			SettupBackFromAds();
			Logger.log("[AD] I got OfferwallShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
		}

		/// <summary>
		/// Clears any pending reward first, so every early return leaves nothing pending. Example:
		/// credits "25" with the opened flag set stores 25 and shows the reward window, whose
		/// callback offerWallGot clears the state and sends ads_reward. Credits that are zero,
		/// negative or non-numeric return without a reward.
		/// </summary>
		void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
		{
			Logger.log("[AD] I got OfferwallAdCreditedEvent, current credits = " + dict["credits"] + " totalCredits = " + dict["totalCredits"]);
			_offerWallRewardAvailable = false;
			_offerWallRewardAmount = 0;

			foreach (string key in dict.Keys) 
			{
				Logger.log("[AD]  Key = " + key + " val = " + dict[key]);
			}

			int val;
			if (!int.TryParse((string)dict["credits"], out val))
			{
				return;
			}

			// Credits are ignored unless the offerwall was opened at some point, per the flag
			// stored in PlayerPrefs.
			if (!OfferWallWasOpened)
			{
				Logger.log("[AD] blocking double oferwall - new run of application - oferwall wasnt opened before");
				return;
			}
			
			if (val > 0)
			{
				_offerWallRewardAmount = val;
				_offerWallRewardAvailable = true;
			}
			else
			{
				return;
			}

			if (instance.isOfferWallRewardAvailable() && instance.offerWallReward() > 0)
			{
				_adsViewController.showOfferWallReward(instance.offerWallReward(), () =>
				{
					instance.offerWallGot();
				});

			}
			
		}
		
		void GetOfferwallCreditsFailedEvent(IronSourceError error)
		{
			Logger.log("[AD] I got GetOfferwallCreditsFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
		}
		
		
		void OfferwallAvailableEvent(bool canShowOfferwal)
		{
			Logger.log("[AD] I got OfferwallAvailableEvent, value = " + canShowOfferwal);
			Engine.WindowModelHelper.Call(AvailabilityChanged);
		}
		
		/// <summary>
		/// The event name depends on the tag, and the parameter name depends on the phase. For
		/// example, ("lobby_icon", true) sends Ads_Type_3 with ads_start = 1. Unknown tags are only
		/// logged.
		/// </summary>
		private void DevToDevSendAdsProcess(string tag, bool showing)
		{
			DevToDev.CustomEventParams p = new DevToDev.CustomEventParams();
			p.AddParam(showing ? "ads_start" : "ads_reward", 1);
			
			switch (tag)
			{
				case "level_complete":
					analytics.DevToDevController.instance.customEvent("Ads_Type_4", p);
					break;
				case "lobby_icon":
					analytics.DevToDevController.instance.customEvent("Ads_Type_3", p);
					break;
				case "restore_products":
					analytics.DevToDevController.instance.customEvent("Ads_Type_2", p);
					break;
				case "oferwall_hard_free":
					analytics.DevToDevController.instance.customEvent("Ads_Type_5", p);
					break;
				default:
					Logger.log("Unknown ads type was trying to be sent on devtodev", true);
					break;
			}
		}
		
		/// <summary>
		/// Handles only INGAME_END, which requests offerwall credits. The answer arrives later
		/// through OfferwallAdCreditedEvent.
		/// </summary>
		private void onGameEventsHandler(string type, object arg2, object arg3)
		{
			switch (type)
			{
				case "INGAME_END":
					
					getOfferWallRewadWithId();
					break;
			}
		}
		
		/// <summary>
		/// Called from the offerwall reward window callback. It reports the reward and clears the
		/// pending amount.
		/// </summary>
		public void offerWallGot()
		{
			DevToDevSendAdsProcess("oferwall_hard_free", false);
			_offerWallRewardAvailable = false;
			_offerWallRewardAmount = 0;
		}

		public bool isOfferWallRewardAvailable()
		{
			return _offerWallRewardAvailable;
		}
		
		public int offerWallReward()
		{
			return _offerWallRewardAmount;
		}

		/// <summary>
		/// Only the three rewarded-video tags have limits; every other tag reports false.
		/// </summary>
		public bool isLimited(string tag)
		{
			switch (tag)
			{
				case "level_complete":
				case "lobby_icon":
				case "restore_products":
					return AdsHelper.isLimitRiched(tag, _advertismentXml);
				default:
					return false;
			}
		}
		
		/// <summary>
		/// A negative value from AdsHelper triggers a server time refresh and is reported as 0.
		/// </summary>
		public long GetTimeLeft(string tag)
		{
			long left = AdsHelper.GetTimeLeft(tag, _advertismentXml);
			
			if (left < 0)
			{
				ServerTimeUpdate();
				return 0;
			}
			
			return left;
		}
		
		/// <summary>
		/// Returns false until the advertisement XML is loaded. Video tags go through
		/// CheckAvailability. Any other tag, including the default empty one, counts only when
		/// offerWall is true, and then reflects the SDK's offerwall availability.
		/// </summary>
		public bool isAvailable(string tag = "", bool offerWall = false)
		{
			Logger.logFormat("[AD] isAvailable: tag {0}",tag);
			
			if(_advertismentXml == null || _advertismentXml.IsLoaded == false)
			{
				Logger.log("[AD] is not availiable reward xml is empty ");
				return false;
			}
			
			switch (tag)
			{
				case "level_complete":
				case "lobby_icon":
				case "restore_products":
					Logger.logFormat("[AD] isRewardedVideoAvailable {0} | {1}",IronSource.Agent.isRewardedVideoAvailable(), tag);
					return CheckAvailability(tag);
				default:
					if (offerWall == true)
					{
						Logger.logFormat("[AD] isOfferwallAvailable {0}", IronSource.Agent.isOfferwallAvailable());
						return IronSource.Agent.isOfferwallAvailable();
					}
					else
					{
						return false;
					}
			}
			
		}
		
		public void showMediationTestSuite()
		{
			Logger.logFormat("[AD] ShowMediationTestSuite not supported");
		}
		
		

		public  void showOfferWall(string tag = "")
		{
			showAd(AdType.OFFER_WALL, tag);
		}
		
		public  void showIncentivizedAd(string tag = "")
		{
			showAd(AdType.INCENTIVIZED, tag);
		}
		
		public  void showVideoAd(string tag = "")
		{
			showAd(AdType.VIDEO, tag);
		}
		
		/// <summary>
		/// Turning sound on restores the values saved on entry to ad mode; turning it off forces
		/// both settings to false.
		/// </summary>
		private void TurnSound(bool on)
		{
			if (on)
			{
				_tSounds.musicOn = _muzic;
				_tSounds.soundsOn = _sound;
			}
			else
			{
				_tSounds.musicOn = false;
				_tSounds.soundsOn = false;
			}
		}
		
		/// <summary>
		/// Raises ProcessAdsWindow on every call, but saves sound settings only on first entry. A
		/// second open before a close therefore cannot save the muted state as the user's choice.
		/// </summary>
		private void SettupShowingAds()
		{			
			if (ProcessAdsWindow != null)
				ProcessAdsWindow(true);
			
			if (!_showingAdMode)
			{
				_showingAdMode = true;

				_muzic = _tSounds.musicOn;
				_sound = _tSounds.soundsOn;
				TurnSound(false);
			}
		}
		
		/// <summary>
		/// Restores sound only if ad mode was entered, so a close without a matching open leaves
		/// the settings untouched.
		/// </summary>
		private void SettupBackFromAds()
		{	
			if(ProcessAdsWindow != null)
				ProcessAdsWindow(false);
			
			if (_showingAdMode)
			{
				
				_showingAdMode = false;
				TurnSound(true);
			}
		}
		
		
		/// <summary>
		/// Stamps the tag with the cached server time only on its first showing.
		/// </summary>
		private void SetTimeForTag(string tag)
		{
			if (AdsHelper.IsFirstShowing(tag))
			{
				AdsHelper.AssignDateForAdsTag(tag, cachedServerTime);
			}
		}
		
		/// <summary>
		/// Records the tag before checking availability. Video and incentivized requests share one
		/// path, which checks only the SDK's video availability, not tag limits or caps.
		/// </summary>
		private void showAd(AdType type, String tag)
		{
			Logger.logFormat("[AD] Show type={0}, tag={1}", type, tag);
			_lastTag = tag;
			switch (type)
			{
				case AdType.VIDEO:
				case AdType.INCENTIVIZED:
					if (IronSource.Agent.isRewardedVideoAvailable())
					{
						SetTimeForTag(tag);
						FireAdsVideoShow(tag);
					}
					else
                        Debug.LogWarningFormat("[AD] {0} Ad with tag {1} is not available!", type, tag);
					break;
				case AdType.OFFER_WALL:
					if (IronSource.Agent.isOfferwallAvailable())
					{
                        Debug.LogWarningFormat("[AD] {0}Ad is available!", type);
						IronSource.Agent.showOfferwall();
					}
					else
                        Debug.LogWarningFormat("[AD] {0}Ad is not available!", type);
					break;
			}		
		}

		/// <summary>
		/// The rewardId argument is only logged; both credit methods make the same SDK request.
		/// </summary>
		public void getOfferWallRewad(string rewardId)
		{
			Logger.log("[AD] getOfferWallRewad : passed id = " + rewardId);
			IronSource.Agent.getOfferwallCredits();
		}
		
		public void getOfferWallRewadWithId()
		{
			Logger.log("[AD] GET OFFERWAL_REWARD");
			IronSource.Agent.getOfferwallCredits();
		}
		
		#region application events

		/// <summary>
		/// Removes the handlers attached in CheckUpdateLimits and Start. The game instance may
		/// already be gone during shutdown.
		/// </summary>
		private void OnDestroy()
		{
			_checkConnectionHelper.OnChanged -= InternetChanged;
			if (app.Game.instance != null)
				app.Game.instance.OnChanged -= onGameEventsHandler;
		}
		
		/// <summary>
		/// Forwards the pause state to the SDK.
		/// </summary>
		void OnApplicationPause(bool isPaused)
		{
			Logger.log("unity-script: OnApplicationPause = " + isPaused);
			IronSource.Agent.onApplicationPause(isPaused);
		}
		#endregion
	}
}
