/*
 * Tracks which building map is current and moves between maps and floors, announcing each step
 * through its own OnChanged or the game's OnChanged. On injection, init builds a floor-to-map
 * table from the game XML, creates the highest enabled map and shows a page. Maps are created when
 * they become current, each filling its slot in maps. A floor request either scrolls the current
 * map or stores the target in goToFloor and switches maps. Unlock and update events refresh the
 * loaded maps, door bindings, posts, unlocks and bonus levels.
 */
using Zenject;
using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;
using app;
using Kitchen;
using Models;
using Xmls;
using UnityEngine.SceneManagement;
using utils;

namespace mapLib
{
    public class TMapNavigator : IObservable
    {
        #region CONSTANTS

        /// <summary>
        /// Number of maps. It also sets how many map slots exist and caps maxEnabledMap.
        /// </summary>
        public readonly int pageCount;
        public Action<string, object, object> OnChanged { get; set; }
        public const string field_centerLevel = "centerLevel";
        public const string field_currentMapId = "currentMapId";
        public const string field_scrollMapToFloor = "scrollMapToFloor";

        #endregion

        readonly GameXmlWrapper _gameXml;
        readonly IMUser _user;
        readonly TMapFactory _mapFactory;
        readonly ILog _log;
        readonly IPosts _posts;
        readonly IUnlocksAll _unlocks;
        readonly TSounds _tSounds;
        
        /// <summary>
        /// One slot per page, left null until initCurrentMap creates that map, so loops over the
        /// list skip null entries.
        /// </summary>
        public List<TMap> maps = new List<TMap>();
        [Inject] private DiContainer Container;

        /// <summary>
        /// The list is indexed by position. Example: map 0 with floors 0 to 2 and map 1 with floors
        /// 3 to 4 give [0,0,0,1,1], so global floor 3 maps to map 1 while the ranges run on from 0
        /// without gaps.
        /// </summary>
        List<int> _floorsMapIds = new List<int>(); // global floor index from number of local floor number
        /// <summary>
        /// The map that was current before the last prevMap or nextMap call.
        /// </summary>
        int _prevMapId;

        public int prevMapId
        {
            get { return _prevMapId; }
        }

        public int defaultPage = -1;

        int _currentMapId;
        
        public int currentMapId
        {
            get { return _currentMapId; }
            set
            {
                _currentMapId = value;
            }
        }
        
        /// <summary>
        /// Floor to show after onClickGoToFloor switches to another map; it starts at -1.
        /// </summary>
        int _goToFloor = -1;
        public int goToFloor
        {
            get { return _goToFloor; }
        }

        public TBackground background;

        /// <summary>
        /// Subscribes openUnlock to both the user's and the game's OnChanged, so either source can
        /// trigger a map refresh.
        /// </summary>
        public TMapNavigator(int pageCount, GameXmlWrapper gameXml,
            IMUser user, TMapFactory mapFactory, ILog log, IPosts posts, IUnlocksAll unlocks, TSounds tSounds)
        {
            this.pageCount = pageCount;
            _gameXml = gameXml;
            _user = user;
            _mapFactory = mapFactory;
            _log = log;
            _posts = posts;
            _unlocks = unlocks;
            _tSounds = tSounds;

            _prevMapId = 0;
            user.OnChanged += openUnlock;
            app.Game.instance.OnChanged += openUnlock;
        }

        /// <summary>
        /// Both event names lead to updateMapsLocations. arg2 and arg3 are unboxed as updatePlayer
        /// and tweenForward, so senders must pass boxed bools or the cast throws.
        /// </summary>
        void openUnlock(string type, object arg2, object arg3)
        {
            switch (type)
            {
                case "openUnlock":
                case "updateMapsLocations":
                    updateMapsLocations((bool)arg2, (bool)arg3);
                    break;
            }
        }

        /// <summary>
        /// Reads the slot directly, so it yields null for a map that has not been created yet.
        /// </summary>
        public TMap currentMap
        {
            get { return maps[_currentMapId]; }
        }

        public TMap maxMap
        {
            get { return maps[maxEnabledMap]; }
        }

        /// <summary>
        /// One map beyond the unlock count, capped at the last page. With 5 pages, unlockCount 2
        /// gives 3, and unlockCount 9 gives 4.
        /// </summary>
        public int maxEnabledMap
        {
            get { return Mathf.Min(_user.unlockCount + 1, pageCount - 1); }
        }

        /// <summary>
        /// Resets only the id. It raises no event and creates no map.
        /// </summary>
        public void reset()
        {
            _currentMapId = 0;
        }

        public bool isLastMap
        {
            get { return currentMapId == pageCount - 1; }
        }

