using UnityEngine;

namespace Engine.Guid
{
	/// <summary>
	/// The user GUID is kept in PlayerPrefs. Until one is kept, the advertising identifier becomes
	/// the GUID when the platform gives one; where it gives none, getGuid generates a new GUID.
	/// </summary>
	public class UserGuidProvider : IUserGuidProvider
	{
		private const string GUID_KEY = "USER_GUID";

		public UserGuidProvider(IAdvertisingIdentifierProvider advertisingIdentifierProvider)
		{
			advertisingIdentifierProvider.getGuidAsync((advertisingId, trackingEnabled, error) =>
			{
				if (!string.IsNullOrEmpty(advertisingId) && !PlayerPrefs.HasKey(GUID_KEY))
					save(advertisingId);
			});
		}

		public string getGuid()
		{
			if (!PlayerPrefs.HasKey(GUID_KEY))
				save(System.Guid.NewGuid().ToString());
			return PlayerPrefs.GetString(GUID_KEY);
		}

		private static void save(string guid)
		{
			PlayerPrefs.SetString(GUID_KEY, guid);
			PlayerPrefs.Save();
		}
	}
}
