using System;

namespace Engine.Time
{
	/// <summary>
	/// The timer counts the game's time since start (Unity's realtimeSinceStartup, which the player
	/// loop advances); Unix timestamps are wall-clock dates.
	/// </summary>
	public class Time : ITime
	{
		public int getTimer()
		{
			return (int)(UnityEngine.Time.realtimeSinceStartup * 1000);
		}

		public int unixTimeStamp()
		{
			return TimeHelper.unixTimeStamp();
		}

		public int unixTimeStamp(DateTime time)
		{
			return TimeHelper.unixTimeStamp(time);
		}
	}
}
