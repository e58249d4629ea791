/*
 * Tutorial mask that passes clicks through to a highlighted object. On pointer down and up it
 * checks that the topmost hit carries the aim tag. It then raycasts again at that position and
 * takes the first hit carrying the object tag. On pointer up it sends the configured method name
 * upward from that object with the pointer data, then fires OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace tutorialLib
{
    public class TutorialMaskView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private Image outline;
        [SerializeField]
        private Image mask;
        public UnityEvent OnClick;
        protected PointerEventData _checkPointer;
        protected GameObject _currentObject;
        protected RectTransform _rtransform;
        [SerializeField]
        protected string _tutorObjectTag = "TutorObject";
        [SerializeField]
        protected string _tutorAimTag = "TutorAim";

        [SerializeField]
        private string onClickMethodName = "OnPointerClick";

        public RectTransform Rtransform
        {
            get
            {
                return _rtransform;
            }
        }

        private void Awake()
        {
            // Fallback pointer, which GetTargetRayCastResult replaces with the live event data on
            // each match.
            _checkPointer = new PointerEventData(null);
            // Keeps a transform already set and otherwise takes this object's own RectTransform.
            _rtransform = _rtransform ?? gameObject.GetComponent<RectTransform>();
        }

        public GameObject CurrentObject
        {
            get
            {
                return _currentObject;
            }
        }

        public Image Outline
        {
            get
            {
                return outline;
            }
        }

        public Image Mask
        {
            get
            {
                return mask;
            }
        }

        public string OnClickMethodName
        {
            get 
            { 
                return onClickMethodName; 
            }
            set 
            { 
                onClickMethodName = value; 
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            GetTargetRayCastResult( eventData);
        }

        /// <summary>
        /// Returns true only when both tag checks pass. The first result carrying the object tag
        /// becomes both pointerPress and _currentObject. On false, _currentObject keeps its
        /// previous value.
        /// </summary>
        protected bool GetTargetRayCastResult( PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                if (eventData.pointerCurrentRaycast.gameObject.CompareTag(_tutorAimTag))
                {
                    // _checkPointer becomes the same object as eventData, so setting pointerPress
                    // also changes the event passed in.
                    _checkPointer = eventData;
                    _checkPointer.position = eventData.position;
                    var raycastResults = new System.Collections.Generic.List<RaycastResult>();
                    EventSystem.current.RaycastAll(_checkPointer, raycastResults);
                    foreach (var raycastResult in raycastResults)
                    {
                        if (raycastResult.gameObject != null)
                        {
                            if (raycastResult.gameObject.CompareTag(_tutorObjectTag))
                            {
                                _checkPointer.pointerPress = raycastResult.gameObject;
                                _currentObject = raycastResult.gameObject;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (GetTargetRayCastResult( eventData))
            {
                if (_currentObject != null)
                {
                    // A null or empty name, as SetMask sets for NoneClick, skips the message but
                    // still fires OnClick.
                    if (!string.IsNullOrEmpty(onClickMethodName))
                    {
                        _currentObject.SendMessageUpwards(OnClickMethodName, _checkPointer, SendMessageOptions.DontRequireReceiver);
                    }
                    OnClick.Invoke();
                }
            }
        }
    }
}
