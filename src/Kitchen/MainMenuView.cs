using Engine;
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// View of the main menu: the building map in a vertical scroll, one floor per step with the
	/// floor's number, the top and bottom panels, the friends' floor avatars, the tournament,
	/// lottery and pay-bonus icons, and the map, shop, login and start screen buttons.
	/// </summary>
	public class MainMenuView : MonoBehaviour, IMainMenuView
	{
		[Inject] private ITMapViewFactory _mapViewFactory;

		[SerializeField] private TUpPanel _upPanel;
		[SerializeField] private ui.TDownPanelView _downPanel;
		[SerializeField] private TBuildingNavigationView _buildingNavigation;
		[SerializeField] private ui.TTournamentLobby _tournamentLobby;
		[SerializeField] private LotteryIcon _lotteryIcon;
		[SerializeField] private BankNPayIcon _bankNPayIcon;

		[SerializeField] private ScrollRect _mapScroll;
		[SerializeField] private Text _floorNumber;

		[SerializeField] private Button _upButton;
		[SerializeField] private Button _downButton;
		[SerializeField] private Button _activeFloorButton;
		[SerializeField] private Button _prevMapButton;
		[SerializeField] private Button _nextMapButton;
		[SerializeField] private Button _shopButton;
		[SerializeField] private Button _fbLoginButton;
		[SerializeField] private Button _startScreenButton;

		private IMainMenuPresenter _presenter;
		private TMapView _mapView;
		private bool _fromLowerFloor;

		/// <summary>
		/// Index of the shown floor in the map view's floors, 0 being the lowest.
		/// </summary>
		private int _floorIndex;

		private void Start()
		{
			_upButton.onClick.AddListener(() => _presenter.nextFloor());
			_downButton.onClick.AddListener(() => _presenter.prevFloor());
			_activeFloorButton.onClick.AddListener(() => _presenter.activeFloor());
			_prevMapButton.onClick.AddListener(() => _presenter.prevMap());
			_nextMapButton.onClick.AddListener(() => _presenter.nextMap());
			_shopButton.onClick.AddListener(() => _presenter.shopPressed());
			_fbLoginButton.onClick.AddListener(() => _presenter.fbLogin());
			_startScreenButton.onClick.AddListener(() => _presenter.ShowStartScreen());
			_mapScroll.onValueChanged.AddListener(position => _presenter.mapScrollProgress(position.y));
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IMainMenuPresenter) presenter;
		}

		/// <summary>
		/// The map view reports its active floor once connected; a map entered from the map below
		/// starts at its lowest floor instead.
		/// </summary>
		public void showMap(TMap map, bool fromLowerFloor)
		{
			_fromLowerFloor = fromLowerFloor;
			_mapView = _mapViewFactory.Create(map.id);
			_mapView.transform.SetParent(_mapScroll.content, false);
			_mapView.OnChanged += onMapViewChanged;
			_mapView.connect(map);
		}

		private void onMapViewChanged(string field, object prev, object curr)
		{
			if (field == TMapView.field_OnMapLoaded)
				scrollMap(_fromLowerFloor ? ScrollMapDirection.NextMap : ScrollMapDirection.ToActiveFloor, (int) curr);
		}

		/// <summary>
		/// Destroyed at once, so the old view's OnDestroy cannot clear TMapView.instance after the
		/// next map view has set it.
		/// </summary>
		public void deleteCurrentMap()
		{
			if (_mapView == null)
				return;
			_mapView.OnChanged -= onMapViewChanged;
			DestroyImmediate(_mapView.gameObject);
			_mapView = null;
		}

		/// <summary>
		/// Up and Down step one floor; NextMap goes to the lowest floor and PrevMap to the highest
		/// (where a map is entered from the map below or above); ToActiveFloor and CenterLevel go
		/// to the given floor index. The index is kept within the map's floors.
		/// </summary>
		public void scrollMap(ScrollMapDirection scrollDirection, int activeFloorIndex = -1)
		{
			if (_mapView == null || _mapView.floors.Length == 0)
				return;
			int count = _mapView.floors.Length;

			switch (scrollDirection)
			{
				case ScrollMapDirection.Up:
					_floorIndex++;
					break;
				case ScrollMapDirection.Down:
					_floorIndex--;
					break;
				case ScrollMapDirection.NextMap:
					_floorIndex = 0;
					break;
				case ScrollMapDirection.PrevMap:
					_floorIndex = count - 1;
					break;
				case ScrollMapDirection.ToActiveFloor:
				case ScrollMapDirection.CenterLevel:
					if (activeFloorIndex >= 0)
						_floorIndex = activeFloorIndex;
					break;
			}
			_floorIndex = Mathf.Clamp(_floorIndex, 0, count - 1);

			_mapScroll.verticalNormalizedPosition = count > 1 ? (float) _floorIndex / (count - 1) : 0f;
			_presenter.mapScrollProgress(_mapScroll.verticalNormalizedPosition);
			TFloor floor = _mapView.floors[_floorIndex].getSource(TFloor.NAME) as TFloor;
			_floorNumber.text = floor != null ? (floor.id + 1).ToString() : string.Empty;
		}

		public void hideFbLogInButton()
		{
			_fbLoginButton.gameObject.SetActive(false);
		}
	}
}
