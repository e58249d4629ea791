/*
 * Door kinds with implicit values 0 to 4 in declaration order.
 */
namespace mapLib
{
	public enum DoorType
	{
		conventional,
		time,
		lostClients,
		essential,
		bonus
	}
}
