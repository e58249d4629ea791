/*
 * Window class for the level-complete screen, plus two static helpers for level results.
 * calculateBonus grants the location's bonus items, money, gold and star keys to the current user.
 * It collects the amounts and the new balances in a stats dictionary. It then hands that
 * dictionary to initStatisticsBriviRio, which reports earned and spent currency and progression
 * events to DevToDev analytics and clears the user's spent-money counter for the level.
 */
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
		/// XML bonuses are granted only on a first game or on a bonus level, and only with at least
		/// one star; otherwise only the star keys are added. Every stat key starts at 0 so each
		/// entry exists for the analytics call.
		/// </summary>
		public static void calculateBonus(TLocation loc, int stars, bool firstGame, int keysForStars, int gold)
		{
			Dictionary<string, object> bonusStat = new Dictionary<string, object>();
			bonusStat.Add("levelId", loc.id);
			bonusStat.Add("stars", stars);
			bonusStat.Add("bonusMoney", 0);
			bonusStat.Add("bonusGold", 0);
			bonusStat.Add("bonusKeys", 0);
			bonusStat.Add("bonusEnergy", 0);
			bonusStat.Add("bonusItems", new List<string>());
			if ((firstGame || loc.isBonusLevel) && stars >= 1)
			{
				// Bonus levels have one node per star count, so 2 stars reads bonus2; ordinary
				// levels read a single bonus node.
				XmlElement bonusNode = ((!loc.isBonusLevel) ? loc.location.xml["bonus"] : loc.location.xml["bonus" + stars]);
				List<MItem> bonusItems = new List<MItem>();
				foreach (XmlElement itemNode in bonusNode.ChildNodes)
				{
					// An item id is skipped when the user already owns a technic item with a
					// positive count under that id.
					MItem item = Game.instance.user.items.getItem(itemNode.attrAsInt("id", false));
					if (item != null && item.isTechnic && item.count > 0)
					{
						continue;
					}
					MItem bonusItem = new MItem(itemNode.attrAsInt("id", false), Game.instance.gameXML, null)
					{
						count = itemNode.attrAsInt("count", false)
					};
					// A missing or non-positive count attribute still grants one item.
					if (bonusItem.count <= 0)
					{
						bonusItem.count = 1;
					}
					bonusItems.Add(bonusItem);
					(bonusStat["bonusItems"] as List<string>).Add(bonusItem.code.ToString());
				}
				Game.instance.user.items.add(bonusItems);
				if (bonusNode.attrAsInt("energy", false) > 0)
				{
					int bonusEnergy = bonusNode.attrAsInt("energy", false);
					bonusStat["bonusEnergy"] = bonusEnergy;
				}
				if (bonusNode.attrAsInt("money", false) > 0)
				{
					int bonusMoney = bonusNode.attrAsInt("money", false);
					Game.instance.user.money += bonusMoney;
					bonusStat["bonusMoney"] = bonusMoney;
				}
				if (bonusNode.attrAsInt("gold", false) > 0)
				{
					int bonusGold = bonusNode.attrAsInt("gold", false);
					Game.instance.user.gold += bonusGold;
					bonusStat["bonusGold"] = bonusGold;
				}
				// Star keys are added on top of any keys in the node: keysForStars 1 and keys 2
				// give 3.
				if (bonusNode.attrAsInt("keys", false) > 0 || keysForStars > 0)
				{
					int bonusKeys = keysForStars + bonusNode.attrAsInt("keys", false);
					Game.instance.user.starKeys += bonusKeys;
					bonusStat["bonusKeys"] = bonusKeys;
				}
			}
			else if (keysForStars > 0)
			{
				Game.instance.user.starKeys += keysForStars;
				bonusStat["bonusKeys"] = keysForStars;
			}
			// Balances are read after the grants above, so they include the bonus.
			bonusStat["balanceMoney"] = Game.instance.user.money;
			bonusStat["balanceGold"] = Game.instance.user.gold;
			bonusStat["balanceKeys"] = Game.instance.user.starKeys;
			bonusStat["balanceEnergy"] = Game.instance.user.energy;
			// The item list is flattened to a comma-separated string so bonusStat holds only
			// scalar values for analytics.
			bonusStat["bonusItems"] = string.Join(",", (bonusStat["bonusItems"] as List<string>).ToArray());
			bonusStat["isBonus"] = ((!loc.isBonusLevel) ? 0 : 1);
			// A run counts as complete when it earned at least one star.
			FinishLevelWindow.initStatisticsBriviRio(stars > 0, bonusStat, gold, loc);
		}

		/// <summary>
		/// Every call first reports zero Purchased accruals for all four currencies. A completed
		/// ordinary level adds a level-up, a successful progression event and Earned accruals. A
		/// completed bonus level adds one Bonus_level custom event. A failed ordinary level adds a
		/// LevelType event, a failed progression event and Earned accruals. A failed bonus level
		/// gets nothing more.
		/// </summary>
		public static void initStatisticsBriviRio(bool isComplete, Dictionary<string, object> stat, int tips, TLocation loc)
		{
			Dictionary<string, int> earned = new Dictionary<string, int>();
			earned["gold"] = 0;
			earned["money"] = 0;
			earned["keys"] = 0;
			earned["energy"] = 0;
			object bonusValue;
			if (stat.TryGetValue("bonusGold", out bonusValue))
			{
				// Values are parsed back from their string form, so each entry must hold an
				// integer, as calculateBonus stores.
				string bonusGoldText = stat["bonusGold"].ToString();
				if (int.Parse(bonusGoldText) > 0 || tips > 0)
				{
					earned["gold"] = int.Parse(bonusGoldText);
				}
			}
			if (stat.TryGetValue("bonusMoney", out bonusValue))
			{
				string bonusMoneyText = stat["bonusMoney"].ToString();
				if (int.Parse(bonusMoneyText) > 0)
				{
					earned["money"] = int.Parse(bonusMoneyText);
				}
			}
			if (stat.TryGetValue("bonusEnergy", out bonusValue))
			{
				string bonusEnergyText = stat["bonusEnergy"].ToString();
				if (int.Parse(bonusEnergyText) > 0)
				{
					earned["energy"] = int.Parse(bonusEnergyText);
				}
			}
			if (stat.TryGetValue("bonusKeys", out bonusValue))
			{
				string bonusKeysText = stat["bonusKeys"].ToString();
				if (int.Parse(bonusKeysText) > 0)
				{
					earned["keys"] = int.Parse(bonusKeysText);
				}
			}
			Dictionary<string, int> balances = new Dictionary<string, int>();
			balances.Add("gold", Game.instance.user.gold);
			balances.Add("money", Game.instance.user.money);
			balances.Add("keys", Game.instance.user.starKeys);
			balances.Add("energy", Game.instance.user.energy);
			Dictionary<string, int> spent = new Dictionary<string, int>();
			spent["gold"] = 0;
			spent["money"] = Game.instance.user.spentMoneyByLevel;
			spent["keys"] = 0;
			spent["energy"] = 0;
			DevToDev.Analytics.CurrencyAccrual(0, "gold", DevToDev.AccrualType.Purchased);
			DevToDev.Analytics.CurrencyAccrual(0, "money", DevToDev.AccrualType.Purchased);
			DevToDev.Analytics.CurrencyAccrual(0, "keys", DevToDev.AccrualType.Purchased);
			DevToDev.Analytics.CurrencyAccrual(0, "energy", DevToDev.AccrualType.Purchased);
			if (isComplete)
			{
				if (!loc.isBonusLevel)
				{
					// Level and location ids are reported 1-based: loc.id 4 is sent as 5.
					DevToDev.Analytics.LevelUp(Game.instance.user.level + 1, balances);
					DevToDev.LocationEventParams progressionEventParams = new DevToDev.LocationEventParams();
					progressionEventParams.SetSuccessfulCompletion(true);
					progressionEventParams.SetEarned(earned);
					progressionEventParams.SetSpent(spent);
					Debug.LogFormat("[d2d] EndProgressionEvent = {0}", new object[] { loc.id + 1 });
					DevToDev.Analytics.EndProgressionEvent((loc.id + 1).ToString(), progressionEventParams);
					DevToDev.Analytics.CurrencyAccrual(earned["gold"], "gold", DevToDev.AccrualType.Earned);
					DevToDev.Analytics.CurrencyAccrual(earned["money"], "money", DevToDev.AccrualType.Earned);
					DevToDev.Analytics.CurrencyAccrual(earned["keys"], "keys", DevToDev.AccrualType.Earned);
					DevToDev.Analytics.CurrencyAccrual(earned["energy"], "energy", DevToDev.AccrualType.Earned);
				}
				else
				{
					DevToDev.CustomEventParams bonusLevelEventParams = new DevToDev.CustomEventParams();
					bonusLevelEventParams.AddParam("Bonus_level_id", loc.id + 1);
					// Stars for bonus levels are recomputed from tips using the location's gold
					// thresholds.
					bonusLevelEventParams.AddParam("Stars_earned", loc.location.getStarsByGold(tips));
					analytics.DevToDevController.instance.customEvent("Bonus_level", bonusLevelEventParams);
				}
			}
			else if (!loc.isBonusLevel)
			{
				DevToDev.CustomEventParams failEventParams = new DevToDev.CustomEventParams();
				failEventParams.AddParam("LevelType_id", loc.id + 1);
				failEventParams.AddParam("Coins_earned_fail", tips);
				global::analytics.DevToDevController.instance.customEvent("LevelType", failEventParams);
				DevToDev.LocationEventParams failProgressionEventParams = new DevToDev.LocationEventParams();
				failProgressionEventParams.SetSuccessfulCompletion(false);
				failProgressionEventParams.SetEarned(earned);
				failProgressionEventParams.SetSpent(spent);
				DevToDev.Analytics.EndProgressionEvent((loc.id + 1).ToString(), failProgressionEventParams);
				Debug.LogFormat("[d2d] EndProgressionEvent = {0}", new object[] { loc.id + 1 });
				DevToDev.Analytics.CurrencyAccrual(earned["gold"], "gold", DevToDev.AccrualType.Earned);
				DevToDev.Analytics.CurrencyAccrual(earned["money"], "money", DevToDev.AccrualType.Earned);
				DevToDev.Analytics.CurrencyAccrual(earned["keys"], "keys", DevToDev.AccrualType.Earned);
				DevToDev.Analytics.CurrencyAccrual(earned["energy"], "energy", DevToDev.AccrualType.Earned);
			}
			// Resetting here makes the next level's spent money count from zero.
			Game.instance.user.spentMoneyByLevel = 0;
		}
	}
}
