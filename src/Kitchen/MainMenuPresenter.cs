using app;
using Engine;
using mapLib;
using Social;

namespace Kitchen
{
	/// <summary>
	/// Presenter of the main menu: it shows the map navigator's current map, follows its map
	/// changes and floor requests, and turns the floor and map buttons into navigator calls or
	/// view scrolls. Stepping a floor past the top or bottom of the map moves to the next or
	/// previous map.
	/// </summary>
	public class MainMenuPresenter : IMainMenuPresenter
	{
		private readonly TMapNavigator _mapNavigator;
		private readonly ISocialManager _socialManager;
		private readonly IUIManager _uiManager;
		private readonly ui.ITFriends _friends;
		private IMainMenuModel _model;
		private IMainMenuView _view;

		/// <summary>
		/// Scroll position of the map the view reports: 0 at the bottom floor, 1 at the top.
		/// </summary>
		private float _scrollProgress;

		public ScrollMapDirection scrollDirection { set; get; }

		/// <summary>
		/// The friends (one for the game) load who of the user's friends play once the user is
		/// logged in; their progress places them on the map's floors.
		/// </summary>
		public MainMenuPresenter(TMapNavigator mapNavigator, ISocialManager socialManager, IUIManager uiManager, ui.ITFriends friends)
		{
			_mapNavigator = mapNavigator;
			_socialManager = socialManager;
			_uiManager = uiManager;
			_friends = friends;
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IMainMenuModel) model;
			_view = (IMainMenuView) view;
			_mapNavigator.OnChanged += onNavigatorChanged;
			_friends.OnChanged += onFriendsChanged;

			if (_socialManager.isLoggedIn)
				_view.hideFbLogInButton();
			_view.showMap(_mapNavigator.currentMap, false);
		}

		public void destroy()
		{
			_mapNavigator.OnChanged -= onNavigatorChanged;
			_friends.OnChanged -= onFriendsChanged;
		}

		private void onFriendsChanged(string field, object prev, object curr)
		{
			if (field == "friendsUpdated")
				Game.instance.initFriendsProgress();
		}

		private void onNavigatorChanged(string field, object prev, object curr)
		{
			switch (field)
			{
				case TMapNavigator.field_currentMapId:
					showCurrentMap();
					break;
				case TMapNavigator.field_scrollMapToFloor:
					_view.scrollMap(ScrollMapDirection.CenterLevel, (int) curr);
					break;
			}
		}

		/// <summary>
		/// A map reached by the next-map step opens at its bottom floor, one reached by the
		/// previous-map step at its top floor; a map reached by a floor choice opens at that floor
		/// (the navigator's goToFloor).
		/// </summary>
		private void showCurrentMap()
		{
			_view.deleteCurrentMap();
			_view.showMap(_mapNavigator.currentMap, scrollDirection == ScrollMapDirection.NextMap);

			if (scrollDirection == ScrollMapDirection.PrevMap)
				_view.scrollMap(ScrollMapDirection.PrevMap);
			else if (scrollDirection != ScrollMapDirection.NextMap && _mapNavigator.goToFloor >= 0)
				_view.scrollMap(ScrollMapDirection.CenterLevel, _mapNavigator.goToFloor);

			scrollDirection = ScrollMapDirection.None;
		}

		public void prevFloor()
		{
			if (_scrollProgress <= 0f)
			{
				prevMap();
				return;
			}
			scrollDirection = ScrollMapDirection.Down;
			_view.scrollMap(ScrollMapDirection.Down);
		}

		public void nextFloor()
		{
			if (_scrollProgress >= 1f)
			{
				nextMap();
				return;
			}
			scrollDirection = ScrollMapDirection.Up;
			_view.scrollMap(ScrollMapDirection.Up);
		}

		public void activeFloor()
		{
			scrollDirection = ScrollMapDirection.ToActiveFloor;
			_mapNavigator.activeFloor();
		}

		/// <summary>
		/// The navigator ignores a step past the first or the last open map.
		/// </summary>
		public void prevMap()
		{
			scrollDirection = ScrollMapDirection.PrevMap;
			_mapNavigator.prevMap();
			scrollDirection = ScrollMapDirection.None;
		}

		public void nextMap()
		{
			scrollDirection = ScrollMapDirection.NextMap;
			_mapNavigator.nextMap();
			scrollDirection = ScrollMapDirection.None;
		}

		public void mapScrollProgress(float progress)
		{
			_scrollProgress = progress;
		}

		/// <summary>
		/// Opens the save-progress offer with the first login's reward: its connect logs in and
		/// hides this login button.
		/// </summary>
		public void fbLogin()
		{
			_uiManager.showWindow(typeof(TSaveProgress)).setData(Game.instance.gameXML["device"]["firstLogin"]);
		}

		public void fbLogOut()
		{
			_socialManager.logout();
		}

		public void shopPressed()
		{
			_model.openShop();
		}

		public int getLastOpenedFloor()
		{
			return (int) _mapNavigator.getLastOpenedFloorId().x;
		}

		public int getActiveFloorId()
		{
			return _mapNavigator.getShowedFloorID();
		}

		public void ShowStartScreen()
		{
			_model.ShowStartScreen();
		}
	}
}
