using System.Collections.Generic;
using System.Xml;
using app;
using mapLib;
using Models;
using UnityEngine;
using utils;

namespace Kitchen
{
	public class FinishLevelWindow : Engine.Window
	{
		public FinishLevelWindow(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter)
			: base(model, view, presenter)
		{
		}

		/// <summary>
		/// Grants the end-of-level bonus to the user and then reports it; items, money, gold and
		/// star keys are written to the user model before analytics, so the balances sent
		/// afterwards already include this grant.
		/// </summary>
		public static void calculateBonus(TLocation loc, int stars, bool firstGame, int keysForStars, int gold)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("levelId", loc.id);
			dictionary.Add("stars", stars);
			dictionary.Add("bonusMoney", 0);
			dictionary.Add("bonusGold", 0);
			dictionary.Add("bonusKeys", 0);
			dictionary.Add("bonusEnergy", 0);
			dictionary.Add("bonusItems", new List<string>());
			// A regular level pays its XML bonus only on the first game, a bonus level pays on
			// every run; either way at least one star is required.
			if ((firstGame || loc.isBonusLevel) && stars >= 1)
			{
				// Bonus levels keep one bonus node per star count, so 2 stars reads "bonus2";
				// regular levels use a single "bonus" node.
				XmlElement xmlElement = ((!loc.isBonusLevel) ? loc.location.xml["bonus"] : loc.location.xml["bonus" + stars]);
				List<MItem> list = new List<MItem>();
				// This assumes every child of the bonus node is an element; a comment or text node
				// would fail the cast.
				foreach (XmlElement xmlElement2 in xmlElement.ChildNodes)
				{
					// A technic item the user already owns is skipped, so replaying never
					// duplicates it and it is not listed in bonusItems.
					MItem item = Game.instance.user.items.getItem(xmlElement2.attrAsInt("id", false));
					if (item != null && item.isTechnic && item.count > 0)
					{
						continue;
					}
					MItem mItem = new MItem(xmlElement2.attrAsInt("id", false), Game.instance.gameXML, null)
					{
						count = xmlElement2.attrAsInt("count", false)
					};
					// A missing or non-positive count still grants one item.
					if (mItem.count <= 0)
					{
						mItem.count = 1;
					}
					list.Add(mItem);
					(dictionary["bonusItems"] as List<string>).Add(mItem.code.ToString());
				}
				Game.instance.user.items.add(list);
				// Energy is only recorded for analytics here; the user's energy balance is not
				// changed in this method.
				if (xmlElement.attrAsInt("energy", false) > 0)
				{
					int num = xmlElement.attrAsInt("energy", false);
					dictionary["bonusEnergy"] = num;
				}
				if (xmlElement.attrAsInt("money", false) > 0)
				{
					int num2 = xmlElement.attrAsInt("money", false);
					Game.instance.user.money += num2;
					dictionary["bonusMoney"] = num2;
				}
				if (xmlElement.attrAsInt("gold", false) > 0)
				{
					int num3 = xmlElement.attrAsInt("gold", false);
					Game.instance.user.gold += num3;
					dictionary["bonusGold"] = num3;
				}
				// Star keys add the caller's keysForStars to the XML keys, e.g. 2 for stars plus 1
				// from XML grants 3.
				if (xmlElement.attrAsInt("keys", false) > 0 || keysForStars > 0)
				{
					int num4 = keysForStars + xmlElement.attrAsInt("keys", false);
					Game.instance.user.starKeys += num4;
					dictionary["bonusKeys"] = num4;
				}
			}
			else if (keysForStars > 0)
			{
				Game.instance.user.starKeys += keysForStars;
				dictionary["bonusKeys"] = keysForStars;
			}
			dictionary["balanceMoney"] = Game.instance.user.money;
			dictionary["balanceGold"] = Game.instance.user.gold;
			dictionary["balanceKeys"] = Game.instance.user.starKeys;
			dictionary["balanceEnergy"] = Game.instance.user.energy;
			// The item list is flattened to a comma-separated string so the dictionary holds only
			// scalar values for analytics.
			dictionary["bonusItems"] = string.Join(",", (dictionary["bonusItems"] as List<string>).ToArray());
			dictionary["isBonus"] = ((!loc.isBonusLevel) ? 0 : 1);
			// Zero stars counts as a failed level for analytics.
			FinishLevelWindow.initStatisticsBriviRio(stars > 0, dictionary, gold, loc);
		}

