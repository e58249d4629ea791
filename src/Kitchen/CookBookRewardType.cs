/*
 * Kinds of cook book reward: skin, unlimit, money and keys.
 */
namespace Kitchen
{
	public enum CookBookRewardType
	{
		skin,
		unlimit,
		money,
		keys
	}
}
