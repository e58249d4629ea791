/*
 * Drives a vertical floor picker with friend avatars for the building map. Each enable
 * re-subscribes to the navigation model and to logout, hides avatars and pointers, creates the
 * connecting `LineRenderer`, and hides the labels. When the model reports `"setAvatarsInfo"` with
 * a user list, `init` fills the avatars, wires the touch zone, derives the per-floor interval from
 * the zone height, and lays out a pointer and connector for each avatar. While the zone is
 * pressed, `Update` follows the pointer's y, clamped to the zone, and updates the floor labels and
 * line. Release navigates through `TMapNavigator` to the chosen floor. Clicking an avatar also
 * navigates.
 */
using System;
using System.Collections.Generic;
using Engine;
using Models;
using Social;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Zenject;

namespace mapLib
{
    public class TBuildingNavigationView : MonoBehaviour, IObservable
    {
        [Inject] private ILog _log;
        [Inject] private TBuildingNavigation _buildingNavigator;
        [Inject] private TMapNavigator _mapNavigator;

        /// <summary>
        /// `pointers` is indexed in step with `avatars`, so it needs at least as many entries.
        /// </summary>
        public TBuildingAvatarView[] avatars;
        public GameObject[] pointers;
        public GameObject touchZone;
        public GameObject currentFloorNum;
        public GameObject floorNum;
        public GameObject pointsLine;

        public Action<string, object, object> OnChanged { get; set; }

        private List<BaseUser> _users;
        private ClickReciever touchFloorListener;
        private Text _currentFloorNumTF, _floorNumTF;

        private bool _onClick;
        private bool _allowTrackingCoordinates;

        private int _currentFloor;
        /// <summary>
        /// `_floorInterval` is the zone height divided by the floor count. `_savedY` holds the
        /// dragged label's y at release, for `fakeOnOver`.
        /// </summary>
        private float _floorInterval, _defaultXPos, _touchZoneHeight, _savedY;
        private Camera _mainCamera;

        private LineRenderer lineRenderer;
        private GameObject dashedLineGO;
        private Vector3[] positions;
        private Vector3 mousePosition;

        private void Start()
        {
            _mainCamera = GameObject.Find("Camera").GetComponent<Camera>();
        }

        private void OnEnable()
        {
            // Subscribed on every enable. Any earlier subscription is removed first, so each handler
            // is held once.
            _buildingNavigator.OnChanged -= setAvatarsInfo;
            SocialManager.OnLogout -= onLogout;
            _buildingNavigator.OnChanged += setAvatarsInfo;
            SocialManager.OnLogout += onLogout;

            initAvatarsAndPointers();
            drawDashedLine();
            onOut();
        }