        /// <summary>
        /// initFloors must run first, because it adds the null slots that initCurrentMap writes
        /// into. A defaultPage of 0 or more overrides which page is shown.
        /// </summary>
        [Inject]
        public void init()
        {
            initFloors();
            
            initCurrentMap(maxEnabledMap);

            show(defaultPage >= 0 ? defaultPage : currentMapId);
        }

        /// <summary>
        /// Creates a fresh map through the factory on every call, even when the slot is already
        /// filled, and then announces the old and new ids.
        /// </summary>
        void initCurrentMap(int mapId)
        {
            var map = _mapFactory.Create(mapId) as TMap;

            maps[mapId] = map;
            var tmpCurrentMapId = _currentMapId;
            currentMapId = mapId;
            
            WindowModelHelper.safeCall(OnChanged, field_currentMapId, tmpCurrentMapId, _currentMapId);
        }

        private void initFloors()
        {
            var xMaps = _gameXml["maps"];

            _floorsMapIds.Clear();

            for (int i = 0; i < pageCount; i++)
            {
                maps.Add(null); //just allocate place

                // Each page id is looked up by its id attribute. Its inclusive
                // floorsFrom..floorsTo range adds one table entry per floor.
                var xMap = xMaps.findChild(x => x.attrAsInt("id") == i);

                int floorsFrom = xMap.attrAsInt("floorsFrom");
                int floorsTo = xMap.attrAsInt("floorsTo");

                for (int j = floorsFrom; j <= floorsTo; j++)
                {
                    _floorsMapIds.Add(i); //map id from floor id
                }
            }

            // Navigation is initialised with the total number of floors across all maps.
            var navigation = Container.Resolve<TBuildingNavigation>();
            navigation.init(_floorsMapIds.Count);
        }

        /// <summary>
        /// Floors beyond the table are ignored. On the current map it scrolls, subtracting
        /// localFloor when given. Example: global 7 with offset 5 gives 2, while global 3 with
        /// offset 5 stays 3. For another map, the floor is stored before the switch.
        /// </summary>
        public void onClickGoToFloor(int globalFloor, int localFloor = -1)
        {
            var mapId = _floorsMapIds.Count > globalFloor ? _floorsMapIds[globalFloor] : -1;
            if (mapId != -1)
            {
                if (currentMap.id == mapId)
                {
                    if (localFloor != -1)
                    {
                        var floor = globalFloor >= localFloor ? globalFloor - localFloor : globalFloor;
                        
                        showLocalFloor(floor);
                    }
                    else
                    {
                        showFloor(globalFloor);
                    }
                }
                else
                {
                    // Same offset rule as above. Without a local offset the global floor is kept.
                    _goToFloor = localFloor != -1 && globalFloor >= localFloor ? globalFloor - localFloor : globalFloor;
                    // goToFloor is set first, so it already holds the target when the currentMapId
                    // change is raised.
                    initCurrentMap(mapId);
                }

                _log.log("show map" + mapId + " and floor " + globalFloor);
            }
        }

        public void showFloor(int id)
        {
            WindowModelHelper.safeCall(OnChanged, field_scrollMapToFloor, null, id);
        }

        private void showLocalFloor(int id)
        {
            WindowModelHelper.safeCall(OnChanged, field_scrollMapToFloor, null, id);
        }

        /// <summary>
        /// Falls back to global floor 0 when the level has no floor, then uses the player zone's
        /// floorsFrom as the offset.
        /// </summary>
        public void centerOnLevel(TLocation loc)
        {
            TFloor floor = currentMap.playerZone.getFloorByLevel(loc);
            int gFloorId = 0;

            if (floor != null)
            {
                gFloorId = floor.id;
            }

            onClickGoToFloor(gFloorId, currentMap.playerZone.floorsFrom);
        }

        /// <summary>
        /// Returns 0 when there is no current map or no player zone.
        /// </summary>
        public int getShowedFloorID()
        {
            if (currentMap == null || currentMap.playerZone == null)
            {
                return 0;
            }

            return currentMap.playerZone.playerFloorID;
        }

        /// <summary>
        /// Goes to the player's floor on the current map, with the same offset rule as
        /// centerOnLevel.
        /// </summary>
        public void activeFloor()
        {
            onClickGoToFloor(currentMap.playerZone.playerFloorID, currentMap.playerZone.floorsFrom);
        }

        private void isLoggedIn(bool obj)
        {
            _log.log("[ Game - > isLoggedIn ] " + obj);

            if (obj)
            {
            }
        }

        /// <summary>
        /// Bounded below by 0, and it records the map being left.
        /// </summary>
        public void prevMap()
        {
            if (currentMapId > 0)
            {
                _prevMapId = currentMapId;
                initCurrentMap(currentMapId - 1);
            }
        }
        
