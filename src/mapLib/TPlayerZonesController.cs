/*
 * Moves the player between the map's floors as a small state machine. A click or level request
 * picks a target floor and x; the player walks to a stair, climbs or descends one floor per tween,
 * then walks off to the target. _nextMoveType holds the pending step and is read in
 * onTweenComplete, which chains useStair, stairOut or the stored finish callback; new input is
 * ignored unless the state is WAIT. init must run first, building one TFloor per id in the map's
 * floor range and listening to their clicks. When the target is more than two floors away, or the
 * player is off the built floors, teleportationPlayer first jumps the player near it.
 */
using System;
using System.Collections.Generic;
using app;
using Engine;
using Models;
using UnityEngine;
using Zenject;
using utils;

namespace mapLib
{
	public class TPlayerZonesController : IObservable
	{
        [Inject] private TPlayer _player;
        [Inject] private IMUser _user;
        [Inject] private IUnlocksAll _unlocksAll;

        private readonly TFloorFactory _floorFactory;
        private readonly TMapNavigator _mapNavigator;
		private readonly ILog _log;

        /// <summary>
        /// The STAIR_OUT states mean a stair tween is running, and the player steps off the stair
        /// when it ends.
        /// </summary>
        private enum NextMoveType
		{
			MOVE_IN_FLOOR = 0, UP_ON_STAIR = 1, DOWN_ON_STAIR = 2, GO_TO_STAIR = 3,
			STAIR_OUT_CURRENT_FLOOR = 4, STAIR_OUT_UP_FLOOR = 5, WAIT = 6,
		}
		
		/// <summary>
		/// Read and reset by setStartPosition, so it affects only one start placement.
		/// </summary>
		public static bool isTutorialLevelEnded;
		/// <summary>
		/// Level id that updateState opens when it is within the reachable range; -1 by default.
		/// </summary>
		public static int goToLevel = -1;
		/// <summary>
		/// When false, the next finished move or gotoLevel call skips the callback and sets this
		/// back to true.
		/// </summary>
		public static bool needOpenLevel = true;
		
		private TMap _map;
		private List<TFloor> _zones;
		private TLocation _location; //local 
		/// <summary>
		/// floorsFrom and floorsTo are the inclusive range of floor ids, read from the map XML in
		/// init.
		/// </summary>
		private int _floorsFrom; private TLocation _startLocation; private int _floorsTo; private string levelNumber;
		/// <summary>
		/// Null means the player is not standing on any of the built floors.
		/// </summary>
		private TFloor _currentFloor;

		private NextMoveType _nextMoveType;
		private float _finishX;
		/// <summary>
		/// -1 means there is no pending target floor for stairOut to continue toward.
		/// </summary>
		private int _finishFloorID;
		/// <summary>
		/// When true, the tween that is running ends the move and the state returns to WAIT.
		/// </summary>
		private bool _setWaitAfterComplete;
		private float _newX;
		private float _newY;
		/// <summary>
		/// Callback stored by gotoLevel, run once when a move finishes in WAIT and then cleared.
		/// </summary>
		private System.Action _onGoToLevel;

        public bool isInit { get; set; }
        public int floorsFrom{ get { return _floorsFrom; } }
		public int floorsTo{ get { return _floorsTo; } }
		public int currentFloorId { get { return _currentFloor != null ? _currentFloor.id : -1; } }
		public TLocation startLocation { set { _startLocation = value; } }
		public int startLocationId { get { return _startLocation != null ? _startLocation.id : -1; } }
		
        // VIEW
        public const string field_setPointerPosition = "setPointerPosition";
        public const string field_setPointerVisability = "setPointerVisability";

        public System.Action<string, object, object> OnChanged { get; set; }
		/// <summary>
		/// Reads 0 when no player is injected, and writes are dropped in that case.
		/// </summary>
		public int playerFloorID
		{
			get { return _player != null ? _player.currentFloorID : 0; }
			set
			{
				if (_player != null)
				{
					_player.currentFloorID = value;
				}
			}
		}

		public TPlayerZonesController(TFloorFactory floorFactory, ILog log, TMapNavigator mapNavigator)
        {
            _floorFactory = floorFactory;
			_log = log;
            _mapNavigator = mapNavigator;
        }

