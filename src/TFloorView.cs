/*
 * Binds one floor object in the scene to its `mapLib.TFloor` model. `Awake` collects the child
 * click receiver, escalator, doors, camera and the floor's size. `connect` must run after `Awake`:
 * it pushes that geometry into the model and subscribes to the model's change events. Touches on
 * the floor and the escalator are turned into positions in the parent's local space and passed to
 * the model, which decides whether to raise them. Escalator play, stop and visibility events from
 * the model drive the escalator back in the view.
 */
using Engine;
using Engine.Bindings;
using mapLib;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class TFloorView : MonoBehaviour, ISourceProvider
{
    /// <summary>
    /// Filled once in `Awake`. `getActiveDoorPos` reads these doors to publish their x positions to
    /// the model.
    /// </summary>
    private Door[] doors;
    private const string SCENE_OBJECT__TOUCHAREA = "touchArea";
    private ClickReciever touchFloorListener;
    private mapLib.TFloor _floor;
    /// <summary>
    /// Stays at -1 until `connect` runs. It sets the floor's vertical slot in `_position`.
    /// </summary>
    private int _index = -1;
    private Escalator _escalator;
    private float _height;
    private float _width;
    private Vector2 _position;
    private RectTransform mapRect;

    private Camera _mainCamera;
    private Vector3 mousePosition;

    [Inject] private ILog _log;

    public int index => _index;

    public bool IsActive => _floor.isActive;


    private void Awake()
    {
        touchFloorListener = gameObject.GetComponentInChildren<ClickReciever>();
        touchFloorListener.objectToPass = this;
        touchFloorListener.onClick.AddListener(OnFloorClicked);
        _height = gameObject.transform.GetComponent<RectTransform>().GetHeight();
        _width = gameObject.transform.GetComponent<RectTransform>().GetWidth();
        _escalator = gameObject.transform.GetComponentInChildren<Escalator>();
        _escalator.onClickAction += OnEscalatorClicked;

        _mainCamera = GameObject.Find("Camera").GetComponent<Camera>();
        doors = gameObject.transform.GetComponentsInChildren<Door>();
    }

    /// <summary>
    /// Calls before `Awake` would hit null components. The y position stacks floors by index, for
    /// example height 300 and index 2 give 600 plus `TPlayer.PLAYER_FLOOR_OFFSET`. The handler is
    /// removed before it is added, so calling `connect` again leaves exactly one subscription.
    /// </summary>
    public void connect(mapLib.TFloor floor, int index)
    {
        _floor = floor;
        _index = index;
        _floor.floorHeight = _height;
        _floor.floorWidth = _width;
        _floor.doorActiveX = getActiveDoorPos();
        var escalatorTouchArea = _escalator.instance.transform.Find(SCENE_OBJECT__TOUCHAREA).gameObject;
        _escalator.instance.SetActive(_floor.isStairsVisible);
        _floor.stairWidth = escalatorTouchArea.transform.GetWidth();
        _position = new Vector2(0f, (_height * _index) + TPlayer.PLAYER_FLOOR_OFFSET);
        _floor.floorYPos = _position.y;
        _floor.stairsPos = getStairsPosition();

        _floor.OnChanged -= OnUpdate;
        _floor.OnChanged += OnUpdate;
    }

    /// <summary>
    /// Each door's x is taken in the parent's local space and shifted by half the parent's width.
    /// If several doors are active, the last one in child order wins. `_floor.doors` keeps the
    /// first x stored for each `locationId`, so duplicates and later reconnects do not overwrite
    /// it. The result is 0 when no door is active.
    /// </summary>
    private float getActiveDoorPos()
    {
        float doorPos = 0f;
        float doorXPos = 0f;
        float _; 

        float parentWidth = gameObject.transform.parent.GetWidth() * 0.5f;

        for (int i = 0; i < doors.Length; i++)
        {
            doorXPos = gameObject.transform.parent.InverseTransformPoint(doors[i].transform.position).x + parentWidth;
            if (doors[i].isActiveNoBonus())
            {
                doorPos = doorXPos;
            }

            if (!_floor.doors.TryGetValue(doors[i].locationId, out _))
            {
                _floor.doors.Add(doors[i].locationId, doorXPos);
            }
        }

        return doorPos;
    }

    private void OnEscalatorClicked(bool isDown, PointerEventData eventData, object passedObject)
    {
        // Escalator.OnClicked calls this only on release.
        _floor.OnClickEscalator(_floor.id, getStairsPosition());
    }

    /// <summary>
    /// Acts only on release, but it converts `pressPosition`, where the touch began. The y value is
    /// the floor's own y, not the touch y.
    /// </summary>
    private void OnFloorClicked(bool isDown, PointerEventData eventData, object passedObject)
    {
        if (!isDown)
        {
            mousePosition = _mainCamera.ScreenToWorldPoint(eventData.pressPosition);
            _floor.OnClickFloor(_floor.id,
                new Vector3(gameObject.transform.parent.InverseTransformPoint(mousePosition).x, _position.y));
        }
    }

    private void OnDestroy()
    {
        touchFloorListener.onClick.RemoveListener(OnFloorClicked);
        _escalator.onClickAction -= OnEscalatorClicked;
        
        // `_floor` is still null here if `connect` was never called.
        if (_floor != null)
            _floor.OnChanged -= OnUpdate;
    }

    /// <summary>
    /// Only the three escalator fields are handled, and `newVal` must be a bool for two of them.
    /// Other fields are ignored.
    /// </summary>
    private void OnUpdate(string field, object oldVal, object newVal)
    {
        switch (field)
        {
            case mapLib.TFloor.field_OnPlayEscalator:
                _escalator.play((bool) newVal);
                break;
            case mapLib.TFloor.field_OnStopEscalator:
                _escalator.stop();
                break;
            case mapLib.TFloor.field_isStairsVisible:
                _escalator.instance.SetActive((bool) newVal);
                break;
        }
    }


    /// <summary>
    /// The x value is measured from the left edge of the map's rect. For example, a width of 1000
    /// and an escalator local x of -120 give 380. This call also caches `mapRect`.
    /// </summary>
    private Vector3 getStairsPosition()
    {
        mapRect = gameObject.transform.parent.transform.GetComponent<RectTransform>();

        var x = mapRect.rect.width / 2 + _escalator.gameObject.transform.localPosition.x;
        var y = _position.y;
        return new Vector3(x, y);
    }

    public object getSource(string name)
    {
        return name == mapLib.TFloor.NAME ? _floor : null;
    }
}
