// Stands in for Facebook.Unity.Utilities (Facebook SDK): only TotalSeconds, which
// Server/SNewFirstOfferLogic calls to count days.
using System;

namespace Facebook.Unity
{
    public static class Utilities
    {
        /// <summary>Seconds from 1970-01-01 to the given time, taken as it is (no time zone change).</summary>
        public static long TotalSeconds(DateTime dateTime)
        {
            return (long)(dateTime - new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }
}
