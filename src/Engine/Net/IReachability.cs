/*
 * Reports network state: whether the device is online, and whether it is on Wi-Fi or cellular.
 */
namespace Engine.Net
{
	public interface IReachability
	{
		bool isOnline();

		bool isWifi();

		bool isCellular();
	}
}
