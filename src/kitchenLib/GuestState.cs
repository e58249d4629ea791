/*
 * Guest moods ordered from angry at 0 to happy at 5, with None at -1.
 */
namespace kitchenLib
{
	public enum GuestState
	{
		None = -1,
		angry = 0,
		impatience = 1,
		tension = 2,
		meditative = 3,
		satisfied = 4,
		happy = 5
	}
}
