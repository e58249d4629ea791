/*
 * Reads reachability fresh on each call; Wi-Fi means local area network and cellular means carrier
 * data, distinct states, so at most one is true.
 */
using UnityEngine;

namespace Engine.Net
{
	/// <summary>
	/// Connectivity as Unity's Application.internetReachability reports it.
	/// </summary>
	public class Reachability : IReachability
	{
		public bool isOnline()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public bool isWifi()
		{
			return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public bool isCellular()
		{
			return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}
	}
}