        /// <summary>
        /// Bounded above by maxEnabledMap, so it cannot open maps that are not yet unlocked.
        /// </summary>
        public void nextMap()
        {
            if (currentMapId < maxEnabledMap)
            {
                _prevMapId = currentMapId;
                initCurrentMap(currentMapId + 1);
            }
        }

        static bool moveAutobusToNewMap = false;

        public void showPage(int page)
        {
            show(page);
        }

        /// <summary>
        /// Stores the page so updateMapsLocations can announce it again.
        /// </summary>
        void show(int page)
        {
            _currentPage = page;
            WindowModelHelper.safeCall(app.Game.instance.OnChanged, "MAP_NAVIGATOR_SHOW_PAGE", page, null);
        }

        private int _currentPage;

        /// <summary>
        /// With tweenForward it only advances one map, within maxEnabledMap. Otherwise each created
        /// map containing the user's currentLevelId is reshown and its doors are rebound. In both
        /// cases it then refreshes characters, posts, unlocks and bonus levels, announces the
        /// stored page again and updates navigation.
        /// </summary>
        public void updateMapsLocations(bool updatePlayer = false, bool tweenForward = false)
        {
            if (tweenForward)
            {
                moveAutobusToNewMap = true;

                nextMap();
            }
            else
            {
                for (int i = 0; i < maps.Count; i++)
                {
                    var value = maps[i];
                    if (value != null &&
                        value.getLevel(app.Game.instance.user.currentLevelId) != null)
                    {
                        value.show(updatePlayer);
                        updateDoorsData(value);
                    }
                }
            }

            setPointerPosition(updatePlayer);

            currentMap.UpdateCharacterStates();

            _posts.updatePosts(app.Game.instance.user.level);
            _unlocks.updateUnlocks(app.Game.instance.user.level);
            TMap.updateBonusLevel();

            WindowModelHelper.safeCall(app.Game.instance.OnChanged, "MAP_NAVIGATOR_SHOW_PAGE", _currentPage, null);
            var navigation = Container.Resolve<TBuildingNavigation>();
            navigation.changePlayerInfo();
        }

        /// <summary>
        /// Returns early without a view. Doors bind in view order: bonus doors take successive
        /// _bonusLevel entries and the others take successive map.locations, so the order of doors
        /// in the view must match those lists. Example: [normal, bonus, normal] binds locations[0],
        /// _bonusLevel[0] and locations[1].
        /// </summary>
        private void updateDoorsData(TMap map)
        {
            if (TMapView.instance == null)
            {
                return;
            }

            var doors = TMapView.instance.doors;

            var index = 0;
            var indexBonus = 0;

            for (int j = 0; j < doors.Length; j++)
            {
                var door = doors[j];

                if (door.isBonus)
                {
                    door.reconnect(TMap._bonusLevel[indexBonus]);
                    indexBonus++;
                }
                else
                {
                    door.reconnect(map.locations[index]);
                    index++;
                }
            }

            var floors = TMapView.instance.floors;

            // Floors bind by index to the player zone's floors.
            for (int i = 0; i < floors.Length; i++)
            {
                floors[i].connect(map.playerZone.getFloorByIndex(i), i);
            }
        }

        private ChefInMap _availableCharacter;

        /// <summary>
        /// Does nothing until a character has been assigned.
        /// </summary>
        public void activateCharacterGift()
        {
            if (_availableCharacter != null)
            {
                _availableCharacter.activateGiftAnimation();
            }
        }

        public ChefInMap availableCharacter
        {
            get
            {
                return _availableCharacter;
            }
            set
            {
                _availableCharacter = value;
            }
        }

        private void setPointerPosition(bool needCenterOnPlayer)
        {
        }

        /// <summary>
        /// Scans created maps in order, with later maps overwriting earlier results. x is the last
        /// floor id from the highest map reporting one (-1 means none), and y is floorsFrom of the
        /// highest created map. With no maps created it returns (0, 0).
        /// </summary>
        public Vector2 getLastOpenedFloorId()
        {
            var lastFloor = 0;
            var allMapSettings = _gameXml["maps"];
            var floorStart = 0;

            for (int i = 0; i < maps.Count; i++)
            {
                if (maps[i] != null)
                {
                    if (maps[i].playerZone.getLastFloorId() != -1)
                    {
                        lastFloor = maps[i].playerZone.getLastFloorId();
                    }

                    var xMaps = allMapSettings.findChild(x => x.attrAsInt("id") == i);
                    floorStart = xMaps.attrAsInt("floorsFrom");
                }
            }

            return new Vector2(lastFloor, floorStart);
        }
    }
}
