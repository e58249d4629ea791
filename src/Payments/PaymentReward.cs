/*
 * Holds one reward in a form that cannot change after construction: a type (one of the constants
 * below, or an item id when isItem is true) and a count kept as the raw attribute string,
 * including values such as "max".
 */
namespace Payments
{
	public class PaymentReward
	{
		public const string REWARD_TYPE_MONEY = "money";
		public const string REWARD_TYPE_GOLD = "gold";
		public const string REWARD_TYPE_KEYS = "keys";
		public const string REWARD_TYPE_ENERGY = "energy";
		public const string REWARD_TYPE_ENERGY_NO_LIMIT = "energy_no_limit";
		public const string REWARD_TYPE_ENERGY_MAX = "energy_max";
		public const string REWARD_TYPE_ENERGY_ADD_MAX = "energy_add_max";
		public readonly string type;
		public readonly string count;
		public readonly bool isItem;

		public PaymentReward( string type, string count, bool isItem = false )
		{
			this.type = type;
			this.count = count;
			this.isItem = isItem;
		}
	}

}
