/*
 * Holds cookbook state for one map, reading all definitions from the game XML. It sorts the map's
 * dishes into new and completed, builds the map's task list with completion flags, and lists its
 * rewards. updateData must run first, since it stores the map and resolves the user that the task,
 * reward and check methods read. Cached task objects are reused and updated in place, so
 * completion set by CheckUnlock survives later refreshes. checkForReward re-evaluates every task
 * and reports whether all are complete.
 */
using System.Collections.Generic;
using Engine;
using Models;
using mapLib;
using Xmls;
using System.Xml;
using app;
using System;
using System.Linq;
using Zenject;
using utils;
using kitchenLib;

namespace Kitchen
{
    public class CookBookDataModel
    {
        [Inject]
        private DiContainer _container;

        [Inject]
        private GameXmlWrapper _gameXml;
        [Inject]
        private IUIManager _uiManager;

        private readonly List<int> _newDishes = new List<int>();
        private readonly List<int> _completedDishes = new List<int>();

        private IMUser _user;

        private CookBookTaskData[] _currentTasks;

        private bool _tasksCompleted;

        public bool NeedShowArrow = true;
        private bool _inited = false;
        private TMap _lastMap;

        public bool AutoShowedFirstTime;

        public Action OnRewardShow;


        /// <summary>
        /// Only the first call computes anything; later calls are ignored even with another map, so
        /// use updateData to refresh.
        /// </summary>
        public void init(TMap map) {
            if (_inited) {
                return;
            }
            updateData(map);
            _inited = true;
        }

        public void updateData(TMap map)
        {
            _lastMap = map;
            // The user is resolved once and kept for all later updates.
            if(_user == null) {
                _user = _container.Resolve<IMUser>();
            }
            updateDishes(_lastMap, _user.level);
            updateCurrentTasks();
        }

        /// <summary>
        /// One entry per id in the map's cookBookTasksId, in that order.
        /// </summary>
        public void updateCurrentTasks() {
            var l = new List<CookBookTaskData>();
            for(int i = 0; i < _lastMap.cookBookTasksId.Count; i++)
            {
                CookBookTaskData data = updateTask(_lastMap, _lastMap.cookBookTasksId[i], _user.starKeys, _user.level);
                l.Add(data);
            }

            _currentTasks = l.ToArray();
        }

        /// <summary>
        /// Every recipe of every location on the map that is not in the map's new-dish list counts
        /// as completed once. Each listed new dish counts as completed if its openAt is below
        /// userLevel, or if its id appears in TKitchen.trainingComplete; otherwise it stays new.
        /// With openAt 5, user level 5 keeps the dish new, while level 6 completes it.
        /// </summary>
        public void updateDishes(TMap maxMap, int userLevel)
        {
            _completedDishes.Clear();
            _newDishes.Clear();
            List<int> newDishesList = _gameXml.getNewDishesForMap(maxMap.id);
            for (int i = 0; i < maxMap.locations.Count; i++)
            {
                XmlNode locationNode = _gameXml.getLocation(maxMap.locations[i].id.ToString());
                XmlElement dishXmls = locationNode["recipes"];
                for (int j = 0; j < dishXmls.ChildNodes.Count; j++)
                {
                    int dishId = dishXmls.ChildNodes[j].attrAsInt("id");
                    if(_completedDishes.IndexOf(dishId) == -1 && newDishesList.IndexOf(dishId) == -1)
                    {
                        _completedDishes.Add(dishId);
                    }
                }
            }
            for (int j = 0; j < newDishesList.Count; j++)
            {
                bool otherTrainigStoped = TKitchen.trainingComplete != null && TKitchen.trainingComplete.IndexOf(newDishesList[j].ToString()) != -1;
                if (_gameXml.getItem(newDishesList[j]).attrAsInt("openAt") < userLevel || otherTrainigStoped)
                {
                    _completedDishes.Add(newDishesList[j]);
                }
                else
                {
                    _newDishes.Add(newDishesList[j]);
                }
            }
        }

