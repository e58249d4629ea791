#pragma warning disable 1591

namespace DigitalRuby.Tween
{
    /// <summary>
    /// Various tween states
    /// </summary>
    public enum TweenState
    {
        /// <summary>
        /// The first member is the default value, so a new state field reads as running until it is
        /// set.
        /// </summary>
        Running,
        Paused,
        Stopped
    }

    /// <summary>
    /// What to do when a tween is stopped
    /// </summary>
    public enum TweenStopBehavior
    {
        /// <summary>
        /// Leave the tween where it is, stop it
        /// </summary>
        DoNotModify,
        /// <summary>
        /// Complete the tween, ending at the end value
        /// </summary>
        Complete
    }
}