		/// <summary>
		/// Sends devtodev progression and currency events for the finished level; stat must hold
		/// the bonus* entries that calculateBonus fills in, and tips is the gold earned during
		/// play.
		/// </summary>
		public static void initStatisticsBriviRio(bool isComplete, Dictionary<string, object> stat, int tips, TLocation loc)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary["gold"] = 0;
			dictionary["money"] = 0;
			dictionary["keys"] = 0;
			dictionary["energy"] = 0;
			object obj2;
			if (stat.TryGetValue("bonusGold", out obj2))
			{
				string text = stat["bonusGold"].ToString();
				// The tips check cannot change the result: when the parsed bonus is zero, the
				// value stored is still zero.
				if (int.Parse(text) > 0 || tips > 0)
				{
					dictionary["gold"] = int.Parse(text);
				}
			}
			if (stat.TryGetValue("bonusMoney", out obj2))
			{
				string text2 = stat["bonusMoney"].ToString();
				if (int.Parse(text2) > 0)
				{
					dictionary["money"] = int.Parse(text2);
				}
			}
			if (stat.TryGetValue("bonusEnergy", out obj2))
			{
				string text3 = stat["bonusEnergy"].ToString();
				if (int.Parse(text3) > 0)
				{
					dictionary["energy"] = int.Parse(text3);
				}
			}
			if (stat.TryGetValue("bonusKeys", out obj2))
			{
				string text4 = stat["bonusKeys"].ToString();
				if (int.Parse(text4) > 0)
				{
					dictionary["keys"] = int.Parse(text4);
				}
			}
			// Balances after the bonus has been granted.
			Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
			dictionary2.Add("gold", Game.instance.user.gold);
			dictionary2.Add("money", Game.instance.user.money);
			dictionary2.Add("keys", Game.instance.user.starKeys);
			dictionary2.Add("energy", Game.instance.user.energy);
			Dictionary<string, int> dictionary3 = new Dictionary<string, int>();
			dictionary3["gold"] = 0;
			// Only money spent during the level is reported as spent; the other currencies always
			// report 0.
			dictionary3["money"] = Game.instance.user.spentMoneyByLevel;
			dictionary3["keys"] = 0;
			dictionary3["energy"] = 0;
			// Zero-amount Purchased accruals are sent for each currency even when nothing was
			// bought.
			DevToDev.Analytics.CurrencyAccrual(0, "gold", DevToDev.AccrualType.Purchased);
			DevToDev.Analytics.CurrencyAccrual(0, "money", DevToDev.AccrualType.Purchased);
			DevToDev.Analytics.CurrencyAccrual(0, "keys", DevToDev.AccrualType.Purchased);
			DevToDev.Analytics.CurrencyAccrual(0, "energy", DevToDev.AccrualType.Purchased);
			if (isComplete)
			{
				if (!loc.isBonusLevel)
				{
					// The reported level is the user's level plus one, and the progression event
					// id is the location id plus one, so events are 1-based.
					DevToDev.Analytics.LevelUp(Game.instance.user.level + 1, dictionary2);
					DevToDev.LocationEventParams progressionEventParams = new DevToDev.LocationEventParams();
					progressionEventParams.SetSuccessfulCompletion(true);
					progressionEventParams.SetEarned(dictionary);
					progressionEventParams.SetSpent(dictionary3);
					Debug.LogFormat("[d2d] EndProgressionEvent = {0}", new object[] { loc.id + 1 });
					DevToDev.Analytics.EndProgressionEvent((loc.id + 1).ToString(), progressionEventParams);
					DevToDev.Analytics.CurrencyAccrual(dictionary["gold"], "gold", DevToDev.AccrualType.Earned);
					DevToDev.Analytics.CurrencyAccrual(dictionary["money"], "money", DevToDev.AccrualType.Earned);
					DevToDev.Analytics.CurrencyAccrual(dictionary["keys"], "keys", DevToDev.AccrualType.Earned);
					DevToDev.Analytics.CurrencyAccrual(dictionary["energy"], "energy", DevToDev.AccrualType.Earned);
				}
				else
				{
					DevToDev.CustomEventParams customEventParams = new DevToDev.CustomEventParams();
					// Bonus levels send a custom event instead of a progression event; the stars
					// come from tips through the location's gold thresholds.
					customEventParams.AddParam("Bonus_level_id", loc.id + 1);
					customEventParams.AddParam("Stars_earned", loc.location.getStarsByGold(tips));
					analytics.DevToDevController.instance.customEvent("Bonus_level", customEventParams);
				}
			}
			else if (!loc.isBonusLevel)
			{
				DevToDev.CustomEventParams customEventParams2 = new DevToDev.CustomEventParams();
				customEventParams2.AddParam("LevelType_id", loc.id + 1);
				customEventParams2.AddParam("Coins_earned_fail", tips);
				global::analytics.DevToDevController.instance.customEvent("LevelType", customEventParams2);
				DevToDev.LocationEventParams progressionEventParams2 = new DevToDev.LocationEventParams();
				progressionEventParams2.SetSuccessfulCompletion(false);
				progressionEventParams2.SetEarned(dictionary);
				progressionEventParams2.SetSpent(dictionary3);
				DevToDev.Analytics.EndProgressionEvent((loc.id + 1).ToString(), progressionEventParams2);
				Debug.LogFormat("[d2d] EndProgressionEvent = {0}", new object[] { loc.id + 1 });
				DevToDev.Analytics.CurrencyAccrual(dictionary["gold"], "gold", DevToDev.AccrualType.Earned);
				DevToDev.Analytics.CurrencyAccrual(dictionary["money"], "money", DevToDev.AccrualType.Earned);
				DevToDev.Analytics.CurrencyAccrual(dictionary["keys"], "keys", DevToDev.AccrualType.Earned);
				DevToDev.Analytics.CurrencyAccrual(dictionary["energy"], "energy", DevToDev.AccrualType.Earned);
			}
			// Cleared on every call so the next level starts counting spent money from zero.
			Game.instance.user.spentMoneyByLevel = 0;
		}
	}
}
