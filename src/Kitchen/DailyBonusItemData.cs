/*
 * Plain record of one daily bonus day: its id, item id, count and icon.
 */
using UnityEngine;

namespace Kitchen
{
	public class DailyBonusItemData
	{
		public int dayId;
		public string dayItemId;
		public int dayItemCount;
		public Sprite dayItemSprite;
	}
}
