/*
 * Runs the window offered when a kitchen level is about to be lost, showing the level's goals, a
 * ten-second countdown and a price to continue. Start reads from the model whether time has run
 * out and picks the matching shop item for price and id. It then pauses the kitchen and the game
 * and starts the countdown. Buying sends a purchase to the server. Its success handler charges
 * money locally, adds time or clients, unpauses, logs analytics and closes the window. If the
 * countdown reaches zero, the window closes and the level is reported lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Engine;
using Engine.Localization;
using kitchenLib;
using app;
using utils;
using analytics;
using Net;

namespace Kitchen {
	public class ContinuationTaskData {
		public enum taskType { gold, clients, dish }

		public taskType type;
		public string taskLabel;
		public string taskScore;
		public bool isTaskDone;
	}
	
	public class ContinuationView: MonoBehaviour, IWindowView
	{
		[Inject] private Zenject.DiContainer _container = null;
		[Inject] private ILocalization _localization = null;
		
		[Inject] private readonly IUIManager _uiManager = null;

		[SerializeField] private Text timerText = null;
		[SerializeField] private Text _costText = null;
		[SerializeField] private Text _buyButtonLabel = null;
		[SerializeField] private Text _popupText = null;
		[SerializeField] private GameObject _tasksScrollContent = null;
		[SerializeField] private GameObject _taskItemPrefab = null;

		private TContinuationPresenter _presenter = null;
		
		private float _currCountdownValue = 0;
		private int _cost = 0;
		private bool _timeEndedState = false;
		private string _id = "";
        IRandom _random = null;
        IServerFacade _serverFacade = null;

        private Coroutine _timerCoroutine;
		
		public GameObject getGameObject()
		{
			return gameObject;
		}
		
		public void init(IWindowPresenter presenter) {
		    _presenter = (TContinuationPresenter) presenter;
		}

        private void Start() {
	        _timeEndedState = _presenter.model.timeEndedState;

	        // Each resolve builds a fresh task item from the prefab; OnDestroy removes this
	        // binding again.
	        _container.Bind<TaskItemView>().FromComponentInNewPrefab(_taskItemPrefab).AsTransient();

	        _random = _container.Resolve<IRandom>();
	        _serverFacade = _container.Resolve<IServerFacade>();

	        // With time ended, item 30201 is sold; otherwise it is the first item of type
	        // continuation. Both supply the price and the id sent to the server.
	        if (_timeEndedState) {
		        var node = app.Game.instance.gameXML.getItem(30201);
		        _cost = XmlDataAdapter.attrAsInt(node, "money");
		        _id = XmlDataAdapter.attrAsString(node, "id");

	        }

	        else {
		        var node = app.Game.instance.gameXML.getItemsOfType("continuation")[0];
		        _cost = XmlDataAdapter.attrAsInt(node, "money");
		        _id = XmlDataAdapter.attrAsString(node, "id");
	        }

	        _buyButtonLabel.text = Game.instance.getText(_timeEndedState ? "ADD_15_SECONDS" : "CONTINUE_ADD");
	        _costText.text = _cost.ToString();
	        
	        initTaskPanel();
	        
	        // Both the kitchen and the game stay paused while the window is open; the purchase
	        // handlers unpause them.
	        TKitchen.instance.paused = Game.instance.paused = true;
	        
	        _timerCoroutine = StartCoroutine(startCountdown());

	        // A tooltip index is drawn from zero up to the localized count minus one; when the
	        // count text is missing or empty, tooltip 0 is used.
	        if (_localization.containsString("TOOLTIPS_CONTINUE_COUNT") && !string.IsNullOrEmpty(_localization["TOOLTIPS_CONTINUE_COUNT"])) {
		        int valueForPopup = _random.Range(0, Convert.ToInt32(Game.instance.getText("TOOLTIPS_CONTINUE_COUNT")) - 1);
		        _popupText.text = Game.instance.getText("TOOLTIPS_CONTINUE_" + valueForPopup);
	        } else {
		        _popupText.text = Game.instance.getText("TOOLTIPS_CONTINUE_" + 0);
	        }
        }

		public void closePressed() {
			_presenter.closePressed();
		}
		
		public void goToMap() {
			if (TKitchen.instance == null)
				return;

			TKitchen.instance.locationFailed();
			TKitchen.instance.clip.kitchenFinished(new KitchenResult { type = "RESULT_LOSE", loc = TKitchen.instance.loc, gold = TKitchen.progress.g, stars = TKitchen.instance.loc.getStars(), oldStarsCount = TKitchen.instance._oldCountGold });
		}

		public void buyPressed() {
			_presenter.buyPressed();
			// The countdown is stopped before the money check, so when money is short the bank
			// opens and the timer stays stopped.
			StopCoroutine(_timerCoroutine);
			if (app.Game.instance.user.money < _cost) {
				OnlineChecker.checkOnline(() => {
					BankModel.show(false, _uiManager, -1,  _serverFacade);
                }, true);

				return;
			}

			if (_timeEndedState) {
				_serverFacade.itemsBuy(addTimeHandler, null, _id, true); 
			} else {
                _serverFacade.itemsBuy(addClientsHandler, null, _id, true);
			}
		}

		private void addTimeHandler(System.Object o)
		{
			TKitchen.instance.stay = true;
			
			var node = app.Game.instance.gameXML.getItem(30201);
			// The price is deducted locally only after the server accepts the purchase, and is
			// also added to the money spent on this level.
			app.Game.instance.user.spentMoneyByLevel += XmlDataAdapter.attrAsInt(node, "money");
			app.Game.instance.user.money -= XmlDataAdapter.attrAsInt(node, "money");
            TKitchen.instance.paused = Game.instance.paused = false;

            TKitchen.instance.addTimeHandler();
            DevToDevController.instance.inAppPurchase(Game.instance.getText("ITEMS_PROD_ID_" + XmlDataAdapter.attrAsInt(node, "id")), "booster", 1, new Dictionary<string, int> { { "money", XmlDataAdapter.attrAsInt(node, "money") }});
			_presenter.closePressed();
		}
		
		private void addClientsHandler(System.Object o)
		{
			TKitchen.instance.stay = true;

			var node = app.Game.instance.gameXML.getItemsOfType("continuation")[0];
			app.Game.instance.user.money -= XmlDataAdapter.attrAsInt(node, "money");
			TKitchen.instance.additionalClients();
			TKitchen.instance.paused = Game.instance.paused = false;
			DevToDevController.instance.inAppPurchase("continue_game_" + XmlDataAdapter.attrAsInt(node, "id"), "continue_game", 1, new Dictionary<string, int> { { "money", XmlDataAdapter.attrAsInt(node, "money") }});
			_presenter.closePressed();
		}

		private void initTaskPanel() {
			List<ContinuationTaskData> taskList = new List<ContinuationTaskData>();
			// The gold goal is always listed. Its score reads earned/needed; for example, 120/100
			// counts as done.
			taskList.Add(new ContinuationTaskData() {
				isTaskDone = TKitchen.instance.gold >= TKitchen.instance.loc.location.goldForStar1,
				taskLabel = Game.instance.getText("GOAL_MONEY"),
				taskScore = TKitchen.instance.gold + @"/" + TKitchen.instance.loc.location.goldForStar1,
				type = ContinuationTaskData.taskType.gold
			});
			// At most one second goal is added: visitors lost if the level allows losses,
			// otherwise essential dishes if any are needed. Each also sends a LevelType analytics
			// event.
			if (TKitchen.instance.possibleToLose > 0) {
				taskList.Add(new ContinuationTaskData() {
					isTaskDone = TKitchen.instance.visitorsLost < TKitchen.instance.possibleToLose,
					taskLabel = Game.instance.getText("GOAL_LOST"),
					taskScore = TKitchen.instance.visitorsLost + @"/" + TKitchen.instance.possibleToLose,
					type = ContinuationTaskData.taskType.clients
				});
				var evParams1 = new DevToDev.CustomEventParams();
				evParams1.AddParam("LevelType_id", TKitchen.instance.loc.id + 1);
				evParams1.AddParam("Coins_earned_continue", TKitchen.instance.gold);
				evParams1.AddParam("Customers_lost", TKitchen.instance.visitorsLost);
				DevToDevController.instance.customEvent("LevelType", evParams1);
			}
			else if (TKitchen.instance.essentialDishNeed > 0) {
				taskList.Add(new ContinuationTaskData() {
					isTaskDone = TKitchen.instance.essentialDishCount >= TKitchen.instance.essentialDishNeed,
					taskLabel = Game.instance.getText("GOAL_DISH"),
					taskScore = TKitchen.instance.essentialDishCount + @"/" + TKitchen.instance.essentialDishNeed,
					type = ContinuationTaskData.taskType.dish
				});
				var evParams1 = new DevToDev.CustomEventParams();
				evParams1.AddParam("LevelType_id", TKitchen.instance.loc.id + 1);
				evParams1.AddParam("Coins_earned_continue", TKitchen.instance.gold);
				evParams1.AddParam("Dish_cook", TKitchen.instance.essentialDishCount);
				DevToDevController.instance.customEvent("LevelType", evParams1);
			}

			foreach (var item in taskList) {
				TaskItemView newTaskItem = _container.Resolve<TaskItemView>();
				GameObject newItemGO = newTaskItem.gameObject;
				newItemGO.transform.SetParent(_tasksScrollContent.transform);
				// Scale is reset after reparenting so the item keeps its prefab size inside the
				// scroll content.
				newItemGO.transform.localScale = new Vector2(1, 1);
            
				TaskItemView taskItem = newItemGO.GetComponent<TaskItemView>();
				taskItem.setData(item);
			}
		}

		/// <summary>
		/// Shows each value from countdownValue down to 0, one second apart. At 0 it closes the
		/// window and reports the loss; the value then drops to -1 and the loop ends. With the
		/// default of 10, the loss comes after about ten seconds.
		/// </summary>
		public IEnumerator startCountdown(float countdownValue = 10) {
			_currCountdownValue = countdownValue;
			while (_currCountdownValue >= 0)
			{
				timerText.text = _currCountdownValue.ToString();
				if (_currCountdownValue <= 0) {
					closePressed();
					goToMap();
				}
				yield return new WaitForSeconds(1.0f);
				--_currCountdownValue;
			}
		}

		public void OnDestroy() {
			// Only the game's pause flag is cleared here; the kitchen's flag is cleared by the
			// purchase handlers.
			Game.instance.paused = false;
			// Removes the binding added in Start so the container doesn't keep it once this window
			// is gone.
			_container.Unbind<TaskItemView>();
		}
    }
}
