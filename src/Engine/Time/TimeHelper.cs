using System;

namespace Engine.Time
{
	/// <summary>
	/// Wall-clock Unix time in seconds (UTC); as an int it overflows after the year 2038.
	/// </summary>
	public static class TimeHelper
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static int unixTimeStamp()
		{
			return unixTimeStamp(DateTime.UtcNow);
		}

		public static int unixTimeStamp(DateTime time)
		{
			return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
		}
	}
}