        #region logic
        /// <summary>
        /// For floorsFrom 3 and floorsTo 5, floors 3, 4 and 5 are created and stored at indices 0,
        /// 1 and 2, which getFloorByIndex relies on.
        /// </summary>
        public void init(TMap map, TLocation startLoc)
		{
			_map = map;
			_zones = new List<TFloor>();
			
			_floorsFrom = XmlDataAdapter.attrAsInt(_map.mapXML, "floorsFrom");
			_floorsTo = XmlDataAdapter.attrAsInt(_map.mapXML, "floorsTo");
		
			for (int i=_floorsFrom; i<=_floorsTo; i++)
			{
				TFloor floor = _floorFactory.Create(this, _map, i);
				floor.OnChanged += onInnerObjectsClicked;
				_zones.Add(floor);
			}
			
			_startLocation = startLoc;
			
			isInit = true;
		}
		
		public void setStartPlayerPosition()
		{
			setStartPosition(_startLocation);
		}
		
		public void setStartPlayerPosition(TLocation location)
		{
			setStartPosition(location);
		}
		
		/// <summary>
		/// There are three placements: at the floor's stairs when this location is the
		/// unlock-blocked level and an unlock is active; at the location's own door once, right
		/// after a tutorial level ended; otherwise at the floor's opened door. Then the state is
		/// set to WAIT, and the remove and add checks reconcile _currentFloor with the player's
		/// floor id.
		/// </summary>
		private void setStartPosition(TLocation location)
		{
			_player.isAvailable = false;
			
			if (location != null)
			{
				_user.currentLevelId = location.id;
				_currentFloor = getFloorByLevel(location);
				if (_user.unlockBlockLevel == location.id && _unlocksAll.activedUnlock != null)
				{
					_player.updatePostion(new Vector3(_currentFloor.stairsPos.x, _currentFloor.stairsPos.y));
				}
				else if(isTutorialLevelEnded)
				{
					isTutorialLevelEnded = false;
					_player.updatePostion(new Vector3(_currentFloor.getDoorPositionByLocationId(location.id), _currentFloor.getOpenedDoorPosition().y));
				}
				else
				{
					_player.updatePostion(_currentFloor.getOpenedDoorPosition());
				}

				_player.isAvailable = true;
				_player.currentFloorID = _currentFloor.id;
			}

			_nextMoveType = NextMoveType.WAIT;
			
			checkNeedRemovePlayer();
			checkNeedAddPlayer();
			
			// With no location and the player off all floors, checkNeedAddPlayer has just chosen
			// the first floor, so the user's level falls back to that floor's maxLevel.
			if (location == null && _player.currentFloorID == -1)
			{
				_user.currentLevelId = _currentFloor.maxLevel;
				_player.currentFloorID = _currentFloor.id;
			}
		}
		
		/// <summary>
		/// Drops the current floor when the player's floor id points somewhere else.
		/// </summary>
		public void checkNeedRemovePlayer()
		{
			if (_currentFloor != null && _player.currentFloorID != _currentFloor.id)
			{
				_player.isAvailable = false;
				_currentFloor = null;
			}
		}
		
		public void checkNeedAddPlayer()
		{
			if (_currentFloor == null)
			{
				// The player is placed one floor height below the first floor at its stairs and
				// keeps id -1, so it still counts as off the built floors.
				if (_player.currentFloorID == -1) // если у игрока по умолчанию (визуально др уровни есть)
				{
					_currentFloor = getFloorById(_floorsFrom);
					_player.updatePostion(new Vector3(_currentFloor.stairsPos.x, _currentFloor.floorYPos - _currentFloor.floorHeight));
					_player.isAvailable = true;
					_player.currentFloorID = -1;
				}
				else
				{
					
					UpdateGirlPos();
					_player.isAvailable = true;
				}
			}
			else
			{
				// The player is already on the current floor, so only y is snapped to the floor
				// line.
				_player.updatePostion(new Vector3(_player.currentPosition.x, _currentFloor.floorYPos));
				_player.isAvailable = true;
			}
		}

