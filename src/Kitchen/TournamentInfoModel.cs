using System;
using app;
using Engine;

namespace Kitchen
{
	/// <summary>
	/// Model for the tournament info window: the time left of the running tournament and the
	/// player's points in it.
	/// </summary>
	public class TournamentInfoModel : ITournamentInfoModel
	{
		private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public TournamentInfoModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		/// <summary>
		/// Seconds until the tournament's end_time; 0 once it is over.
		/// </summary>
		public double timeLeft
		{
			get { return Math.Max(0, Game.instance.tourXML.getTourAttribute("end_time") - Game.instance.serverTime); }
		}

		public int points
		{
			get { return Game.instance.user.tournamentGameCounter; }
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void close()
		{
			_uiManager.closeWindow(this);
		}
	}
}