        public CookBookTaskData[] getTasks() {
            return _currentTasks;
        }

        /// <summary>
        /// Keys is always refreshed, and completion is recomputed for the dishes, keys and level
        /// types. Blockpost tasks keep whatever Completed value they already have.
        /// </summary>
        public CookBookTaskData updateTask(TMap map, int id, int userKeysCount, int userLevel) {
           CookBookTaskData currentTask;
            // The cached array is searched when it holds tasks; a task missing from it, or an
            // empty cache, is read fresh from the game data.
            if(_currentTasks != null && !_currentTasks.Length.Equals(0)) {
                currentTask = _currentTasks.FirstOrDefault(t => t.Id == id) ?? _gameXml.getTaskData(id);
            } else {
                currentTask = _gameXml.getTaskData(id);
            }
            currentTask.Keys = userKeysCount;
            switch (currentTask.Type)
            {
                case CookBookTaskType.dishes:
                    // Needs at least one location; the range shown runs from the first location id
                    // plus one to the last plus one.
                    currentTask.LevelStart = map.locations[0].id + 1;
                    currentTask.LevelEnd = map.locations[map.locations.Count - 1].id + 1;
                    // Depends on updateDishes having filled _newDishes for the same map.
                    currentTask.Completed = _newDishes.Count == 0;
                    break;
                case CookBookTaskType.keys:
                    // With 12 keys and NeedKeys 15 the task stays open; 15 or more completes it.
                    currentTask.Completed = currentTask.Keys >= currentTask.NeedKeys;
                    break;
                case CookBookTaskType.level:
                    // Strictly greater, so level equal to NeedLevelId is not yet complete.
                    currentTask.Completed = userLevel > currentTask.NeedLevelId;
                    break;
            }
            return currentTask;
        }

        /// <summary>
        /// Marks every blockpost task in the cache complete; _currentTasks must already be built.
        /// </summary>
        public void CheckUnlock()
        {
            for(int i = 0; i < _currentTasks.Length; i++)
            {
                if(_currentTasks[i].Type == CookBookTaskType.blockpost)
                {
                    _currentTasks[i].Completed = true;
                }
            }
        }

        /// <summary>
        /// Builds a new array from the last map's reward ids on every call.
        /// </summary>
        public CookBookRewardData[] getRewards()
        {
            List<CookBookRewardData> l = new List<CookBookRewardData>();
            for (int i = 0; i < _lastMap.cookBookRewardsId.Count; i++)
            {
                l.Add(_gameXml.getRewardData(_lastMap.cookBookRewardsId[i]));
            }
            return l.ToArray();
        }

        /// <summary>
        /// Returns the live list, which the next updateDishes clears and refills; the same holds
        /// for getCompletedDishes.
        /// </summary>
        public List<int> getNewDishes()
        {
            return _newDishes;
        }

        public List<int> getCompletedDishes()
        {
            return _completedDishes;
        }

        public bool checkForReward() {

            // Before the first update there is nothing to check, so there is no reward.
            if(_currentTasks == null) {
                return false;
            }
            // Starts true, so an empty task list counts as all complete. Each task is re-evaluated
            // with the user's current keys and level, which also refreshes the cached task
            // objects.
            _tasksCompleted = true;
            for (int i = 0; i < _currentTasks.Length; i++)
            {
                CookBookTaskData newTaskData = updateTask(_lastMap, _currentTasks[i].Id, _user.starKeys, _user.level);
                _tasksCompleted = _tasksCompleted && newTaskData.Completed;
            }
            return _tasksCompleted;
        }

        public void ShowReward() {
            _uiManager.showWindow(typeof(CookBookRewardWindow));
        }
    }

    public class CookBookTaskData {

        public bool Completed;
        public int Keys;
        public int NeedKeys;
        public int NeedLevelId;
        public int LevelStart;
        public int LevelEnd;
        public CookBookTaskType Type;
        public int Id;
    }

    public class CookBookRewardData {
        public int Id;
        public CookBookRewardType Type;
        public string KitchenSprite;
        public int Count;
    }

}
