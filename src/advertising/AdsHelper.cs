using System;
using System.Xml;
using Models;
using UnityEngine;
using utils;
using Xmls;

namespace advertising
{
	/// <summary>
	/// Limits of the rewarded video tags, kept in PlayerPrefs: how often a tag was shown in its
	/// current period and the server time that period began at. The limits are attributes of the
	/// tag's node in the ads XML: "limit" shows per period (0 for none), "period" its length in
	/// seconds and "level" the lowest user level that gets the ad.
	/// </summary>
	public static class AdsHelper
	{
		private static readonly string[] TAGS =
		{
			MonetizedAdsConstants.LEVEL_COMPLETE_ID,
			MonetizedAdsConstants.LOBBY_ICON_ID,
			MonetizedAdsConstants.RESTORE_PRODUCTS_ID
		};

		/// <summary>
		/// The last server time known and the real time it came at; -1 until the first one.
		/// </summary>
		private static long _serverTime = -1;
		private static float _serverTimeAt;

		private static string countKey(string tag)
		{
			switch (tag)
			{
				case MonetizedAdsConstants.LEVEL_COMPLETE_ID:
					return MonetizedAdsConstants.PREF__AD_LEVEL_COMPLETE_ID;
				case MonetizedAdsConstants.LOBBY_ICON_ID:
					return MonetizedAdsConstants.PREF__AD_LOBBY_ICON_ID;
				case MonetizedAdsConstants.RESTORE_PRODUCTS_ID:
					return MonetizedAdsConstants.PREF__AD_RESTORE_PRODUCTS_ID;
				default:
					return tag;
			}
		}

		private static string dateKey(string tag)
		{
			return tag + MonetizedAdsConstants.PREFIX_FOR_DATE;
		}

		private static long periodStart(string tag)
		{
			return long.Parse(PlayerPrefs.GetString(dateKey(tag), "-1"));
		}

		private static int limitAttr(string tag, AdvertismentXmlWrapper xml, string name)
		{
			XmlNode node = xml.getAdReward(tag);
			return node != null ? node.attrAsInt(name) : 0;
		}

		public static bool IsFirstShowing(string tag)
		{
			return !PlayerPrefs.HasKey(dateKey(tag));
		}

		public static void AssignDateForAdsTag(string tag, long time)
		{
			PlayerPrefs.SetString(dateKey(tag), time.ToString());
		}

		/// <summary>
		/// Counts one more show of the tag in its period.
		/// </summary>
		public static void updateHeyzapPrefs(string tag, AdvertismentXmlWrapper xml)
		{
			PlayerPrefs.SetInt(countKey(tag), PlayerPrefs.GetInt(countKey(tag), 0) + 1);
		}

		public static bool isLimitRiched(string tag, AdvertismentXmlWrapper xml)
		{
			int limit = limitAttr(tag, xml, "limit");
			return limit > 0 && PlayerPrefs.GetInt(countKey(tag), 0) >= limit;
		}

		public static bool availableByLevel(string tag, AdvertismentXmlWrapper xml, IMUser user)
		{
			return user.level >= limitAttr(tag, xml, "level");
		}

		/// <summary>
		/// Keeps serverTime and starts a new period for each tag whose period has passed.
		/// </summary>
		public static void CheckAndApplyTimeResetLimits(long serverTime, AdvertismentXmlWrapper xml)
		{
			_serverTime = serverTime;
			_serverTimeAt = Time.realtimeSinceStartup;
			foreach (string tag in TAGS)
			{
				if (!IsFirstShowing(tag) && serverTime >= periodStart(tag) + limitAttr(tag, xml, "period"))
				{
					PlayerPrefs.DeleteKey(countKey(tag));
					PlayerPrefs.DeleteKey(dateKey(tag));
				}
			}
		}

		/// <summary>
		/// Seconds until the tag's period ends: 0 when none runs, -1 while no server time is known.
		/// </summary>
		public static long GetTimeLeft(string tag, AdvertismentXmlWrapper xml)
		{
			if (_serverTime < 0) return -1;
			if (IsFirstShowing(tag)) return 0;
			long now = _serverTime + (long)(Time.realtimeSinceStartup - _serverTimeAt);
			return Math.Max(0, periodStart(tag) + limitAttr(tag, xml, "period") - now);
		}
	}
}
