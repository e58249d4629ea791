/*
 * Binds the scene's doors, floors, player and pointer to a TMap model and moves the pointer in
 * response to model events. connect is the entry point: it subscribes to the player zone and
 * player data and connects every door and floor. It then sets up the security post, unlock view
 * and chef characters, places the player and raises OnMapLoaded. After that, pointer placement and
 * visibility arrive as string-keyed OnChanged events from the player zone and the player data.
 * Awake publishes the static instance and OnDestroy removes both subscriptions, so OnDestroy
 * expects connect to have run first.
 */
using System;
using app;
using Engine;
using UnityEngine;
using Models;
using Zenject;

namespace mapLib
{
	// представление карты
	public class TMapView : MonoBehaviour, IObservable
	{
		/// <summary>
		/// Raised through OnChanged at the end of connect, with the active floor's view index as
		/// the new value.
		/// </summary>
		public const string field_OnMapLoaded = "OnMapLoaded";
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so it points at the live map view only while one
		/// exists.
		/// </summary>
		public static TMapView instance;

		public SecurityGuard securityPost;                           
		public Door[] doors; 
		public Escalator[] escalators;                            
		public TFloorView[] floors;				
		public GameObject player;						
		public GameObject pointer;						

		[Inject] private ILog _log;
		[Inject] private TPlayer playerData;
		[Inject] private readonly IUnlocksAll _unlocksAll;
		[Inject] private readonly TMapNavigator _mapNavigator;
		/// <summary>
		/// Filled by InitChiefHelpCharacters during connect; checkChiefReward reads it, so it must
		/// not be called before connect.
		/// </summary>
		[NonSerialized] ChefInMap[] chefsInMap;
		private TMap _map;
		private TPlayerView _player;
		private UnlockLocationView _unlockView;
		public System.Action<string, object, object> OnChanged { get; set; }

		public void connect(TMap map)
		{
			_map = map;
			_map.playerZone.OnChanged += onPlayerZoneChanged;

			_player = transform.GetComponentInChildren<TPlayerView>();
			_player.connect(this.playerData);
			playerData.OnChanged += onPlayerVisability;

			int locationsAmount = 0;
			int bonusLocationsAmount = 0;
			
			// Two counters walk the two source lists independently in door order: with doors
			// [normal, bonus, normal], door 0 gets locations[0], door 1 gets _bonusLevel[0] and
			// door 2 gets locations[1].
			for (int i = 0; i < doors.Length; i++)
			{
				Door door = doors[i];
				if (door.isBonus){door.connect(TMap._bonusLevel[bonusLocationsAmount]);
					bonusLocationsAmount++;}
				else{door.connect(map.locations[locationsAmount]);
					locationsAmount++;}				
			}
			
			// Floor view i is paired with the zone controller's i-th floor, so the floors array
			// must be ordered like the controller's zones, from floorsFrom upward.
			for (int i = 0; i < floors.Length; i++)
				floors[i].connect(map.playerZone.getFloorByIndex(i), i);						
								
			InitSecurityPosts();

			initUnlocks();
			InitChiefHelpCharacters();

			// The start position must be set before the floor index is read, because setting it
			// updates the player's current floor id that getActiveFloorIndex looks up.
			_map.playerZone.setStartPlayerPosition();						
			var pos = getActiveFloorIndex();
			// The player object is shown only if at least one floor view reports IsActive.
			_player.gameObject.SetActive(CheckForLevelActive());
			WindowModelHelper.safeCall(OnChanged, field_OnMapLoaded, null, pos);
		}
		
		/// <summary>
		/// Returns on the first active floor; an empty floors array gives false.
		/// </summary>
		private bool CheckForLevelActive()
		{
			for (int i = 0; i < floors.Length; i++)
			{
				if (floors[i].IsActive)
				{
					return true;
				}
			}

			return false;
		}
		
		//Запрашиваем шефа помощника
		void InitChiefHelpCharacters ()
		{
			chefsInMap= gameObject.GetComponentsInChildren<ChefInMap>();
			
			Debug.Log("TMap InitChiefHelpCharacters");
			
			for (int i = 0; i < chefsInMap.Length; i++) 
			{
				// A chef gets the character whose id equals the chef's ID and whose IsFree is
				// false.
				MCharacter characters = TMap.characters.Find(m =>  m.IsFree == false && m.id == chefsInMap[i].ID );
				chefsInMap[i].SetModel(characters);
			}
		}
		
		/// <summary>
		/// Asks each chef in array order and stops at the first that grants a reward, so later
		/// chefs are not asked; with no chefs or no reward it returns false.
		/// </summary>
		public bool checkChiefReward (int level)
		{
			Debug.Log("TMapView checkChiefReward ");
			var result = false;
			
			for (int i = 0; i < chefsInMap.Length; i++)
			{
				
				 result = chefsInMap[i].getReward(level);
				if (result == true)
				{
					Debug.Log("getReward true");
					return true;
				}
			}
			return result;

		}

