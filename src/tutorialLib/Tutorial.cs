/*
 * Drives one tutorial overlay. initialization instantiates a TutorialView prefab through the
 * Zenject container under a given parent, and createMask then sets up each step on it. A step sets
 * the next-button label and handler and picks a side for the guide character from where the target
 * sits on screen. It then shows the background with an optional rectangular or round hole, an
 * optional arrow and the tooltip, and fades the character and then the tooltip in. initialization
 * must run before createMask, showSoundPanel or SetMultipleButton, which use the view without a
 * null check.
 */
using System;
using app;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace tutorialLib
{
    public class Tutorial
    {
        [Inject] private readonly DiContainer _container;
        
        public const string ARROW_POSITION_LEFT = "left";
        public const string ARROW_POSITION_UP = "up";
        public const string ARROW_POSITION_RIGHT = "right";
        public const string ARROW_POSITION_DOWN = "down";
        private const string TutorViewPrefabPath = "Tutorial/TutorialView";

        private TutorialView _tutorView;//вью туториала
        private bool _visible;
        /// <summary>
        /// Side of the guide character after the last completed fade: 1 is right, -1 is left, and 0
        /// means no step has run yet.
        /// </summary>
        private int _sign;

        /// <summary>
        /// Can be set before initialization; the stored value is applied when the view is created.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                OnVisibilityChanged();
            }
        }

        public TutorialView tutorialView
        {
            get { return _tutorView; }
        }

        private void OnVisibilityChanged()
        {
            if (_tutorView != null)
                _tutorView.gameObject.SetActive(_visible);
        }
        
        ///создание фона с дыркой и без
        private void createCover(int radiusMask, Vector2? position, int holeWidth, int holeHeight, TutorialClickTypes clickType)
        {
            //радиальная ли маска будет
            var isRadial = radiusMask > 0;
    
            //фон должен быть обязательно
            _tutorView.Background.gameObject.SetActive(true);
            
            //если нужна маска
            if (position != null)
            {
                //если есть размеры квадратной дырки
                if (holeWidth > 0 && holeHeight > 0)
                {
                    // When both a rectangle size and a radius are given, the rectangle wins. A
                    // position with neither size makes no SetMask call, but the mask object is
                    // still activated below.
                    _tutorView.SetMask(clickType, false, position.Value, holeWidth, holeHeight, true);
                }
                //если задан радиус маски
                else if (isRadial)
                {
                    // A round hole is passed as a square of its diameter: radius 50 becomes 100 by
                    // 100.
                    _tutorView.SetMask(clickType, true, position.Value, radiusMask * 2, radiusMask * 2, true);
                }
                
                //показываем клик маски
                _tutorView.TutorMask.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Leaves the background and the block mask untouched; each step starts from this state
        /// before enabling the parts it needs.
        /// </summary>
        private void HideAllParts()
        {
            _tutorView.Arrow.gameObject.SetActive(false);
            _tutorView.Chief.gameObject.SetActive(false);
            _tutorView.ToolTip.gameObject.SetActive(false);
            _tutorView.TutorMask.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// chiefShift is a copy, so sign changes made here only affect this step's tooltip flip and
        /// character placement.
        /// </summary>
        public void createMask(TutorialClickTypes clickType, int radiusMask, Vector2? position, string arrowPosition, string text, Vector2 chiefShift
            , Action nextButtonHandler = null, string nextButtonText = "", int holeWidth = 0, int holeHeight = 0)
        {
            // Stored before updateTooltip, which shows the next button only when a handler is set.
            _tutorView.nextButtonHandler = nextButtonHandler;
            
            if (!string.IsNullOrEmpty(nextButtonText))
            {
                _tutorView.NextButtonLabel.text = nextButtonText;
            }
            else
            {
                _tutorView.NextButtonLabel.text = Game.instance.getText("GREAT");
            }

            if (position != null)
            {
                var content = _tutorView.GetContentRectTransform();
                var worldCorners = new Vector3[4];
                content.GetWorldCorners(worldCorners);
                var contentLeftBottomCorner = worldCorners[0];

                // Both points are converted to viewport space, where x runs from 0 at the left
                // edge of the camera view to 1 at the right edge.
                Vector3 pos = Camera.main.WorldToViewportPoint(new Vector3(position.Value.x, position.Value.y));
                Vector3 leftBottomCornerPos = Camera.main.WorldToViewportPoint(new Vector3(contentLeftBottomCorner.x, contentLeftBottomCorner.y));

                // The corner is subtracted on both sides, so the target's own viewport x is
                // compared with 0.67 and 0.33. A target at 0.8 with the corner at 0.1 gives
                // maskPosX 0.7 against maxDistance 0.57, so the shift becomes positive. Between
                // the two bounds the caller's sign is kept.
                var maskPosX = pos.x - leftBottomCornerPos.x;
                var maxDistance = 0.67f - leftBottomCornerPos.x;
                var minDistance = 0.33f - leftBottomCornerPos.x;
        
                if (maskPosX >= maxDistance)
                    chiefShift.x = Mathf.Abs(chiefShift.x);
                else if (maskPosX <= minDistance)
                    chiefShift.x = -Math.Abs(chiefShift.x);
            }
            
            // With text, the full step is shown; without it only the background and hole remain,
            // and the arrow, tooltip and character stay hidden.
            if (!string.IsNullOrEmpty(text))
            {
                HideAllParts();
                
                createCover(radiusMask, position, holeWidth, holeHeight, clickType);

                arrowPositionSet(radiusMask, position, arrowPosition, holeWidth, holeHeight);
                
                updateTooltip(text, chiefShift);
                
                setPositionChief(chiefShift);
            }
            else
            {
                HideAllParts();
                
                createCover(radiusMask, position, holeWidth, holeHeight, clickType);
                
                _tutorView.Arrow.gameObject.SetActive(false);
                _tutorView.ToolTip.gameObject.SetActive(false);
                _tutorView.Chief.gameObject.SetActive(false);
            }
        }

        
        /// <summary>
        /// The arrow appears only for a rectangular hole that has a target and a direction; round
        /// holes never get one.
        /// </summary>
        private void arrowPositionSet(int radiusMask, Vector2? position, string arrowPosition, int holeWidth, int holeHeight)
        {
            //если радиус больше ноля то считаем что стрелки не нужно
            if (radiusMask>0 || position==null || String.IsNullOrEmpty(arrowPosition))
            {
                _tutorView.Arrow.gameObject.SetActive(false);
                return;
            }
            
            // Position and rotation are reset first because Rotate adds to the current rotation,
            // which would otherwise build up across steps.
            _tutorView.Arrow.anchoredPosition=Vector2.zero;
            _tutorView.Arrow.transform.rotation=Quaternion.identity;
            _tutorView.Arrow.gameObject.SetActive(true);
            // Starts from the mask's anchored position as createCover's SetMask call left it,
            // which is why createMask calls createCover before this method.
            var pos = _tutorView.TutorMask.anchoredPosition;
            switch (arrowPosition)
            {
                case ARROW_POSITION_LEFT:
                    _tutorView.Arrow.transform.Rotate(Vector3.forward * 90);
                    // The offset is half the hole plus the arrow's size: holeWidth 200 with an
                    // arrow 40 wide places it 140 units left of the mask. An unrecognised
                    // direction leaves the arrow unrotated at the mask's position.
                    pos.x -= holeWidth / 2f + _tutorView.Arrow.rect.width;
                    break;
                case ARROW_POSITION_UP:
                    _tutorView.Arrow.transform.Rotate(Vector3.zero);
                    pos.y += holeHeight / 2f + _tutorView.Arrow.rect.height;
                    break;
                case ARROW_POSITION_RIGHT:
                    _tutorView.Arrow.transform.Rotate(Vector3.forward * 270);
                    pos.x += holeWidth / 2f + _tutorView.Arrow.rect.width;
                    break;
                case ARROW_POSITION_DOWN:
                    _tutorView.Arrow.transform.Rotate(Vector3.forward * 180);
                    pos.y -= holeHeight / 2f + _tutorView.Arrow.rect.height;
                    break;
            }
            _tutorView.Arrow.anchoredPosition = pos;
        }

        private void updateTooltip(string text, Vector2 chiefShift)
        {
            _tutorView.TooltipText.text = text;
            
            //flip tooltip
            if (chiefShift.x >= 0)
            {
                // An x of 0 counts as right here, which matches setPositionChief, where
                // Mathf.Sign(0) returns 1.
                _tutorView.FlipToolTip(true);
            }
            else
            {
                _tutorView.FlipToolTip(false);
            }
            
            _tutorView.NextButton.gameObject.SetActive(_tutorView.nextButtonHandler != null);
        }
        
        ///задать позицию суфлера и активировать объект
        private void setPositionChief(Vector2 shift)
        {
            // A 0.3-second slide and a 0.45-second fade-in run together, and the tooltip appears
            // only when the fade completes.
            _tutorView.Chief.gameObject.SetActive(true);
            
            var speed = 0.3f; //скорость перемещения

            var rect = _tutorView.GetContentRect();
            Vector2 targetPos = new Vector2(0, rect.yMax - _tutorView.Chief.rect.height);
            Vector2 startPos = new Vector2(0, targetPos.y);
            
            // Mathf.Sign yields only 1 or -1, so the first step never matches the initial _sign of
            // 0 and always slides.
            int sign = (int) Mathf.Sign(shift.x);
            if (sign >= 0)
            {
                _tutorView.FlipCheif(true);
                targetPos.x = rect.xMax - _tutorView.Chief.rect.xMax;
                startPos.x = rect.xMin + _tutorView.Chief.rect.xMax + shift.x;
                _tutorView.Chief.anchoredPosition = targetPos;
            }
            else
            {
                _tutorView.FlipCheif(false);
                targetPos.x = rect.xMin + _tutorView.Chief.rect.xMax;
                startPos.x = rect.xMax - _tutorView.Chief.rect.xMax - shift.x;
                _tutorView.Chief.anchoredPosition = targetPos;
            }
            
            _tutorView.ToolTip.gameObject.SetActive(false);

            // On the same side as the previous step, the character is placed straight at startPos,
            // so the slide has nothing to move and only the fade plays.
            if (sign == _sign)
            {
                _tutorView.Chief.anchoredPosition = startPos;
            }
    
            _tutorView.Chief.gameObject.Tween("MoveTween", _tutorView.Chief.anchoredPosition, startPos, speed,
                TweenScaleFunctions.Linear,
                progress =>
                {
                    _tutorView.Chief.anchoredPosition = progress.CurrentValue;
                }, null);
            
            _tutorView.Chief.gameObject.Tween("Alpha", 0f, 1.0f, speed*1.5f,
                TweenScaleFunctions.Linear,
                progress => { _tutorView.ChiefGroup.SetAlpha(progress.CurrentValue); },
                complete =>
                {
                    _tutorView.ToolTip.gameObject.SetActive(true);
                    setPositionTooltip();
                    // _sign changes only when the fade completes, so a step started during the
                    // fade still compares against the older side.
                    _sign = sign;
                });
        }
    
        ///задать позицию тултипа
        private void setPositionTooltip(Vector2? position = null)
        {
            // Both groups start transparent. The tooltip is snapped to its marker before the fade,
            // on every tween frame and at the end. The next button then fades in over 0.4 seconds
            // if it is active.
            var speed = 0.2f; //скорость перемещения
            _tutorView.ToolTipGroup.alpha = 0;
            _tutorView.NextButtonGroup.alpha = 0;

            
            _tutorView.SnapTooltipToMarker();
    
            _tutorView.ToolTip.gameObject.Tween("AlphaChange", 0f, 1f, speed,
                TweenScaleFunctions.Linear,
                progress =>
                {
                    _tutorView.SnapTooltipToMarker();
                    _tutorView.ToolTipGroup.alpha = progress.CurrentValue;
                }
                , complete =>
                {
                    _tutorView.SnapTooltipToMarker();
                    
                    if (_tutorView.NextButton.gameObject.activeSelf)
                    {
                        _tutorView.NextButtonGroup.gameObject.Tween("AlphaNext", 0f, 1f, speed*2,
                            TweenScaleFunctions.Linear,
                            progress => { _tutorView.NextButtonGroup.alpha = progress.CurrentValue; }, null);
                    }
                });
        }
        
        public void showSoundPanel(bool show)
        {
            _tutorView.SoundButtons.gameObject.SetActive(show);
        }
        
        public void blockUserInput(bool status)
        {
            // Unlike the other view calls, this one may be called before initialization.
            if (_tutorView != null)
            {
                _tutorView.BlockMask.SetActive(status);            
            }
        }   
        
        ///main initialization method
        public void initialization(Transform parent)
        {
            // Runs once; while a view exists, later calls with another parent do nothing.
            if (_tutorView == null)
            {
                TutorialView tutorPrefabPath = 
                    Resources.Load<TutorialView>(TutorViewPrefabPath);
                // The transient binding makes Resolve instantiate a fresh copy of the prefab with
                // its injections done.
                _container.Bind<TutorialView>().FromComponentInNewPrefab(tutorPrefabPath).AsTransient();
        
                var tutorView =  _container.Resolve<TutorialView>();
                var tutorialGameObject = tutorView.gameObject;
                tutorialGameObject.transform.SetParent(parent);
                // Scale is reset because SetParent keeps world scale by default, which would
                // change the local scale under the new parent.
                tutorialGameObject.transform.localScale=Vector3.one;
                var rectTransform = tutorialGameObject.GetComponent<RectTransform>();
                // Zero offsets make the view's rect match its anchors inside the new parent.
                rectTransform.offsetMin=Vector2.zero;
                rectTransform.offsetMax=Vector2.zero;
                
                _tutorView = tutorialGameObject.GetComponent<TutorialView>();
                            
                // Starts with all parts hidden and applies any Visible value set before this call.
                HideAllParts();
                OnVisibilityChanged();
            }
        }
        
        void OnDestroy()
        {
            _container.Unbind<TutorialView>();
        }

        public void SetMultipleButton(Action OnClickHandler)
        {
            // Assignment replaces any earlier handler rather than adding to it.
            _tutorView.tutorialMaskClicked = OnClickHandler;
        }
    }
}