		/// <summary>
		/// Players at or below floorsFrom go to the first floor and any other id goes to the last.
		/// x is the opened door's x; if that is 0, the door with the lowest key is used on the
		/// first floor and the highest on the last. For doors {7:120, 9:300}, the first floor gives
		/// 120 and the last gives 300.
		/// </summary>
		private void UpdateGirlPos()
		{
			
			if (_floorsFrom >= _player.currentFloorID)
			{
				_currentFloor = getFloorById(_floorsFrom);
				float xPos = _currentFloor.getOpenedDoorPosition().x;
				
				if (xPos == 0)
				{
					int min = int.MaxValue;
					foreach(KeyValuePair<int, float> door in _currentFloor.doors)
					{
						min = System.Math.Min(min,door.Key);
					}

					xPos = _currentFloor.doors[min];
				}
				
				_player.updatePostion(new Vector3(xPos, _currentFloor.floorYPos, 0));
			}
			else 
			{
				_currentFloor = getFloorById(_floorsTo);
				float xPos = _currentFloor.getOpenedDoorPosition().x;
				
				if (xPos == 0)
				{
					int max = int.MinValue;
					foreach(KeyValuePair<int, float> door in _currentFloor.doors)
					{
						max = System.Math.Max(max, door.Key);
					}
					    
					xPos = _currentFloor.doors[max];
				}
                
				_player.updatePostion(new Vector3(xPos, _currentFloor.floorYPos, 0));
			}
		}
		
		#endregion

        #region input
        /// <summary>
        /// Ignored unless the state is WAIT. teleportationPlayer runs first and may replace
        /// _currentFloor and set DOWN_ON_STAIR, so the branches below see the state after the jump.
        /// </summary>
        public void onFloorClick(int id, float x)
		{
			if (_nextMoveType != NextMoveType.WAIT)
				return;
			
			setPointer(id, x);
			teleportationPlayer(id);
			// Same floor: walk to x and stop, unless the jump left the player on the stair above,
			// which must be descended first.
			if(_currentFloor != null && _currentFloor.id == id) // клик на текущий этаж есть
			{
				if (_nextMoveType == NextMoveType.DOWN_ON_STAIR)
				{
					_finishX = x;
					_finishFloorID = id;
					useStair();
				}	
				else
				{
					goToFloorPosition(x, true);
				}
			}
			else if(_currentFloor != null) // если текущий этаж есть но нажали другой, ищем лестницу до этого этажа
			{
				_finishFloorID = id;
				_finishX = x;
				
				if (_nextMoveType == NextMoveType.DOWN_ON_STAIR)
				{
					useStair();
				}
				else
				{
					goToStair(id);
				}
			}
			else if(_player.currentFloorID == -1 || _player.currentFloorID > _floorsTo) // если TO текущего этажа нет
			{
				_currentFloor = getFloorById(_floorsTo);
				_player.isAvailable = true;
				_player.updatePostion(new Vector3(_currentFloor.stairsPos.x, _currentFloor.floorYPos + _currentFloor.floorHeight));
				
				_nextMoveType = NextMoveType.DOWN_ON_STAIR;
				
				_finishFloorID = id;
				_finishX = x;
				
				useStair();
			}
			else if(_player.currentFloorID < _floorsFrom)
			{
				_currentFloor = getFloorById(_floorsFrom);
				_player.isAvailable = true;
				_player.updatePostion(new Vector3(150, _currentFloor.floorYPos));
				
				_finishFloorID = id;
				_finishX = x;

				goToFloorPosition(x, true);
			}
		}
		
		/// <summary>
		/// up is captured before the switch because each case overwrites _nextMoveType.
		/// </summary>
		private void useStair()
		{
			_setWaitAfterComplete = false;
			bool up = _nextMoveType == NextMoveType.UP_ON_STAIR;
			
			switch (_nextMoveType)
			{
				// ищем лестницу до этажа и переходим на этаж через эту лестницу
				case NextMoveType.DOWN_ON_STAIR: //DOWN
					// goToStair has already made the floor below the current floor, so descending
					// tweens onto that floor's y.
					_newY = _currentFloor.floorYPos;
					_nextMoveType = NextMoveType.STAIR_OUT_CURRENT_FLOOR;
					break;
				
				// ищем лестницу выше
				case NextMoveType.UP_ON_STAIR: //UP
					TFloor floor = getFloorById(_currentFloor.id + 1);
					if (floor != null)
					{
						_newY = floor.floorYPos;
						_nextMoveType = NextMoveType.STAIR_OUT_UP_FLOOR;
					}
					// level end, next map		
					else
					{
						// There is no floor above, so the navigator moves to the next map and no
						// tween is started.
						_mapNavigator.nextMap();
						return;
					}
					break;
			}
			
			// The stair tween keeps x at the stair and changes only y.
			_player.startTween(new Vector3(_currentFloor.stairsPos.x, _newY),  onTweenComplete); 
			_currentFloor.playStair(up);
		}
		
