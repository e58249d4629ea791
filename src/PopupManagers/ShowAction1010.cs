/*
 * Popup step run on kitchen start. If the user has an active after-lose offer whose level range
 * covers the current level and one-time offer 1010 is active, the offer window opens first. The
 * hints popup follows when that window closes; otherwise the hints popup shows directly. close is
 * invoked once the chain finishes.
 */
using System;
using System.Xml;
using Engine;
using Kitchen;
using Models;
using UnityEngine;
using utils;

namespace PopupManagers
{
	public class ShowAction1010 : PopupLogicCore
	{
		public ShowAction1010(PopupActors actors, StartKitchenData data, Action close) : base(actors)
		{
			Show(data, close);
		}
		
		
		private void Show(StartKitchenData startKitchenData, Action close)
		{
			var user = _logicActors.user;
			// The range is inclusive: with ls 5 and le 8, levels 5 through 8 qualify.
			if (user.offerAfterLoseActive != null && user.currentLevelId <= Int32.Parse(user.offerAfterLoseActive["le"].ToString())
			                                      && user.currentLevelId >= Int32.Parse(user.offerAfterLoseActive["ls"].ToString())
			                                      && user.isOneTimeOfferActive("1010"))
			{
				_logicActors.uiManager.showWindow(typeof(TOfferAfterLose), -1, (sender, result) =>
				{
					ShowHintsAfterLoosePopup(startKitchenData.location.location.xml, startKitchenData.replay, close);
				});
			}
			else
			{
				ShowHintsAfterLoosePopup(startKitchenData.location.location.xml, startKitchenData.replay, close);
			}
		}

		private void ShowHintsAfterLoosePopup(XmlNode locationXMLNode, bool isReplay, Action close)
		{
			// Hints are shown only on a replay; otherwise close runs at once.
			if (!isReplay)
			{
				close();
				return;
			}
			
			string type = null;
			
			var possibleToLose = XmlDataAdapter.attrAsInt(locationXMLNode.SelectSingleNode("mans"), "lost");
			var essentialDishId = XmlDataAdapter.attrAsInt(locationXMLNode.SelectSingleNode("recipes"), "essentialId");
			var time = XmlDataAdapter.attrAsInt(locationXMLNode, "time");
			// The hint category is the first match in this order: allowed lost customers,
			// essential dish, time limit, and otherwise serving clients.
			if (possibleToLose > 0)
			{
				type = HintsTypes.POSSIBLE_TO_LOSE_TYPE;
			}
			else if (essentialDishId > 0)
			{
				type = HintsTypes.ESSENTIAL_DISH_TYPE;
			}
			else if (time > 0)
			{
				type = HintsTypes.TIME_TYPE;
			}
			else
			{
				type = HintsTypes.SERVE_CLIENTS_TYPE;
			}
			
			var hints = _logicActors.gameXML["hint"].SelectNodes(type);
			
			// With int bounds Random.Range excludes the maximum, so any index from 0 to Count-1
			// can be picked.
			var hintIdIndex = UnityEngine.Random.Range(0, hints.Count);
			var an = XmlDataAdapter.attrAsString(hints[hintIdIndex], "id");
			// The key combines category and hint id, in the form HINT_{type}_{id}.
			var text = _logicActors.localization[$"HINT_{type}_{an}"];
			
			var hintsAfterLoose = _logicActors.uiManager.showWindow(typeof(THintsAfterLooseWindow), -1, (sender, result) =>
			{
				close?.Invoke();
			}).setData(new object[]{an, text});
		}
	}
}
