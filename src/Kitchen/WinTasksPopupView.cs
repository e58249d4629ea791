/*
 * Lists the user's unrewarded tasks for one map and carries out the reward claim for a pressed
 * task. Start registers a prefab binding for item views, reads the map id from the presenter's
 * model, builds one item per matching task and shows a random chief speech line. A press asks the
 * server for the reward and, unless the tutorial is visible, posts to the social wall. Completion
 * then removes the task from the completed list, animates a key to the badge, destroys the item,
 * adds stars and may ask the model to reopen the window for another map. _chosenTask and
 * _isPostingNow carry one claim through these callbacks.
 */
using System;
using System.Collections.Generic;
using analytics;
using app;
using DevToDev;
using Engine;
using Engine.Localization;
using kitchenLib.uiLib;
using mapLib;
using Models;
using Net;
using Social;
using tutorialLib;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
	public class WinTasksPopupView : MonoBehaviour, IWindowView
	{
		[Inject] private ILog _log;
		[Inject] private DiContainer _container;
		[Inject] private readonly ILibrary _library;
		[Inject] private readonly IServerFacade _serverFacade;
		[Inject] private readonly ISocialManager _socManager;
		[Inject] private readonly ILocalization _localization;
		[Inject] private readonly TMapNavigator _mapNavigator;
		[Inject] private readonly FlashVars _flashVars;
		[Inject] private readonly mwUtils _mwutils;
        [Inject] private readonly Tutorial _tutorial;
		private IRandom _random;

		private IWinTasksPresenter _presenter;

		public GameObject tasksContent;
		public GameObject taskItemPrefab;
        public Text description;
        public Text bubble;
        public GameObject chiefPerson;

		/// <summary>
		/// Blocks a second claim while one is in flight; it is cleared in taskRawardPicupComplete
		/// only when the item view is found.
		/// </summary>
		private bool _isPostingNow = false;
		private int _mapId;

		private Dictionary<Task, WinTaskItemView> _tasksDict;
		private const string KEY_PIC_JSON = "SmallKey";

		private Task _chosenTask;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IWinTasksPresenter)presenter;
		}

		/// <summary>
		/// Gives the first item whose task is complete, in dictionary order, or null; it throws if
		/// read before Start has built _tasksDict.
		/// </summary>
		public WinTaskItemView completeTask {
			get {
				WinTaskItemView res = null;
				foreach(KeyValuePair<Task, WinTaskItemView> item in _tasksDict) {
					if (item.Key.complete) {
						res = item.Value;
						break;
					}
				}
				return res;
			}

		}

		private void Start()
		{
			_random = _container.Resolve<IRandom>();
			// The binding is added only if it is absent, and OnDestroy unbinds it, so each window
			// instance binds its own prefab.
			if (!_container.HasBinding<WinTaskItemView>())
			{
				_container.Bind<WinTaskItemView>().FromComponentInNewPrefab(taskItemPrefab).AsTransient();
			}
			// _presenter must have been set through init before Start runs.
			_mapId = _presenter.model.mapId;
			initTaskPanel();
		}

		/// <summary>
		/// Создаётся панелька с заданиеями.
		/// </summary>
		private void initTaskPanel()
		{
			//Создадим панель и отрисуем задания
			_tasksDict = new Dictionary<Task, WinTaskItemView>();
			// i counts the created items and is passed as clipId, which setTask does not use.
			int i = 0;
			foreach (Task task in app.Game.instance.user.tasks)
			{
				if (task.mapId == _mapId && !task.isReceivedReward)
				{
					setTask(task, i);
					i++;
				}
			}

			// The placeholder description is shown only when no task is listed.
			description.transform.gameObject.SetActive(_tasksDict.Count == 0);

			int countMissionText = 0;
			// The number of bubble lines comes from a localized text; if that text is not a
			// number, the count stays 0.
			if (int.TryParse(Game.instance.getText("TOOLTIPS_MISSION_COUNT"), out i))
			{
				countMissionText = i;
			}
			tweenAnimationTWindow("TOOLTIPS_MISSION_", countMissionText);
		}

		public void tweenAnimationTWindow(string content, int countText)
		{
			// For example, "TOOLTIPS_MISSION_" with a picked index of 2 shows the text under key
			// TOOLTIPS_MISSION_2.
			int _id = _random.Range(0, countText);
			bubble.text = Game.instance.getText(content + _id.ToString());
		}

		/// <summary>
		/// Записываем задание в ячейку.
		/// </summary>
		/// <param name="task">Задание</param>
		private void setTask(Task task, int clipId)
		{
			// Resolve makes a new prefab copy through the binding from Start; the copy is put
			// under the content, and its scale is reset so the layout ignores the prefab's own
			// scale.
			WinTaskItemView item = _container.Resolve<WinTaskItemView>();
			GameObject obj = item.gameObject;
			obj.transform.SetParent(tasksContent.transform);
			obj.transform.localScale = Vector3.one;
			WinTaskItemView itemView = obj.GetComponent<WinTaskItemView>();

			itemView.setData(task, ItemIcon.getIcon(_library.createObject<Sprite>(task.pic)), _localization);
			// The item raises OnChanged with its task as the second argument, which
			// taskRewardPicup casts back to Task.
			itemView.OnChanged += taskRewardPicup;

			_tasksDict.Add(task, itemView);
		}

		/// <summary>
		/// Задание выполнено - даём награду.
		/// </summary>
		private void taskRewardPicup(string type, object task, object instance)
		{
			if (_isPostingNow) { return; }
			_isPostingNow = true;
			_chosenTask = (Task)task;

            // While the tutorial is visible, the wall post is skipped and the server reply goes
            // straight to completion.
            if (_tutorial.Visible)
            {
			    _serverFacade.taskRewardGive(taskRawardPicupComplete, null, _chosenTask.id, _chosenTask.mapId);
            }
            else
            {
			    _serverFacade.taskRewardGive(publishOnWall, null, _chosenTask.id, _chosenTask.mapId);
            }
		}

		/// <summary>
		/// Публикация анонса на стене
		/// </summary>
		private void publishOnWall(object data)
		{
			var d = new WallPostData();
			// The link joins the stat URL variable and a localized path; %VALUE% in the
			// description becomes the task's reward.
			d.link = _flashVars.getVar(FlashVars.STAT_URL, null) + _localization["TASK_COMPLETE_PUBLISH_HTML_URL_MOBILE"];
			d.linkDescription = Game.instance.getText("TASK_COMPLETE_PUBLISH").Replace("%VALUE%", _chosenTask.reward.ToString());
			d.linkCaption = Game.instance.getText("HEAD_TASK_POST");

			_socManager.socialNetwork.wallPost(d, wallPostComplete);
		}

		private void wallPostComplete(bool obj)
		{
			_log.logFormat("WinTasksPopupView :: wallPostComplete");
			// Completion runs whatever the wall post returned.
			taskRawardPicupComplete(obj);
		}

		/// <summary>
		/// Задание выполнено - даём награду.
		/// </summary>
		private void taskRawardPicupComplete(object data)
		{
			DevToDevController.postEvent("typeFbPost7");
			List<Task> tasks = Game.instance.user.completeTask;
			_log.logFormat(" tasks.Count = " + tasks.Count);

			//0 в массиве просто не может быть, если к этому моменту не был пройден, то его и выполненных заданий в массиве не может быть
			if (tasks.Count == 0)
			{
				_log.logFormat(" -- There is no Task! -- ");
				return;
			}

			//проверяем, что ключ именно для скрываемого карточка и удаляем его
			if (tasks.IndexOf(_chosenTask) != -1)
			{
				tasks.RemoveAt(tasks.IndexOf(_chosenTask));
			}

			// Marked here so that initTaskPanel leaves this task out when the window is built
			// again.
			_chosenTask.isReceivedReward = true;

			WinTaskItemView itemView;
			_tasksDict.TryGetValue(_chosenTask, out itemView);

			if (itemView != null)
			{
				itemView.hideButton();
				Game.instance.user.updateTask(null);
				_mapNavigator.maps[_mapNavigator.currentMapId].showAchievement();
				// hideTask runs when the animation from the item to the badge finishes.
				utils.TAddAnimation.addAnimations(_mwutils, KEY_PIC_JSON, itemView.transform, TUpPanel.instance.iconBadge.transform, 5, gameObject.transform.parent.transform, hideTask);

				_isPostingNow = false;

				Game.instance.addStatistics("taskComplete", new Dictionary<string, object>(), false);
				var parameters = new CustomEventParams();
                parameters.AddParam("Mission_id", _chosenTask.id);
				DevToDevController.instance.customEvent("Mission_complete", parameters);
			}
		}

		private void hideTask()
		{
			WinTaskItemView itemView;
			_tasksDict.TryGetValue(_chosenTask, out itemView);
			if (itemView != null)
			{
				WinTaskItemView item = _tasksDict[_chosenTask];
				item.OnChanged -= taskRewardPicup;
				_tasksDict.Remove(_chosenTask);
				UnityEngine.Object.Destroy(item.gameObject);
			}

			animationFinish();
		}

		private void animationFinish()
		{
			// Stars are added only after the animation, not when the server replies.
			Game.instance.user.starKeys += _chosenTask.reward;

            int idCurrentMap = _mapNavigator.currentMapId;

            // If completed tasks remain and the first one belongs to another map, the window
            // reopens for that map; if none remain, it reopens for the current map when that
            // differs from the shown one.
            if(Game.instance.user.completeTask.Count > 0) {
				//Выполненные задания есть
				Task itask = Game.instance.user.completeTask[0];
				if(_mapId != itask.mapId) {
					//Задания из разных карт
					openOtherTaskWindow(itask.mapId);
				}
			} else {
				//Следующей карты может не быть
				if(_mapId != idCurrentMap) {
					openOtherTaskWindow(idCurrentMap);
				}
			}
		}

		private void openOtherTaskWindow(int mapId) {
            // The map id travels as the third argument, which the model's handler passes on when
            // it closes the window.
            WindowModelHelper.safeCall(_presenter.model.OnChanged, "reopenTasksWindow", null, mapId);
        }

		public void closeButtonPressed() {
			_presenter.closePressed();
		}

		public void OnDestroy()
		{
			// Removes the binding so the next window instance rebinds with its own prefab.
			_container.Unbind<WinTaskItemView>();
		}
	}
}
