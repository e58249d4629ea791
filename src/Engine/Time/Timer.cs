namespace Engine.Time
{
	/// <summary>
	/// Fires onTimer every delay milliseconds of the timers manager's time while started, counting
	/// the ticks in currentCount; with a repeatCount above 0 it stops after that many ticks and
	/// fires onTimerComplete (0 repeats without end). stop keeps the count, reset clears it.
	/// </summary>
	public class Timer
	{
		public delegate void OnTimerEvent(TimerEvent timerEvent);

		public OnTimerEvent onTimer;
		public OnTimerEvent onTimerComplete;

		private readonly ITimersManager _manager;
		private readonly int _repeatCount;
		private int _delay;
		private int _nextTickTime;
		private int _pausedTimeLeft;

		public Timer(ITimersManager manager, int delay, int repeatCount)
		{
			_manager = manager;
			_delay = delay;
			_repeatCount = repeatCount;
		}

		public int currentCount { get; private set; }
		public bool isStarted { get; private set; }
		public bool isPaused { get; private set; }

		/// <summary>
		/// Takes effect from the next start.
		/// </summary>
		public void setDelay(int delay)
		{
			_delay = delay;
		}

		public void start()
		{
			if (isStarted)
				return;
			isStarted = true;
			isPaused = false;
			_nextTickTime = _manager.getTime() + _delay;
			_manager.addTimer(this);
		}

		public void stop()
		{
			isStarted = false;
			isPaused = false;
			_manager.removeTimer(this);
		}

		public void reset()
		{
			stop();
			currentCount = 0;
		}

		public void pause()
		{
			if (!isStarted || isPaused)
				return;
			isPaused = true;
			_pausedTimeLeft = _nextTickTime - _manager.getTime();
		}

		public void resume()
		{
			if (!isPaused)
				return;
			isPaused = false;
			_nextTickTime = _manager.getTime() + _pausedTimeLeft;
		}

		/// <summary>
		/// Called by the timers manager with its time: fires every tick due by then.
		/// </summary>
		internal void update(int time)
		{
			while (isStarted && !isPaused && time >= _nextTickTime)
			{
				// A delay of 0 ticks once per update.
				_nextTickTime = _delay > 0 ? _nextTickTime + _delay : time + 1;
				currentCount++;
				if (onTimer != null)
					onTimer(TimerEvent.TIMER);

				if (_repeatCount > 0 && currentCount >= _repeatCount && isStarted)
				{
					stop();
					if (onTimerComplete != null)
						onTimerComplete(TimerEvent.TIMER_COMPLETE);
				}
			}
		}
	}
}
