// Stand-in for UnityEngine.EventSystems (Unity UI): UIBehaviour, the pointer handler interfaces,
// the event data and the EventSystem. Nothing is drawn, so no raycast finds geometry: the host
// presses an object by calling its handlers, and that object is the only one under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        /// <summary>The scene's event system; one is made when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
            set { _current = value; }
        }

        protected override void OnEnable()
        {
            _current = this;
        }

        /// <summary>Nothing is drawn: the only hit is the object the pointer was pressed on.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (eventData.pointerCurrentRaycast.gameObject != null)
                raycastResults.Add(eventData.pointerCurrentRaycast);
        }
    }
}