		/// <summary>
		/// Going down, the current floor becomes the one below and the player walks to that floor's
		/// stair x; going up, it walks to its own floor's stair x. The stair state is then run from
		/// onTweenComplete.
		/// </summary>
		private void goToStair(int id)
		{
			_nextMoveType = id < _currentFloor.id ? NextMoveType.DOWN_ON_STAIR : NextMoveType.UP_ON_STAIR;
			
			if (id < _currentFloor.id)
				_currentFloor = getFloorById(_currentFloor.id - 1);
			
			float posX = _currentFloor.stairsPos.x;      
			goToFloorPosition(posX);
		}
		
		/// <summary>
		/// If the player is already at x on the target floor, the move ends at once: WAIT, the
		/// pointer is hidden and the player stands idle. Otherwise the player faces the walk
		/// direction and tweens horizontally, keeping its y.
		/// </summary>
		public void goToFloorPosition(float x, bool nextWait = false)
		{
			if ((x == _player.currentPosition.x) && (_finishFloorID == _player.currentFloorID))
			{
				_nextMoveType = NextMoveType.WAIT;
				WindowModelHelper.safeCall(OnChanged, field_setPointerVisability, null, false);
                _player.updateAnimDirection(TPlayer.AnimationDirection.Idle, true);
                return;
			}
			
			_setWaitAfterComplete = nextWait;
			_newX = x;

            if (_newX != _player.currentPosition.x)
            {
                if (_newX > _player.currentPosition.x)
                {
                    _player.updateAnimDirection(TPlayer.AnimationDirection.Right, true);
                }
                else
                {
                    _player.updateAnimDirection(TPlayer.AnimationDirection.Left, true);
                }
            }
			
			_player.startTween(new Vector3(_newX, _player.currentPosition.y), onTweenComplete);
		}
		
		/// <summary>
		/// Records the end position on the current floor's line, ends the move if it was flagged,
		/// then runs the next step for the state.
		/// </summary>
		private void onTweenComplete()
		{
			_player.updateAnimDirection(TPlayer.AnimationDirection.Up, true);
			_player.currentPosition = new Vector3(_newX, _currentFloor.floorYPos);

			if (_setWaitAfterComplete)
            {
                _nextMoveType = NextMoveType.WAIT;
                WindowModelHelper.safeCall(OnChanged, field_setPointerVisability, null, false);
                _player.updateAnimDirection(TPlayer.AnimationDirection.Idle, true);
            }
				
			switch (_nextMoveType)
			{
				case NextMoveType.DOWN_ON_STAIR:
				case NextMoveType.UP_ON_STAIR:
					useStair();
					break;
				case NextMoveType.STAIR_OUT_CURRENT_FLOOR:
				case NextMoveType.STAIR_OUT_UP_FLOOR:
					stairOut();
					break;
				case NextMoveType.WAIT:
					// In WAIT the stored callback runs once if needOpenLevel allows it; otherwise
					// the flag is reset and the callback is dropped.
					if(_onGoToLevel != null && needOpenLevel)
					{
						_onGoToLevel();
						_onGoToLevel = null;
					}
					else
					{
						needOpenLevel = true;
						_onGoToLevel = null;
					}
					break;
			}
		}

		/// <summary>
		/// Returns the floor two steps from the target toward the player, clamped to the range.
		/// With floors 1..10 and the player on 9, target 3 gives 5; with the player on 1, target 8
		/// gives 6, and target 2 gives 0, clamped to 1.
		/// </summary>
		private int getNeighboringFloorID(int id)
		{
			int floor;
			if(this._player.currentFloorID > id)
			{
				floor = id + 2;
				if(floor > _floorsTo)
				{
					floor = _floorsTo;
				}
			}
			else
			{
				floor = id - 2;
				if (floor < _floorsFrom)
				{
					floor = _floorsFrom;
				}
			}

			return floor;
		}

