using app;
using Engine;
using Kitchen;
using LitJson;
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace ui
{
	/// <summary>
	/// Bottom panel of the map: the tasks button with the count of completed tasks and the viral
	/// quest button, shown while the quest is open to the player.
	/// </summary>
	public class TDownPanelView : MonoBehaviour
	{
		[Inject]
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly TMapNavigator _mapNavigator;

		[SerializeField]
		private Button _taskButton;

		[SerializeField]
		private GameObject _taskBadge;

		[SerializeField]
		private Text _taskCount;

		[SerializeField]
		private Button _viralButton;

		public static TDownPanelView instance;

		public GameObject taskButton
		{
			get { return _taskButton.gameObject; }
		}

		/// <summary>
		/// True while some task is completed and its reward waits.
		/// </summary>
		public bool isTaskAvailable { get; private set; }

		private void Awake()
		{
			instance = this;
			_taskButton.onClick.AddListener(tasksPressed);
			_viralButton.onClick.AddListener(() => _uiManager.showWindow(typeof(TViralQuest)));
		}

		/// <summary>
		/// The viral quest opens with the win of location 16 and its button stays until the quest
		/// is finished (status 2).
		/// </summary>
		private void Start()
		{
			updateTaskButton(Game.instance.user.completeTask.Count);
			JsonData quest = Game.instance.user.viralQuestInfo;
			setViralButtonStatus(Game.instance.user.maxOpenLevelId > 16 && quest != null
			                     && JsonDataAdapter.hasOwnProperty(quest, "s") && (int) quest["s"] < 2);
		}

		private void OnDestroy()
		{
			instance = null;
		}

		public void updateTaskButton(int completedTaskCount)
		{
			isTaskAvailable = completedTaskCount > 0;
			_taskBadge.SetActive(isTaskAvailable);
			_taskCount.text = completedTaskCount.ToString();
		}

		public void setViralButtonStatus(bool value)
		{
			_viralButton.gameObject.SetActive(value);
		}

		private void tasksPressed()
		{
			WinTasksModel model = (WinTasksModel) _uiManager.showWindow(typeof(WinTasksPopupWindow)).model;
			model.setTasksData(_mapNavigator.currentMapId);
		}
	}
}
