/*
 * Shows a single level goal with its icon and localized text, chosen in Start from the current
 * kitchen state. setData must be called before Start, since the required flag decides the first
 * case. The cases are checked in order: gold for a required goal, then time, then guests that may
 * be lost, then dishes. An item that matches none of them hides itself.
 */
using System;
using UnityEngine;

using Zenject;
using UnityEngine.UI;
using app;
using kitchenLib;
using kitchenLib.uiLib;
using utils;
using Engine.Localization;

namespace Kitchen
{
	public class LevelGoalItemView : MonoBehaviour
	{
		public Image goldImage;
		public Image guestsImage;
		public Image timeImage;
		public Image containerImage;
		public Text descriptionText;
		private bool _isRequired;

		[Inject]
		private ILocalization _localization;

		[Inject]
		private ILibrary _library;

		public void setData(bool isRequired)
		{
			_isRequired = isRequired;
		}

		private void Start()
		{
			// A missing location XML or location counts as zero time or zero gold.
			var timer = TKitchen.instance.locXML != null ? TKitchen.instance.locXML.attrAsInt("time") : 0;
			var gold = TKitchen.instance.loc != null ? TKitchen.instance.loc.location.goldForStar1 : 0;
			var dish = TKitchen.instance.essentialDishNeed;
			var possibleToLose = TKitchen.instance.possibleToLose;

			if (_isRequired)
			{
				this.goldImage.gameObject.SetActive(true);
				this.guestsImage.gameObject.SetActive(false);
				this.timeImage.gameObject.SetActive(false);
				this.containerImage.gameObject.SetActive(false);

				descriptionText.text = _localization["LVL_GOALS_GOLD"] + gold;
			}
			else if (timer > 0 && dish < 1)
			{
				// This case is reached only when no dish is required. Time shows as minutes and
				// zero-padded seconds: 125 seconds gives 2:05 and 600 gives 10:00.
				var time = timer / 60 + ":";
				time += (timer%60 >=10 ? (timer % 60).ToString() : "0" + (timer % 60));

				this.goldImage.gameObject.SetActive(false);
				this.guestsImage.gameObject.SetActive(false);
				this.timeImage.gameObject.SetActive(true);
				this.containerImage.gameObject.SetActive(false);

				descriptionText.text = _localization["LVL_GOALS_TIME"] + time;
			}
			else if (possibleToLose > 0)
			{
				// A possibleToLose of 1 uses the singular suffix, and any larger value uses the
				// plural one.
				String translateSufix = possibleToLose == 1 ? _localization["LVL_GOALS_GUEST_1"] : _localization["LVL_GOALS_GUEST_N"];

				this.goldImage.gameObject.SetActive(false);
				this.guestsImage.gameObject.SetActive(true);
				this.timeImage.gameObject.SetActive(false);
				this.containerImage.gameObject.SetActive(false);

				descriptionText.text = _localization["LVL_GOALS_GUEST"] + possibleToLose + translateSufix;
			}
			else if (dish > 0)
			{
				// Suffix by count: 1 takes DISH_1, 2 to 4 takes DISH_2 and 5 or more takes
				// DISH_N.
				String translateSufix = dish > 1 ? _localization["LVL_GOALS_DISH_2"] : _localization["LVL_GOALS_DISH_1"];
				translateSufix = dish > 4 ? _localization["LVL_GOALS_DISH_N"] : translateSufix;

				this.goldImage.gameObject.SetActive(false);
				this.guestsImage.gameObject.SetActive(false);
				this.timeImage.gameObject.SetActive(false);
				this.containerImage.gameObject.SetActive(true);

				descriptionText.text = _localization["LVL_GOALS_DISH"] + dish + translateSufix;

				// The dish icon comes from the game XML entry for the essential dish, through its
				// pic key in the library.
				var xmlDish = Game.instance.gameXML.getItem(kitchenLib.TKitchen.instance.essentialDishId);
				string dishIcon = xmlDish.attrAsString("pic");
				this.containerImage.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(dishIcon));
			}
			else // общий вариант
			{
				gameObject.SetActive(false);
			}
		}
	}
}
