/*
 * Lottery state parsed from server JSON. setData fills the fields and starts the countdown, and
 * updateActiveState switches the lottery on for the current level and shows the icon. The
 * currentFish setter ends the run once the fish target is met.
 */
using Engine.Time;
using LitJson;

namespace Kitchen {
	public class LotteryModel {
		public bool haveTicket;
		public int seconds;
		public int needFish;
		public bool activated;
		public utils.TimerUpdateHelper timerHelper;

		public int startLevel;
		public int endLevel;
		public int id;
		public bool needExchange;

		public bool active;

		private int _currentFish = -1;

		private ITimersManager _timersManager;

		public LotteryModel(ITimersManager timersManager)
		{
			_timersManager = timersManager;
			timerHelper = new utils.TimerUpdateHelper(_timersManager);
		}

		public void setData(JsonData data) {
			id = int.Parse(data["i"].ToString());
			// A status "s" of 0 means activated and 2 means a ticket is held; any other value
			// leaves both false.
			activated = int.Parse(data["s"].ToString()) == 0;
			haveTicket = int.Parse(data["s"].ToString()) == 2;
			seconds = int.Parse(data["at"].ToString());
			startLevel = int.Parse(data["ls"].ToString());
			endLevel = int.Parse(data["le"].ToString());
			needFish = int.Parse(data["ne"].ToString());
			// Assigned after needFish so the setter compares against the new target: ne 10 and c
			// 10 clear activated and active and set needExchange.
			currentFish = int.Parse(data["c"].ToString());

			if (seconds > 0) {
				timerHelper.startTimer(seconds, null);
			}
		}

		public void updateActiveState(int level)
		{
			// With startLevel 5, level 4 gives false and level 5 gives true, provided activated is
			// set.
			active = activated && !(level < startLevel);
			if (active && LotteryIcon.instance != null)
			{
				LotteryIcon.instance.initialize();
			}
		}

		public bool completed(){
			return _currentFish >=  needFish;
		}

		public int currentFish {
			get => _currentFish;
			set
			{
				_currentFish = value;
				// Reaching or passing needFish ends the run and sets needExchange.
				if (_currentFish >= needFish)
				{
					activated = false;
					active = false;
					needExchange = true;
				}
			}
		}

		public void resetData()
		{
			id = 0;
			activated = false;
			haveTicket = false;
			seconds = 0;
			startLevel = 0;
			endLevel = 0;
			needFish = 0;
			// needFish is zeroed first, so -1 stays below it and the setter does not raise
			// needExchange; active and needExchange keep their previous values.
			currentFish = -1;
		}

	}
}
