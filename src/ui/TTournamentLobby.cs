using app;
using Engine;
using Kitchen;
using Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ui
{
	/// <summary>
	/// Tournament icon of the map. active tells whether a tournament of the tournament data is
	/// running for a logged-in player, which is when levels earn tournament points; the player
	/// enters it on the game server by asking its players' list. The icon opens the tournament info
	/// window.
	/// </summary>
	public class TTournamentLobby : MonoBehaviour
	{
		[Inject]
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly ISocialManager _socialManager;

		[Inject]
		private readonly Net.IServerFacade _serverFacade;

		[SerializeField]
		private Button _button;

		public static TTournamentLobby instance;

		public static bool active;

		/// <summary>
		/// Reward value of each place, first place first.
		/// </summary>
		public static int[] rewards = new int[0];

		private void Awake()
		{
			instance = this;
			_button.onClick.AddListener(() => _uiManager.showWindow(typeof(TTournamentInfo)));
		}

		private void Start()
		{
			init();
		}

		private void OnDestroy()
		{
			instance = null;
		}

		/// <summary>
		/// Both bounds of the tournament time count as running.
		/// </summary>
		public void init()
		{
			var tour = Game.instance.tourXML;
			int now = Game.instance.serverTime;
			active = _socialManager.isLoggedIn
			         && now >= tour.getTourAttribute("start_time") && now <= tour.getTourAttribute("end_time");
			rewards = tour.getRewards();
			gameObject.SetActive(active);
			if (active)
				_serverFacade.sendTourneyGetList(null, null);
		}
	}
}
