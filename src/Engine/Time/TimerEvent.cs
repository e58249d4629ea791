namespace Engine.Time
{
	/// <summary>
	/// Events a Timer dispatches.
	/// </summary>
	public enum TimerEvent
	{
		/// <summary>
		/// Dispatched when Timer pass the specified delay.
		/// </summary>
		TIMER,

		/// <summary>
		/// DIspatched when the Timer complete.
		/// </summary>
		TIMER_COMPLETE,
	}
}
