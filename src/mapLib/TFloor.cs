/*
 * Models one floor of the map for an observable view. After construction, Zenject injects the
 * fields and calls `init`, which reads this floor's `minLevel`, `maxLevel` and `bonusLevel` from
 * the `"floors"` XML entry whose id matches, then evaluates stair state from the user's level.
 * Geometry fields such as sizes, y position, door x positions and stairs position are written from
 * outside, by `TFloorView.connect`. Property setters and the play, stop and click methods report
 * through `OnChanged` using the `field_` name constants. Click events pass only while the player
 * may move in this floor.
 */
using System;
using System.Collections.Generic;
using Engine;
using mapLib;
using UnityEngine;
using Zenject;

namespace mapLib
{
    public class TFloor : IObservable
    {
        private readonly TPlayerZonesController _controller;

        public int id;
        public int minLevel, maxLevel, bonusLevel;
        public Vector2 stairsPos;
        public float floorHeight;
        public float floorWidth, stairWidth, floorYPos, doorActiveX;
        /// <summary>
        /// Maps a location id to a door x position. It is filled by `TFloorView` with one entry per
        /// id.
        /// </summary>
        public Dictionary<int, float> doors;
        public static string NAME = "TFloor";

        [Inject] private Xmls.GameXmlWrapper _gameXml;
        [Inject] private ILog _log;
        [Inject] private Models.IMUser _user;
        private TMap _map;

        public Action<string, object, object> OnChanged { get; set; }

        public TFloor(TPlayerZonesController controller, TMap map, int id)
        {
            _controller = controller;

            this.id = id;
            doors = new Dictionary<int, float>();

            _map = map;
        }

        [Inject]
        public void init()
        {
            // The node is looked up by matching its `"id"` attribute to this floor's id.
            System.Xml.XmlNode node = utils.XmlDataAdapter.findChild(_gameXml["floors"], x =>
                utils.XmlDataAdapter.attrAsInt(x, "id", false) == id);

            minLevel = utils.XmlDataAdapter.attrAsInt(node, "minLevel", false);
            maxLevel = utils.XmlDataAdapter.attrAsInt(node, "maxLevel", false);
            bonusLevel = utils.XmlDataAdapter.attrAsInt(node, "bonusLevel", false);

            checkStairState();
        }

        public void playStair(bool up)
        {
            WindowModelHelper.safeCall(OnChanged, field_OnPlayEscalator, null, up);
        }

        public void stopStair()
        {
            WindowModelHelper.safeCall(OnChanged, field_OnStopEscalator, null, null);
        }

        /// <summary>
        /// A bonus location matches only `bonusLevel` exactly. Other locations match the inclusive
        /// range, so with min 1 and max 15 both 1 and 15 belong to the floor.
        /// </summary>
        public bool isFloorLevel(TLocation location)
        {
            if (location.isBonusLevel)
                return location.id == bonusLevel;

            return location.id >= minLevel && location.id <= maxLevel;
        }

        /// <summary>
        /// The floor is active once the user reaches `minLevel`. Stairs show once the user is past
        /// `maxLevel`, except when `maxLevel` is 477 and the user level is 478. Movement uses the
        /// smallest of `level`, `postBlockLevel` and `unlockBlockLevel` from
        /// `app.Game.instance.user`. For example, 30, 25 and 40 give 25, which allows min 10 and
        /// max 20 but not max 26.
        /// </summary>
        public void checkStairState()
        {
            isActive = minLevel <= _user.level;
            if(maxLevel == 477 && _user.level == 478)
                isStairsVisible = false;
            else
                isStairsVisible = maxLevel < _user.level;

            int playerLevel = Mathf.Min(app.Game.instance.user.level,
                app.Game.instance.user.postBlockLevel,
                app.Game.instance.user.unlockBlockLevel);

            _canMoveInFloor = maxLevel < playerLevel && minLevel <= playerLevel;
        }

        #region events processing

        /// <summary>
        /// The floor id travels in the old-value slot and the position in the new-value slot of
        /// `OnChanged`.
        /// </summary>
        public void OnClickEscalator(int id, Vector3 position)
        {
            if (!_canMoveInFloor)
                return;

            WindowModelHelper.safeCall(OnChanged, field_OnClickEscalator, id, position);
        }

        public void OnClickFloor(int id, Vector3 position)
        {
            if (!_canMoveInFloor)
                return;

            WindowModelHelper.safeCall(OnChanged, field_OnClickFloor, id, position);
        }

        #endregion

        #region managed props

        private Vector2 _pointerPosition;

        /// <summary>
        /// Each set raises `OnChanged` with the old and new positions, even when the value is
        /// unchanged.
        /// </summary>
        public Vector2 OnChagePointerPosition
        {
            get { return _pointerPosition; }
            set
            {
                Vector2 oldVal = _pointerPosition;
                _pointerPosition = value;
                WindowModelHelper.safeCall(OnChanged, field_OnChagePointerPosition, oldVal, _pointerPosition);
            }
        }

        public const string field_OnPlayEscalator = "OnPlayEscalator";

        public const string field_OnStopEscalator = "OnStopEscalator";
        public const string field_OnClickEscalator = "OnClickEscalator";
        public const string field_OnClickFloor = "OnClickFloor";
        public const string field_OnChagePointerPosition = "OnChagePointerPosition";

        private bool _isActive;
        public const string field_isActive = "isActive";

        /// <summary>
        /// Every set raises `OnChanged`, including when the value is the same.
        /// </summary>
        public bool isActive
        {
            get => _isActive;
            set
            {
                bool oldVal = _isActive;
                _isActive = value;
                WindowModelHelper.safeCall(OnChanged, field_isActive, oldVal, _isActive);
            }
        }
        
        private bool _isStairsVisible;
        public const string field_isStairsVisible = "isStairsVisible";

        /// <summary>
        /// Every set raises `OnChanged`. `TFloorView` casts `newVal` to a bool to show or hide the
        /// escalator.
        /// </summary>
        public bool isStairsVisible
        {
            get => _isStairsVisible;
            set
            {
                bool oldVal = _isStairsVisible;
                _isStairsVisible = value;
                WindowModelHelper.safeCall(OnChanged, field_isStairsVisible, oldVal, _isStairsVisible);
            }
        }
        
        #endregion

        #region logic

        /// <summary>
        /// Stays true until `checkStairState` runs, so clicks pass before that.
        /// </summary>
        private bool _canMoveInFloor = true;
        #endregion

        #region helpers 
        /// <summary>
        /// `doorActiveX` is 0 when no door was active at connect time.
        /// </summary>
        public Vector3 getOpenedDoorPosition()
        {
            return new Vector3(doorActiveX, floorYPos);
        }

        /// <summary>
        /// This is a linear scan of `doors`. A missing id returns 0, which cannot be told apart
        /// from a door at x 0.
        /// </summary>
        public float getDoorPositionByLocationId(int locationId)
        {
            foreach (var d in doors)
                if (d.Key == locationId)
                    return d.Value;

            return 0;
        }

        #endregion
    }
}
