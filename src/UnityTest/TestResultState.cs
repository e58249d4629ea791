/*
 * Lists test outcomes as byte values, from Inconclusive at 0 through Cancelled at 7.
 */
using System;

namespace UnityTest
{
    [Serializable]
    public enum TestResultState : byte
    {
        Inconclusive = 0,
        NotRunnable,
        Skipped,
        Ignored,
        Success,
        Failure,
        Error,
        Cancelled
    }
}
