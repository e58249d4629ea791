// Stand-in for Unity UI's controls (UnityEngine.UI: Selectable, Button, Toggle, Slider, ScrollRect,
// InputField). They keep their values and call their events as Unity does; a click is delivered by
// the host through IPointerClickHandler.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>As Unity, takes the object's graphic as the target when none is set (a
        /// placeholder object supplies an Image).</summary>
        protected override void Awake()
        {
            if (m_TargetGraphic == null)
                m_TargetGraphic = GetComponent<Graphic>() ?? GetComponent<Image>();
        }

        public virtual bool IsInteractable()
        {
            // Only the flag; Unity's Selectable also gives false when a parent CanvasGroup blocks
            // interaction.
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button counts here; Unity's Button acts only on the left button.
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;
        [SerializeField]
        private bool m_IsOn;
        /// <summary>
        /// Unity's Toggle gives this event out as the public field onValueChanged; no member of
        /// this class gives it out, so no listener can be added to it.
        /// </summary>
        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v)
                    return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized]
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity { get; set; }

        /// <summary>The scroll position, 0 to 1 on each axis (0, 1 is the top left).</summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                // Only stored and clamped; Unity's ScrollRect derives the position from where the
                // content sits and calls onValueChanged in its late update, not in this setter.
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == _normalizedPosition)
                    return;
                _normalizedPosition = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                // No character limit or content type is applied, as Unity's InputField does before
                // storing.
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        /// <summary>Gives the field the keyboard focus; there is no keyboard here.</summary>
        public void ActivateInputField()
        {
        }
    }
}
