/*
 * Declares push notifications for game events and one-, three- and seven-day reminders, plus
 * clearing.
 */
namespace notifications
{
	public interface IPushNotificationManager
	{
		void init();

		void sendDailyBonusAvailable ();

		void sendFriendsHelpGot ();

		void sendSaleStarted ();

		void sendProductsRestored ();

		void clearNotifications ();

		void sendOneDayNotif ();
		void sendThreeDaysNotif ();
		void sendSevenDaysNotif ();
	}
}