		/// <summary>
		/// Linear search over the map's locations; null when no id matches.
		/// </summary>
		public TLocation getLocationById(int id) {
			foreach (TLocation loc in _map.locations)
				if (loc.id == id)
					return loc;
			
			return null;
			
		}

        #endregion

        #region update state

		/// <summary>
		/// Refreshes each floor's stair state, then optionally opens a level. minId caps how far
		/// the player may go: last floor maxLevel 40, user level 25, post block 30 and unlock block
		/// 28 give 25, so goToLevel 20 is opened and centred.
		/// </summary>
		public void updateState(bool needGoToLevel)
		{
            foreach (TFloor zone in _zones)
            {
                zone.checkStairState();
            }

            // open last active location if needGoToLevel - TRUE
            if (needGoToLevel)
            {
	            var minId = Mathf.Min(
		            _zones[_zones.Count-1].maxLevel, 
		            _user.level, 
		            _user.postBlockLevel,
		            _user.unlockBlockLevel
	            );
	            if (goToLevel <= minId)
	            {
		            TLocation lastLocation = getLocationById(goToLevel);
		            if (lastLocation != null)
		            {
			            lastLocation.fakePressOnLocation();
			            _mapNavigator.centerOnLevel(lastLocation);
		            }
	            }
	            else if (minId == _user.unlockBlockLevel && _unlocksAll.activedUnlock != null && _currentFloor != null)
	            {
		            this.onFloorClick(_currentFloor.id, _currentFloor.stairsPos.x);
	            }
            }
		}

		#endregion
		
		#region util
		/// <summary>
		/// Index 0 is the floor with id floorsFrom, following the order used in init.
		/// </summary>
		public TFloor getFloorByIndex(int index) {
			return _zones[index];
		}
		public TFloor getFloorById(int id)
		{
			foreach (var floor in _zones)
			{
				if (floor.id == id)
				{
					return floor;
				}
			}

			return null;
		}


		/// <summary>
		/// Returns null for a null location or when no floor holds it.
		/// </summary>
		public TFloor getFloorByLevel(TLocation location)
		{
			if (location != null)
			{
				foreach (var floor in _zones)
				{
					if (floor.isFloorLevel(location))
					{
						return floor;
					}
				}
			}

			return null;
		}

        /// <summary>
        /// Ignored unless the state is WAIT. If the player already stands at the level's door, the
        /// callback runs directly, honouring needOpenLevel. Otherwise it is stored and the move
        /// goes through onFloorClick, or through useStair if the jump left the player on a stair to
        /// descend.
        /// </summary>
        public void gotoLevel(TLocation location, System.Action onMove = null)
		{
			if (_nextMoveType != NextMoveType.WAIT)
				return;

            TFloor newFloorData = getFloorByLevel(location);
            teleportationPlayer(getFloorByLevel(location).id);
            float doorX = newFloorData.getDoorPositionByLocationId(location.id);
			
            if (_nextMoveType == NextMoveType.WAIT)
            {
                if (doorX == _player.currentPosition.x && newFloorData.id == _player.currentFloorID)
                {
	                if (onMove != null && needOpenLevel)
	                {
		                onMove();
	                }
	                else
	                {
		                needOpenLevel = true;
	                }
                }
                else
                {
                    _onGoToLevel = onMove;
                    TFloor newFloor = getFloorByLevel(location);
                    onFloorClick(newFloor.id, doorX);
                }
            }

            else if (_nextMoveType == NextMoveType.DOWN_ON_STAIR)
            {
                _finishX = doorX;
                _finishFloorID = getFloorByLevel(location).id;
                _onGoToLevel = onMove;
                useStair();
            }
        }

		#endregion

