/*
 * Plain data for one reward: a RewardType kind, an amount and an MItem.
 */
using app;
using Models;

namespace Kitchen
{
	public class RewardData
	{
		public RewardData.RewardType type;

		public int amount;

		public MItem rewardItem;

		public enum RewardType
		{
			Energy,
			Keys,
			Money,
			Gold,
			Item
		}
	}
}