		private void InitSecurityPosts()
		{
			// Post data is loaded only when the map has an active post and the scene has a
			// security post; otherwise the post view is left untouched.
			if (_map.Posts.activePost != null && securityPost != null)
			{
				securityPost.SetPostData(_map.Posts.GetPost(securityPost.PostId));
			}
		}

		private void initUnlocks()
		{
			_unlockView = transform.GetComponentInChildren<UnlockLocationView>();

			// On the last map the unlock view is hidden instead of being connected to an unlock.
			if (!_mapNavigator.isLastMap)
			{
				// Registers an unlock for this map's id, connects the view to it, then refreshes
				// all unlocks against the user's level.
				_unlockView.connect(_unlocksAll.addUnlock(_map.id));
				_unlocksAll.updateUnlocks(app.Game.instance.user.level);
			}
			else
			{
				_unlockView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Converts the player's floor id into a floor view index; an unknown id gives 0.
		/// </summary>
		private int getActiveFloorIndex()
		{
			var currentFloorID = _map.playerZone.playerFloorID;
			int index = getActiveFloorIndexById(currentFloorID);			
			return index;
		}
		
		/// <summary>
		/// x starts at the matching floor's local x and then shifts by the door's local x, and y is
		/// the absolute local y of the floor's activeFloor child plus the player offset. Both
		/// branches of the x shift add the door's x: floor at 100 with a door at -30 gives 70, and
		/// with a door at 40 gives 140. A negative id returns the zero vector.
		/// </summary>
		private Vector3 openedDoorPosition(int locationId, int floorId)
		{			
			Vector2 openedPosition = new Vector2();
			Vector3 localPos;
			if(locationId >= 0 && floorId >= 0)
			{
				string activeFloor = "activeFloor";
				foreach (TFloorView floor in floors)
				{
					if (floorId == (floor.getSource(TFloor.NAME) as TFloor).id)
					{
						openedPosition.x = floor.transform.gameObject.transform.localPosition.x;
						openedPosition.y = Mathf.Abs(floor.transform.gameObject.transform.Find(activeFloor).transform.localPosition.y) + TPlayer.PLAYER_FLOOR_OFFSET;
						
						break;
					}
					
				}
				
				foreach (Door door in doors)
				{
					if (locationId == (door.getSource(TLocation.NAME) as TLocation).id)
					{
						localPos = door.transform.localPosition;
						openedPosition.x = (localPos.x < 0 ? openedPosition.x - Mathf.Abs(localPos.x) : openedPosition.x + localPos.x);
						break;
					}
					
				}
					
			}
			return openedPosition;
		}

		#region pointer

		/// <summary>
		/// For setPointerPosition the zone controller passes the floor id as prevVal and the x
		/// position as val.
		/// </summary>
		void onPlayerZoneChanged(string field, object prevVal, object val)//update point position
		{
            switch (field)
            {
                case "setPointerPosition":
                    {
                        setPointer((int)prevVal, (float)val);
                        break;
                    }
                case "setPointerVisability":
                    {
                        pointer.SetActive((bool)val);
                        break;
                    }
            }
		}

		/// <summary>
		/// Player data reports visibility changes, which show or hide the pointer.
		/// </summary>
		private void onPlayerVisability(string field, object prevVal, object val)
		{
			switch (field)
			{
				case "OnChangeVisibility":
					{
						pointer.SetActive((bool)val);
                        break;
                    }
            }
		}

		/// <summary>
		/// Does nothing if the pointer is missing or the floor id is unknown; y comes from the
		/// floor model's floorYPos, not from the view.
		/// </summary>
		void setPointer(int floorId, float xPosition)//update point position
		{
			if(pointer == null || getFloorById(floorId) == null)
				return;
		
			pointer.SetActive(true);

			float floorX = xPosition;
			float floorY = getFloorById(floorId).floorYPos;
			
			pointer.transform.localPosition = new Vector2(floorX, floorY);
		}
		#endregion
		
		
		#region util
		/// <summary>
		/// Returns the view index of the floor whose model id matches; no match also gives 0, the
		/// same as the first floor.
		/// </summary>
		public int getActiveFloorIndexById(int id = -1)
		{
			foreach (var floor in floors)
			{
				if (id == (floor.getSource(TFloor.NAME) as TFloor).id)
				{
					return floor.index;
				}
			}

			return 0;
		}
		/// <summary>
		/// Returns the floor model with the matching id, or null when none matches.
		/// </summary>
		public TFloor getFloorById(int id = -1)
		{
			foreach (var floor in floors)
			{
				TFloor data = floor.getSource(TFloor.NAME) as TFloor;
				if (id == data.id)
				{
					return data;
				}
			}
			return null;
		}
		#endregion

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			playerData.OnChanged -= onPlayerVisability;
			_map.playerZone.OnChanged -= onPlayerZoneChanged;
			instance = null;
		}
	}

}
