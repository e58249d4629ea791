/*
 * Each public parameterless method logs its own name together with the injected push notification
 * manager, then asks that manager either to clear notifications or to fire one kind of
 * notification. The manager field is filled by Zenject field injection, so calling any method on
 * an instance the container has not injected dereferences a null manager.
 */
using UnityEngine;

using notifications;
using Zenject;

public class NotificationTest : MonoBehaviour
{
	[Inject]
	private readonly IPushNotificationManager _pushNotificationManager;

	public NotificationTest()
	{
	}

	public void clearAllNotifications()
	{
		Debug.Log("clearAllNotifications | " + _pushNotificationManager);
		_pushNotificationManager.clearNotifications();
	}

	public void oneDayTestNotif()
	{
		Debug.Log("oneDayTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendOneDayNotif();
	}

	public void threeDaysTestNotif()
	{
		Debug.Log("threeDaysTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendThreeDaysNotif();
	}

	public void sevenDaysTestNotif()
	{
		Debug.Log("sevenDaysTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendSevenDaysNotif();
	}

	public void dailyBonudTestNotif()
	{
		Debug.Log("dailyBonudTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendDailyBonusAvailable();
	}

	public void friendsHelpGotTestNotif()
	{
		Debug.Log("friendsHelpGotTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendFriendsHelpGot();
	}

	public void productsRestoredTestNotif()
	{
		Debug.Log("productsRestoredTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendProductsRestored();
	}

	public void saleActiveTestNotif()
	{
		Debug.Log("saleActiveTestNotif | " + _pushNotificationManager);
		_pushNotificationManager.sendSaleStarted();
	}
}