		#region priv
		/// <summary>
		/// Ends one stair tween: the stair animation stops, and after an up climb the current floor
		/// becomes the floor above.
		/// </summary>
		private void stairOut() // конец пути, отходим от лестницы
        {
			var oldX = _currentFloor.stairsPos.x;
            _currentFloor.stopStair();
            
            switch (_nextMoveType)
            {
                case NextMoveType.STAIR_OUT_UP_FLOOR:
                    _currentFloor = getFloorById(_currentFloor.id + 1);
                    break;
            }

            // No floor to step onto: the player is marked off the floors with id -1 and the
            // navigator is told the target floor.
            if (_currentFloor == null)
            {
                _nextMoveType = NextMoveType.WAIT;            
                WindowModelHelper.safeCall(OnChanged, field_setPointerVisability, null, false);
                _player.currentFloorID = -1;
                _mapNavigator.onClickGoToFloor(_finishFloorID, -1);
                return;
            }

            _player.currentPosition = new Vector3(oldX, _currentFloor.floorYPos);
            _player.currentFloorID = _currentFloor.id;

            if (_finishFloorID != -1)
            {
                if (_finishFloorID == _currentFloor.id)
                {
                    _player.currentPosition = new Vector3(_player.currentPosition.x, _currentFloor.floorYPos);
                    goToFloorPosition(_finishX, true);
                    _finishFloorID = -1;
                }
                else
                {
                    // The id passed only steers goToStair's comparison: current id minus 1 makes
                    // it descend, the current id makes it climb.
                    goToStair(_finishFloorID < _currentFloor.id ? _currentFloor.id - 1 : _currentFloor.id);
                }
            }
        }
	
		
		/// <summary>
		/// For escalators, oldVal is the escalator's floor id. A player at or below that floor
		/// targets the floor above (escalator on 4, player on 3, target 5); a player higher up
		/// targets the escalator's floor.
		/// </summary>
		void onInnerObjectsClicked(string field, object oldVal, object newVal)
		{
			switch (field)
			{
	            case "OnClickEscalator":
				
					var pos = (Vector3)newVal;
					var floorId = (int)oldVal;

					onFloorClick(_player.currentFloorID <= floorId ? floorId + 1 : floorId, pos.x);
					break;
				
				case "OnClickFloor":

					pos = (Vector3)newVal;
					onFloorClick((int)oldVal, pos.x);
					break;
			}
		}
		
		void setPointer(int id, float x)
		{
			WindowModelHelper.safeCall(OnChanged, field_setPointerPosition, id, x);
		}
		
		/// <summary>
		/// Jumps only when there is no current floor or the target is more than two floors away.
		/// The player lands on the neighbouring floor from getNeighboringFloorID. From below, it is
		/// placed mid-stair on that floor. Near the top and coming from above, it goes onto the
		/// stair above and is set to descend. Otherwise it lands at the stair mid-width one floor
		/// height up, or at x 0 when no floor lies below.
		/// </summary>
		void teleportationPlayer(int floorID)
		{
			var neighboring = -1;
			if (_currentFloor == null || Math.Abs(floorID - _currentFloor.id) > 2)
			{
				neighboring = getNeighboringFloorID(floorID);
				_currentFloor = getFloorById(neighboring);

				_player.isAvailable = false;
				Vector3 position;
				if(floorID > neighboring)
				{
					position = _player.currentPosition;
					position.x = _currentFloor.stairsPos.x + _currentFloor.stairWidth / 2.0f;
					position.y = _currentFloor.stairsPos.y;
					_player.updatePostion(position);
				}
				else if (floorID >= _floorsTo - 1 && floorID < _player.currentFloorID)
				{
					position = _player.currentPosition;
					position.x = _currentFloor.stairsPos.x;
					position.y = _currentFloor.floorYPos + _currentFloor.floorHeight;
					_player.updatePostion(position);
					_nextMoveType = NextMoveType.DOWN_ON_STAIR;
				}
				else
				{
					TFloor topFloor = getFloorById(neighboring - 1);
					position = _player.currentPosition;
					if(topFloor != null)
					{
                        position.x = _currentFloor.stairsPos.x + _currentFloor.stairWidth / 2.0f;
                        position.y = _currentFloor.floorYPos + _currentFloor.floorHeight;
					}
                    else
                    {
                        position.x = 0;
                        position.y = TPlayer.PLAYER_FLOOR_OFFSET;
                    }
                    _player.updatePostion(position);
                }

                _player.currentFloorID = _currentFloor.id;
                _player.isAvailable = true;
			}
		}

		/// <summary>
		/// Returns the id of the last active floor in list order, or -1 when none is active.
		/// </summary>
		public int getLastFloorId()
		{
			int id = -1;
			for (int i=0; i < _zones.Count; i++)
			{
				if(_zones[i] != null && _zones[i].isActive)
                { 
					id = _zones[i].id;
				}
			}

			return id;
		}
		#endregion
	}

}
