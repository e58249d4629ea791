/*
 * Binds a map door view to a location model. connect subscribes to the location's change events
 * and applies its door type and state, and each later doorState change replays the matching
 * animation. A click on the DoorData part plays a click sound and forwards to the location's press
 * handler. The location is also exposed to bindings under the name "TLocation".
 */
using mapLib;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using sound;
using utils;
using Engine.Bindings;

public class Door : NestedPrefab, ISourceProvider
{
  [Inject]
  readonly TSounds _tSounds;

  public int locationId
  {
    get
    {
      return _location.id;
    }
  }

  DoorData _doorImp;
  TLocation _location;

  public bool isBonus
  {
    get
    {
      return _doorImp.isBonus;
    }
  }

  public Transform transform
  {
    get
    {
      return gameObject.transform;
    }
  }

  public Transform transformNew
  {
    get
    {
      return _doorImp.transform;
    }
  }

  protected override void instanceUpdated() 
  {
    _doorImp = instance.GetComponent<DoorData>();
    _doorImp.init();
    _doorImp.OnDoorClicked += OnDoorClicked;
  }

  void OnDoorClicked()
  {
    _tSounds.PlaySound(SoundConstants.BTN_CLICK);
    _location.onPress();
  }

  public void connect(TLocation mapLocation)
  {
    _location = mapLocation;
    _location.OnChanged += OnChanged;
    refresh();
  }

  /// <summary>
  /// Unsubscribes from the old location before connecting the new one. It then refreshes the child
  /// activity bindings so they read the new source.
  /// </summary>
  public void reconnect(TLocation mapLocation)
  {
    _location.OnChanged -= OnChanged;
    connect(mapLocation);
    Engine.Bindings.ObjectActivityBinding[] bindings = gameObject.GetComponentsInChildren<Engine.Bindings.ObjectActivityBinding>();
    if (bindings == null)
      return;
    for (int i = 0; i < bindings.Length; i++)
    {
      bindings[i].refresh();
    }
  }

  public void OnDestroy()
  {
    if (_location != null)
    {
      _location.OnChanged -= OnChanged;
      _doorImp.OnDoorClicked -= OnDoorClicked;
    }
  }

  void refresh()
  {
    _doorImp.setLevelType(_location.doorType);
    setDoorAnim(_location.doorState);
  }

  void OnChanged(string field, object oldVal, object newVal)
  {
    switch (field)
    {
      case "doorState":
        setDoorAnim((int)newVal);
        break;
    }
  }

  public bool isActiveNoBonus()
  {
    return _location.doorState == 2 && !isBonus;
  }

  /// <summary>
  /// State 1 closes the door. State 2 opens it and shows the cursor unless it is a bonus door. Any
  /// other value changes nothing.
  /// </summary>
  void setDoorAnim(int state)
  {
    switch (state)
    {
      case 1:
        _doorImp.setClosed();
        break;
      case 2:
        _doorImp.playOpen();
        if(!isBonus)
          _doorImp.showCursor();
        break;
    }
  }

  public object getSource(string name)
  {
    if (name == "TLocation")
      return _location;

    return null;
  }
}