        /// <summary>
        /// Null entries are skipped here, and a null avatar does not stop its pointer from being
        /// hidden.
        /// </summary>
        private void initAvatarsAndPointers()
        {
            for (int i = 0; i < avatars.Length; i++)
            {
                if (avatars[i] != null)
                {
                    avatars[i].OnChanged -= onAvatarClick;
                    avatars[i].OnChanged += onAvatarClick;
                    avatars[i].gameObject.SetActive(false);
                }
                    
                if (pointers[i] != null)
                {
                    pointers[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only the `"setAvatarsInfo"` field is handled, and its second argument must be a
        /// `List&lt;BaseUser&gt;`.
        /// </summary>
        private void setAvatarsInfo(string field, object listUsers, object arg3)
        {
            switch (field)
            {
                case "setAvatarsInfo":
                    _users = (List<BaseUser>) listUsers;
                    init();
                    break;
            }
        }

        /// <summary>
        /// Avatars beyond the number of users are hidden along with their pointers. An avatar with
        /// a user takes that user's `currentFloor`, and `createLines` reads it later to place
        /// pointers.
        /// </summary>
        private void init()
        {
            int i = 0;
            foreach (var a in avatars)
            {
                if (i < _users.Count)
                {
                    a.gameObject.SetActive(true);
                    a.setData(_users[i]);
                    a.floor = _users[i].currentFloor;
                }
                else
                {
                    a.gameObject.SetActive(false);
                    pointers[i].SetActive(false);
                }

                i++;
            }

            touchFloorListener = touchZone.transform.GetComponent<ClickReciever>();
            touchFloorListener.objectToPass = this;
            // Any earlier listener is removed first, so a release calls onClick once.
            touchFloorListener.onClick.RemoveListener(OnDownUpZoneHandler);
            touchFloorListener.onClick.AddListener(OnDownUpZoneHandler);
            var touchZoneRect = touchZone.transform.Find("icon").gameObject.transform.GetComponent<RectTransform>();
            // For example, a zone height of 500 with 5 floors gives an interval of 100 per floor.
            _floorInterval = touchZoneRect.GetHeight() / _buildingNavigator.floorsCount;
            _defaultXPos = floorNum.transform.localPosition.x;
            _touchZoneHeight = touchZoneRect.GetHeight();
            _currentFloorNumTF = currentFloorNum.transform.GetComponentInChildren<Text>();
            _floorNumTF = floorNum.transform.GetComponentInChildren<Text>();
            _currentFloorNumTF.text = _buildingNavigator.currentFloorNumber.ToString();
            onOut();
            createLines();
        }

        /// <summary>
        /// Press starts tracking in `Update`. Release stops tracking, stores the label's y, hides
        /// the labels and navigates.
        /// </summary>
        private void OnDownUpZoneHandler(bool isDown, PointerEventData eventData, object passedObject)
        {
            if (isDown)
            {
                _allowTrackingCoordinates = true;
            }
            else
            {
                _allowTrackingCoordinates = false;
                _savedY = floorNum.transform.localPosition.y;
                onOut();
                onClick();
            }
        }

        /// <summary>
        /// Reading this property also overwrites `mousePosition` as a side effect.
        /// </summary>
        private Vector3 currentPosition =>
            mousePosition = _mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

        private void Update()
        {
            if (_allowTrackingCoordinates)
            {
                // Only the y value follows the pointer, converted into the label parent's local
                // space. The x value stays at the label's original x.
                floorNum.transform.localPosition =
                    new Vector3(_defaultXPos, floorNum.transform.parent.InverseTransformPoint(currentPosition).y);

                // Keeps the label inside the zone, from 0 up to `_touchZoneHeight`.
                if (floorNum.transform.localPosition.y < 0)
                    floorNum.transform.localPosition = new Vector3(_defaultXPos, 0f);
                else if (floorNum.transform.localPosition.y > _touchZoneHeight)
                    floorNum.transform.localPosition = new Vector3(_defaultXPos, _touchZoneHeight);

                onOver(floorNum.transform.localPosition.y);
            }
        }

        /// <summary>
        /// This maps a y value in the zone to a one-based floor number. With height 500, interval
        /// 100 and 5 floors, y 430 gives diff 0 and floor 5, y 250 gives diff 2 and floor 3, and y
        /// 0 gives floor 0. `onClick` later clamps that 0 case to floor id 0.
        /// </summary>
        private void showFloor(float y)
        {
            var diff = (int) ((_touchZoneHeight - y) / _floorInterval);
            _currentFloor = _buildingNavigator.floorsCount - diff;
            _floorNumTF.text = _currentFloor.ToString();
        }

        /// <summary>
        /// The line object is scaled by 100, so `onOver` divides label y values by 100 to match. A
        /// label at y 250 becomes 2.5 and renders back at 250.
        /// </summary>
        private void drawDashedLine()
        {
            positions = new Vector3[2];
            positions[0] = new Vector3(0f, 0f, 0f);
            positions[1] = new Vector3(0f, 0f, 0f);
            dashedLineGO = new GameObject();
            dashedLineGO.transform.SetParent(gameObject.transform);
            dashedLineGO.transform.localScale = new Vector3(100f, 100f);
            dashedLineGO.name = "dottedLine";
            dashedLineGO.transform.localPosition = Vector3.zero;
            dashedLineGO.AddComponent<LineRenderer>();
            lineRenderer = dashedLineGO.GetComponent<LineRenderer>();
            lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
            lineRenderer.useWorldSpace = false;
            lineRenderer.sortingOrder = 1;
            lineRenderer.receiveShadows = false;
            lineRenderer.alignment = LineAlignment.TransformZ;
            lineRenderer.shadowCastingMode = ShadowCastingMode.Off;
            lineRenderer.startColor = Color.black;
            lineRenderer.endColor = Color.black;
            lineRenderer.startWidth = 0.03f;
            lineRenderer.endWidth = 0.03f;
            lineRenderer.positionCount = positions.Length;
            lineRenderer.SetPositions(positions);
        }

        /// <summary>
        /// A `newY` of -1 means the last saved release y is used instead of a live drag position.
        /// The current-floor label goes to the height minus the floors above it. For example, shown
        /// id 2 becomes floor 3, and 500 - (5 - 3) * 100 = 300. The z nudge of 0.1 on both line
        /// ends keeps the line slightly in front along z.
        /// </summary>
        private void onOver(float newY)
        {
            var showedFloor = _mapNavigator.getShowedFloorID() + 1;
            _currentFloorNumTF.text = showedFloor.ToString();
            float newCurrentFloorPos = _touchZoneHeight - (_buildingNavigator.floorsCount - showedFloor) * _floorInterval;
            currentFloorNum.transform.localPosition = new Vector3(_defaultXPos, newCurrentFloorPos);
            showFloor(newY != -1 ? newY : _savedY);
            floorNum.SetActive(true);
            currentFloorNum.SetActive(true);
            pointsLine.SetActive(false);
            positions[0] = new Vector3(0f, currentFloorNum.transform.localPosition.y / 100f, 0) + Vector3.forward * .1f;
            positions[1] = new Vector3(0f, floorNum.transform.localPosition.y / 100f, 0) + Vector3.forward * .1f;
            if (lineRenderer != null)
            {
                lineRenderer.SetPositions(positions);
            }
        }

        /// <summary>
        /// Collapsing both points to zero hides the line without disabling it. The null check
        /// covers calls made before `drawDashedLine` has run.
        /// </summary>
        private void onOut()
        {
            floorNum.SetActive(false);
            currentFloorNum.SetActive(false);
            pointsLine.SetActive(false);
            if (lineRenderer != null)
            {
                positions[0] = positions[1] = Vector3.zero;
                lineRenderer.SetPositions(positions);
            }
        }

        private void createLines()
        {
            float pointerNewPos = _touchZoneHeight - (_buildingNavigator.floorsCount - _mapNavigator.getShowedFloorID()) * _floorInterval;
            GameObject lineFrom;
            int i = 0, nearUserFloor = -1;
            float prevPointerPos = 0, currentMinPointerPos = float.MaxValue;
            // The pointer height sets the minimum vertical gap between stacked pointers.
            float pointerHeight = pointers[i].transform.GetComponent<RectTransform>().sizeDelta.y;
            Vector3 pointerPos;
            foreach (TBuildingAvatarView a in avatars)
            {
                if (a.gameObject.activeSelf)
                {
                    if (a.floor != -1)
                    {
                        pointers[i].SetActive(true);
                        pointerPos = pointers[i].gameObject.transform.localPosition;
                        // `a.floor` is zero-based here, while the pointer label shows `a.floor +
                        // 1`.
                        pointerPos.y = _touchZoneHeight - _floorInterval * (_buildingNavigator.floorsCount - a.floor);
                        // A pointer that would overlap the one placed before it is pushed above
                        // it. For example, with height 40, previous y 200 and new y 220, it moves
                        // to 240. While `prevPointerPos` is still 0, no push happens.
                        if (prevPointerPos > 0 && prevPointerPos + pointerHeight > pointerPos.y)
                        {
                            pointerPos.y = prevPointerPos + pointerHeight;
                        }

                        pointers[i].gameObject.transform.localPosition = pointerPos;
                        prevPointerPos = pointerPos.y;

                        if (pointerPos.y > currentMinPointerPos && a.floor != nearUserFloor)
                        {
                            pointerPos.y = currentMinPointerPos;
                        }

                        nearUserFloor = a.floor;
                        currentMinPointerPos = pointerPos.y;

                        pointers[i].transform.GetComponentInChildren<Text>().text = (a.floor + 1).ToString();

                        lineFrom = a.instance.transform.Find("lineHolder").gameObject;
                        var lineTo = pointers[i].transform.Find("lineTo").gameObject.transform;

                        // Both ends are measured in ancestor spaces to get the connector length.
                        // The angle comes from the world-space direction re-expressed in the
                        // pointer's local axes.
                        var localToPos = pointers[i].transform.parent.parent.parent
                            .InverseTransformPoint(pointers[i].transform.position);
                        var localFromPos = lineFrom.transform.parent.parent.parent.parent
                            .InverseTransformPoint(lineFrom.transform.position);
                        float lineLength = Vector3.Distance(localFromPos, localToPos);

                        Vector3 diff = pointers[i].transform.position - lineFrom.transform.position;
                        diff = pointers[i].transform.InverseTransformDirection(diff);
                        float rotZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                        lineTo.eulerAngles = new Vector3(0f, 0f, rotZ);

                        // The connector graphic is stretched along its local x to the measured
                        // length.
                        var lineSizeDelta = lineTo.GetComponent<RectTransform>().sizeDelta;
                        lineSizeDelta.x = lineLength;
                        lineTo.GetComponent<RectTransform>().sizeDelta = lineSizeDelta;
                    }
                    else
                    {
                        pointers[i].SetActive(false);
                    }
                }

                i++;
            }
        }

        public void changePlayerInfo()
        {
            _buildingNavigator.searchFriendsProgress();
        }

        /// <summary>
        /// Replays one hover after a release-triggered navigation, using `_savedY`, then clears the
        /// flag so later calls do nothing.
        /// </summary>
        public void fakeOnOver()
        {
            if (_onClick)
            {
                onOver(-1);
                _onClick = false;
            }
        }

        /// <summary>
        /// A true `arg3` returns to the last opened floor, using the x and y of the navigator's
        /// vector. Otherwise `floorId` must be a boxed int and is opened with -1 as the second
        /// argument.
        /// </summary>
        private void onAvatarClick(string fiend, object floorId, object arg3)
        {
            if ((bool) arg3)
            {
                Vector2 floorInfo = _mapNavigator.getLastOpenedFloorId();
                _mapNavigator.onClickGoToFloor((int) floorInfo.x, (int) floorInfo.y);
            }
            else
            {
                _mapNavigator.onClickGoToFloor((int) floorId, -1);
            }
        }

        /// <summary>
        /// `_currentFloor` is one-based from `showFloor`, so 1 is subtracted. A result below zero
        /// is raised to 0.
        /// </summary>
        private void onClick()
        {
            _onClick = true;
            var id = _currentFloor - 1;
            _mapNavigator.onClickGoToFloor(id < 0 ? 0 : id, -1);
        }

        /// <summary>
        /// Avatar click subscriptions are dropped here. They are restored by
        /// `initAvatarsAndPointers` on the next enable.
        /// </summary>
        private void onLogout()
        {
            int i = 0;
            foreach (TBuildingAvatarView a in avatars)
            {
                a.OnChanged -= onAvatarClick;
                a.gameObject.SetActive(false);
                pointers[i].SetActive(false);
                i++;
            }
        }

        private void OnDestroy()
        {
            _buildingNavigator.OnChanged -= setAvatarsInfo;
            foreach (TBuildingAvatarView a in avatars)
            {
                a.OnChanged -= onAvatarClick;
            }

            SocialManager.OnLogout -= onLogout;
        }
    }
}
