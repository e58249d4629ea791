/*
 * Creates, adds and removes Timer objects, exposes getTime and update, and pauses or resumes every
 * timer at once.
 */
namespace Engine.Time
{
	public interface ITimersManager
	{
		Timer createTimer(int fireDelayMillis, int repeatCount = 0);

		int getTime();

		void update();

		void addTimer(Timer timer);

		void removeTimer(Timer timer);

		void pauseAllTimers();

		void resumeAllTimers();
	}
}
