using System;

namespace Engine.Time
{
	/// <summary>
	/// Unix time in seconds (UTC) on the game's clock: the date the game started at, advanced by the
	/// game's time since start (Unity's realtimeSinceStartup, which the player loop advances), so
	/// waiting in the game moves the dates the server and the timers read. As an int it overflows
	/// after the year 2038.
	/// </summary>
	public static class TimeHelper
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static DateTime _start = DateTime.UtcNow;
		private static float _lastSinceStart;

		public static int unixTimeStamp()
		{
			float sinceStart = UnityEngine.Time.realtimeSinceStartup;
			// A game started anew (its time since start went back) starts at today's date.
			if (sinceStart < _lastSinceStart)
				_start = DateTime.UtcNow.AddSeconds(-sinceStart);
			_lastSinceStart = sinceStart;
			return unixTimeStamp(_start.AddSeconds(sinceStart));
		}

		public static int unixTimeStamp(DateTime time)
		{
			return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
		}
	}
}
