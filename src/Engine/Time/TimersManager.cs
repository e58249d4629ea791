/*
 * Keeps the started timers and, on each update, reads the time source once and passes that same
 * time to every registered timer. Timers add themselves on start and remove themselves on stop
 * through addTimer and removeTimer.
 */
using System.Collections.Generic;

namespace Engine.Time
{
	/// <summary>
	/// Runs the started timers on the game's time (ITime.getTimer, in milliseconds); update is
	/// called every frame.
	/// </summary>
	public class TimersManager : ITimersManager
	{
		private readonly ITime _time;
		private readonly List<Timer> _timers = new List<Timer>();

		public TimersManager(ITime time)
		{
			_time = time;
		}

		public Timer createTimer(int fireDelayMillis, int repeatCount = 0)
		{
			return new Timer(this, fireDelayMillis, repeatCount);
		}

		public int getTime()
		{
			return _time.getTimer();
		}

		public void update()
		{
			int time = getTime();
			// Iterates over a copy because a timer's update can call stop, which removes it from
			// this list mid-loop.
			foreach (Timer timer in _timers.ToArray())
				timer.update(time);
		}

		public void addTimer(Timer timer)
		{
			// A timer is only listed once, so it gets one update per frame.
			if (!_timers.Contains(timer))
				_timers.Add(timer);
		}

		public void removeTimer(Timer timer)
		{
			_timers.Remove(timer);
		}

		public void pauseAllTimers()
		{
			foreach (Timer timer in _timers)
				timer.pause();
		}

		public void resumeAllTimers()
		{
			foreach (Timer timer in _timers)
				timer.resume();
		}
	}
}
