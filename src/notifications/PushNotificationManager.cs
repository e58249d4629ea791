/*
 * Schedules and cancels local push notifications through NotificationController. init first
 * cancels every known notification id, then schedules return reminders at one, three and seven
 * days, plus a daily bonus reminder and a sale reminder when their conditions hold. The public
 * send methods each fire one notification one second ahead. Message text comes from a localized
 * key picked by a type code with a random variant, and the title is the localized game title.
 */
using System;
using Engine.Localization;
using Engine.Time;
using Server;
using Social;
using UnityEngine;
using Xmls;

namespace notifications
{
  public sealed class PushNotificationManager : IPushNotificationManager
  {
    private const string KEY_DAILY_RECEIVE_TIME = "drt";
    private const int ONE_DAY_TIME = 1;
    private const int THREE_DAYS_TIME = 3;
    private const int SEVEN_DAYS_TIME = 7;
    /// <summary>
    /// Type codes for getMessageById; 1, 3 and 7 double as the reminders' day counts.
    /// </summary>
    private const int DAILY_BONUS = 10;
    private const int FRIENDS_HELP = 11;
    private const int DYNAMIC_SALE = 12;
    private const int PRODUCTS_RESTORED = 13;
    /// <summary>
    /// Notification ids; send calls pass the same values as literals, and clearNotifications
    /// cancels them through notificationsIds.
    /// </summary>
    private const int ONE_DAY_TIME_NID = 1;
    private const int THREE_DAYS_TIME_NID = 2;
    private const int SEVEN_DAYS_TIME_NID = 3;
    private const int DAILY_BONUS_NID = 4;
    private const int FRIENDS_HELP_NID = 5;
    private const int DYNAMIC_SALE_NID = 6;
    private const int PRODUCTS_RESTORED_NID = 7;
    private readonly ILocalization _localization;
    private readonly ITime _time;
    private readonly ActionsXmlWrapper _actionsXML;
    private readonly ISocialManager _socialManager;
    private int DAY_IN_SECONDS = 86400;
    /// <summary>
    /// One second of delay.
    /// </summary>
    private int IMMEDIATELY = 1;
    /// <summary>
    /// Must list every id any send uses, or clearNotifications leaves that notification scheduled.
    /// </summary>
    private int[] notificationsIds = new int[7]
    {
      1,
      2,
      3,
      4,
      5,
      6,
      7
    };

    public PushNotificationManager(ILocalization localization, ITime time, ISocialManager socialManager, ActionsXmlWrapper actionsXml)
    {
      this._localization = localization;
      this._time = time;
      this._actionsXML = actionsXml;
      this._socialManager = socialManager;
    }

    public void init()
    {
      // Cancelling first removes reminders scheduled by earlier runs before new ones are set.
      this.clearNotifications();
      this.sendScheduledNotifications();
    }

    public void clearNotifications()
    {
      NotificationController.ClearNotifications();
      for (int index = 0; index < this.notificationsIds.Length; ++index)
        NotificationController.CancelNotification(this.notificationsIds[index]);
    }

    private void sendScheduledNotifications()
    {
      this.send(this.getMessageById(1), 1, this.DAY_IN_SECONDS);
      this.send(this.getMessageById(3), 2, 3 * this.DAY_IN_SECONDS);
      this.send(this.getMessageById(7), 3, 7 * this.DAY_IN_SECONDS);
      int dailyReceiveTime = PlayerPrefsModifyHelper.GetInt("drt", 0);
      // The daily bonus reminder needs a receive time stored under "drt" and is skipped while the
      // user is logged in to the social manager.
      if (dailyReceiveTime > 0 && !this._socialManager.isLoggedIn)
      {
        int unixTimeStamp = this._time.unixTimeStamp();
        // Both timestamps are in seconds, and the bonus can be taken again one day after the
        // last one. For example, a gap of 5000 gives 81400 seconds.
        int seconds = this.DAY_IN_SECONDS - (unixTimeStamp - dailyReceiveTime);
        this.send(this.getMessageById(10), 4, seconds);
      }
      int timeToStartAction = this._actionsXML.getTimeToStartAction("105");
      // A zero or negative start time schedules nothing for action "105".
      if (timeToStartAction <= 0)
        return;
      this.send(this.getMessageById(12), 6, timeToStartAction);
    }

    public void sendOneDayNotif()
    {
      // Only the three reminder test sends carry the "test:" prefix.
      this.send("test:" + this.getMessageById(1), 1, this.IMMEDIATELY);
    }

    public void sendThreeDaysNotif()
    {
      this.send("test:" + this.getMessageById(3), 2, this.IMMEDIATELY);
    }

    public void sendSevenDaysNotif()
    {
      this.send("test:" + this.getMessageById(7), 3, this.IMMEDIATELY);
    }

    public void sendDailyBonusAvailable()
    {
      this.send(this.getMessageById(10), 4, this.IMMEDIATELY);
    }

    public void sendFriendsHelpGot()
    {
      this.send(this.getMessageById(11), 5, this.IMMEDIATELY);
    }

    public void sendSaleStarted()
    {
      this.send(this.getMessageById(12), 6, this.IMMEDIATELY);
    }

    public void sendProductsRestored()
    {
      this.send(this.getMessageById(13), 7, this.IMMEDIATELY);
    }

    /// <summary>
    /// time is in seconds and is multiplied by 1000 for the delay. For example, one day is 86400 ×
    /// 1000 = 86,400,000.
    /// </summary>
    private void send(string message, int id, int time)
    {
      UnityEngine.Debug.LogFormat("send | id={0}, time={1}, msg={2}", id, time, message);
      string title = this.getTitle();
      Color32 color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
      // The delay is widened to long before multiplying, so large second counts cannot overflow
      // int.
      NotificationController.SendNotification(id, (long) time * 1000, title, message, color, true, true, true, "app_icon", (string) null, "default", new NotificationController.Action[0]);
    }

    private string getTitle()
    {
      // Empty title when no localization was injected.
      return this._localization != null ? this._localization["GAME_TITLE"] : string.Empty;
    }

    private string getMessageById(int days)
    {
      // Range with int bounds excludes the maximum, so variant is 1 or 2, giving for example
      // PUSH_SALE_DESC_2.
      int variant = UnityEngine.Random.Range(1, 3);
      string key;
      switch (days)
      {
        case 1:
          key = string.Format("PUSH_ONE_DAY_LEFT_DESC_{0}", variant);
          break;
        case 3:
          key = string.Format("PUSH_THREE_DAYS_LEFT_DESC_{0}", variant);
          break;
        case 7:
          key = string.Format("PUSH_SEVEN_DAYS_LEFT_DESC_{0}", variant);
          break;
        case 10:
          key = string.Format("PUSH_DAILYBONUS_DESC_{0}", variant);
          break;
        case 11:
          key = string.Format("PUSH_FRIENDS_HELP_DESC_{0}", variant);
          break;
        case 12:
          key = string.Format("PUSH_SALE_DESC_{0}", variant);
          break;
        case 13:
          key = string.Format("PUSH_PRODUCTS_RESTORED_DESC_{0}", variant);
          break;
        default:
          key = string.Empty;
          break;
      }
      // Empty text when no localization was injected.
      return this._localization != null ? this._localization[key] : string.Empty;
    }
  }
}
