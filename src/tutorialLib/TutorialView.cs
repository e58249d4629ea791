/*
 * Holds the tutorial overlay's parts, such as the mask, tooltip, arrow, chief, next button and
 * block mask, and exposes them to the code that runs the tutorial. SetMask shapes and places the
 * highlight hole and chooses the message a click sends to the target. OnTutorMaskClicked raises
 * tutorialMaskClicked, which persists across clicks. The next button's handler is one-shot and
 * must be assigned again for each step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using utils;

namespace tutorialLib
{
    public class TutorialView : MonoBehaviour
    {
        [SerializeField]
        private TutorialMaskView _tutorMask;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Text _tooltipText;
        [SerializeField]
        private RectTransform _toolTip;
        [SerializeField]
        private CanvasGroup _toolTipGroup;
        [SerializeField]
        private RectTransform _arrow;
        [SerializeField]
        private RectTransform _chief;
        [SerializeField]
        private RectTransform _content;
        [SerializeField]
        private Button _nextButton;
        [SerializeField]
        private Text _nextButtonLabel;
        [SerializeField]
        private CanvasGroup _nextButtonGroup;
        [SerializeField]
        private RectTransform bubbleSnapPoint;
        [SerializeField]
        private SpriteRendererGroup _chiefGroup;
        [SerializeField]
        private GameObject _blockMask;
        [SerializeField]
        private TSoundButtons _soundButtons;

        public Action tutorialMaskClicked;
        public Action nextButtonHandler;

        public RectTransform TutorMask
        {
            get
            {
                return _tutorMask.Rtransform;
            }
        }

        public  RectTransform Chief
        {
            get
            {
                return _chief;
            }
        }

        public RectTransform Arrow
        {
            get
            {
                return _arrow;
            }
        }

        public RectTransform ToolTip
        {
            get
            {
                return _toolTip;
            }
        }

        public Image Background
        {
            get
            {
                return background;
            }
        }

        public Text NextButtonLabel
        {
            get
            {
                return _nextButtonLabel;
            }
        }

        public Text TooltipText
        {
            get
            {
                return _tooltipText;
            }
        }

        public Button NextButton
        {
            get
            {
                return _nextButton;
            }
        }

        public SpriteRendererGroup ChiefGroup
        {
            get { return this._chiefGroup; }
        }

        public CanvasGroup ToolTipGroup
        {
            get { return _toolTipGroup;}
        }

        public CanvasGroup NextButtonGroup
        {
            get { return this._nextButtonGroup; }
        }

        public GameObject BlockMask
        {
            get { return _blockMask; }
        }

        public TSoundButtons SoundButtons
        {
            get { return this._soundButtons; }
        }
        /* Get content panel rect*/
        public Rect GetContentRect()
        {
            return _content.rect;
        }

        public RectTransform GetContentRectTransform()
        {
            return this._content;
        }

        public void SnapTooltipToMarker()
        {
            _toolTip.position = bubbleSnapPoint.position;
        }
        public void FlipToolTip(bool left)
        {
            // Left keeps normal scale, and otherwise x is mirrored. The text and the button get
            // the same scale, so if they are children of the tooltip the two mirrorings cancel and
            // they read normally.
            var fixScale = left ? Vector3.one : new Vector3(-1f, 1f, 1f);

            _toolTip.localScale = fixScale;
            TooltipText.rectTransform.localScale = fixScale;
            NextButton.transform.localScale = fixScale;
        }
        public void FlipCheif(bool left)
        {
            // Vector2.left + Vector2.up is (-1, 1), which mirrors x. Assigning a Vector2 to
            // localScale sets z to 0.
            var fixScale = left ? Vector2.one : Vector2.left + Vector2.up;
            _chief.transform.localScale = fixScale;
        }

        public void OnTutorMaskClicked()
        {
            // Reads CurrentObject's name, so the mask must already have found a target.
            Debug.Log("TUtor mask clcked "+ _tutorMask.CurrentObject.name);
            if (tutorialMaskClicked != null)
            {
                tutorialMaskClicked.Invoke();
            }
        }
        public void OnNextButtonClick()
        {
            if (nextButtonHandler != null)
            {
                nextButtonHandler.Invoke();
                // Cleared after one call, so later clicks do nothing until a new handler is
                // assigned.
                nextButtonHandler = null;
            }
        }
        /// <summary>
        /// Sets whether the mask image itself is a raycast target for pointer events.
        /// </summary>
        public bool maskRaycast
        {
            get
            {
                return _tutorMask.Mask.raycastTarget;
            }
            set
            {
                _tutorMask.Mask.raycastTarget = value;
            }
        }

        /// <summary>
        /// Sprites that SetMask swaps onto the mask and outline, and the colour it gives the
        /// outline every time.
        /// </summary>
        [Header("Mask Sprites"), SerializeField]
        private Sprite rectMask;
        [SerializeField]
        private Sprite circleMask;
        [SerializeField]
        private Sprite rectOutline;
        [SerializeField]
        private Sprite circleOutline;
        [SerializeField]
        private Color32 outlineColor;

        /// <summary>
        /// The click type's enum name becomes the message the mask sends to the target.
        /// NoneClick sends no message.
        /// </summary>
        public void SetMask(TutorialClickTypes clickType, bool circle, Vector2 pos, int width, int height, bool worldPos = false)
        {
            _tutorMask.OnClickMethodName = clickType == TutorialClickTypes.NoneClick ? null : clickType.ToString();
            // circle selects the circle sprites and also preserves their aspect ratio; the rect
            // sprites stretch to the given size.
            _tutorMask.Mask.overrideSprite = circle ? circleMask : rectMask;
            _tutorMask.Outline.overrideSprite = circle ? circleOutline : rectOutline;
            _tutorMask.Outline.color = outlineColor;
            _tutorMask.Mask.preserveAspect = _tutorMask.Outline.preserveAspect = circle;
            // Only when both sides are under 60 are both raised to 60. For example, 40x30 becomes
            // 60x60, while 40x100 stays 40x100.
            if (width < 60
                && height < 60)
            {
                width = height = 60;
            }
            _tutorMask.Rtransform.sizeDelta = new Vector2(width, height); ;
            // With worldPos, pos is a world position; otherwise it is an anchored position
            // relative to the mask's anchors.
            if (worldPos)
            {
                _tutorMask.Rtransform.position = pos;
            }
            else
            {
                _tutorMask.Rtransform.anchoredPosition = pos;
            }
        }     
    }
}
