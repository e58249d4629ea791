/*
 * Forwards Unity pointer events to two serializable UnityEvents, passing the event data and a
 * caller-supplied object. Press and release both fire onClick, with true on press and false on
 * release. A completed click fires onFastClick. The object to pass is set from outside and read
 * only here.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.EventSystems;

public class ClickReciever : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler
{

    [Serializable]
    public class FastClickEvent : UnityEvent<Boolean, PointerEventData, System.Object> { }
    [SerializeField]
    private FastClickEvent m_FastOnClick = new FastClickEvent();

    /// <summary>
    /// Has the same signature as FastClickEvent, so one listener method can serve both events.
    /// </summary>
    [Serializable]
    public class ClickEvent : UnityEvent<Boolean, PointerEventData, System.Object> { }
    [SerializeField]
    private ClickEvent m_OnClick = new ClickEvent();

    private System.Object _objectToPass;

    public ClickReciever.FastClickEvent onFastClick
    {
        get { return m_FastOnClick; }
        set { m_FastOnClick = value; }
    }

    public ClickReciever.ClickEvent onClick
    {
        get { return m_OnClick; }
        set { m_OnClick = value; }
    }

    /// <summary>
    /// The getter is private, so other code can set this object but cannot read it back.
    /// </summary>
    public System.Object objectToPass
    {
        private get {
            return _objectToPass;
        }
        set {
            _objectToPass = value;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        onClick.Invoke(true, eventData, objectToPass);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onClick.Invoke(false, eventData, objectToPass);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Always passes false here, because a click event has no press or release phase.
        onFastClick.Invoke(false, eventData, objectToPass);
    }
}
