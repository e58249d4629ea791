using System.Collections.Generic;
using DevToDev;
using Engine;
using Models;
using Social;
using UnityEngine;
using Zenject;

namespace analytics
{
	public sealed class DevToDevController : MonoBehaviour
	{
		[Inject]
		private FlashVars _flashVars;

		const string APP_ID = "YOUR_DEVTODEV_APP_ID";
		const string SECRET_KEY = "YOUR_DEVTODEV_SECRET_KEY";
		const string API_KEY = "YOUR_DEVTODEV_API_KEY";

		public static DevToDevController instance;

		private void Start()
		{
			instance = this;
			Analytics.Initialize (APP_ID, SECRET_KEY);
			Analytics.ApplicationVersion = Application.version;

			Analytics.StartSession ();
			SocialManager.OnLogin += onLoginEvent;
    }

    void onLoginEvent()
    {
      Analytics.UserId = _flashVars.getVar(FlashVars.USER_ID).ToString();
			Analytics.SocialNetworkConnect (SocialNetwork.Facebook);
    }

		void OnDestroy()
		{
			SocialManager.OnLogin -= onLoginEvent;
			Analytics.EndSession ();
		}

		public void customEvent(string type, CustomEventParams cparams)
		{
			Analytics.CustomEvent (type, cparams);
		}

		public void inAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, Dictionary<string, int> values)
		{
			#if !UNITY_EDITOR
			Analytics.InAppPurchase (purchaseId, purchaseType,purchaseAmount, values);
			#endif
		}

    public static void sendStartProgresstoDevToDev(int locationId)
    {
      var progressionEvent = new LocationEventParams();
      progressionEvent.SetSuccessfulCompletion(false);
      Debug.LogFormat("[d2d] StartProgressionEvent = {0}", locationId + 1);
      Analytics.StartProgressionEvent((locationId + 1).ToString(), progressionEvent);
    }

    public static void postEvent(string type)
    {
		string eventId = string.Empty;
		switch (type) {
		case "typeFbPost1":
			eventId = "Help_friend_supplies";
			break;
		case "typeFbPost2":
			eventId = "Help_friend_coins";
			break;
		case "typeFbPost3":
			eventId = "invite_friend";
			break;
		case "typeFbPost4":
			eventId = "friend_passed";
			break;
		case "typeFbPost5":
			eventId = "invite_reward";
			break;
		case "typeFbPost6":
			eventId = "Send_supplies";
			break;
		case "typeFbPost7":
			eventId = "Mission_complete";
			break;
		case "typeFbPost8":
			eventId = "New_dish";
			break;
		case "typeFbPost9":
			eventId = "Episode_end";
			break;
		case "typeFbPost10":
			eventId = "Daily_bonus";
			break;
		case "typeFbPost11":
			eventId = "Ask_for_supplies";
			break;
		case "typeFbPost12":
			eventId = "ask_for_energy";
			break;
		case "typeFbPost13":
			eventId = "ask_for_help";
			break;
		case "typeFbPost14":
			eventId = "Bonus_level_end";
			break;
		case "typeFbPost15":
			eventId = "Level_End";
			break;
		}
		
		Analytics.SocialNetworkPost (SocialNetwork.Facebook, eventId);
	}

		public static void setUserData(IMUser user)
		{
			if (user == null) {
				return;
			}

			if (!string.IsNullOrEmpty (user.imageUrl)) {
				Analytics.ActiveUser.Photo = user.imageUrl;
			}

			Analytics.ActiveUser.Gender = user.genderInt == 0 ? Gender.Male : Gender.Female;
			Analytics.ActiveUser.Age = user.age;
			Analytics.CurrentLevel(user.level + 1);
		}
	}

  public static class GoogleAnalytics
  {
    public static void sendGa(string category, string action, string label, int value)
    {
    }
  }
}
