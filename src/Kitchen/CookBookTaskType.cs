/*
 * Kinds of cook book task: dishes, level, blockpost and keys.
 */
namespace Kitchen
{
	public enum CookBookTaskType
	{
		dishes,
		level,
		blockpost,
		keys
	}
}
