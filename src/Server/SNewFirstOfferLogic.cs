/*
 * Decides, at most once per local calendar day, whether to show the first offer. It stores the
 * start-of-day seconds of the last showing in player prefs.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace Server
{
	public class SNewFirstOfferLogic
	{
		private const string FIRST_OFFER_KEY_LAST_SHOW_DAY = "FIRST_OFFER_KEY_LAST_SHOW_DAY";
		public SNewFirstOfferLogic ()
		{
		}

		public bool needToShowFirstOffer()
		{
			string dayKey = PlayerPrefsModifyHelper.GetString(FIRST_OFFER_KEY_LAST_SHOW_DAY, "0");
			long day;
			if(!long.TryParse(dayKey, out day))
			{
				day = 0;
			}
			DateTime now = DateTime.Now;
			long currentDay = Utilities.TotalSeconds(now.Date);
			// Returns true and records today when at least 86400 seconds separate today's midnight
			// from the stored value. A missing or unparsable value counts as 0, so the first call
			// returns true.
			if (currentDay - day >= 24*60*60)
			{
				PlayerPrefsModifyHelper.SetString(FIRST_OFFER_KEY_LAST_SHOW_DAY, currentDay.ToString());
				return true;
			}
			return false;
		}
	}
}
