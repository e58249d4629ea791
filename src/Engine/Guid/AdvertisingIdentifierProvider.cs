using System;
using UnityEngine;

namespace Engine.Guid
{
	/// <summary>
	/// Asks the platform for its advertising identifier (Unity's RequestAdvertisingIdentifierAsync):
	/// the callback receives the id, whether tracking is enabled, and an error text.
	/// </summary>
	public class AdvertisingIdentifierProvider : IAdvertisingIdentifierProvider
	{
		public bool getGuidAsync(Action<string, bool, string> callback)
		{
			return Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) => callback(advertisingId, trackingEnabled, error));
		}
	}
}
