/*
 * Supplies an integer timer value and integer Unix timestamps, either for now or for a given
 * DateTime.
 */
using System;

namespace Engine.Time
{
	public interface ITime
	{
		int getTimer();

		int unixTimeStamp();
		int unixTimeStamp(DateTime time);
	}
}
