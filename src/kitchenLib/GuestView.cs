/*
 * Shows a guest by switching between child animators whose names match GuestState values, and
 * forwards clicks to the connected TGuest while mouseEnabled is set. A tint is applied to every
 * SpriteRenderer and UI Image under the active animator, including inactive ones. The "happy_end"
 * frame label fires the stored completion callback. connect must run before onClick, because the
 * click handler calls _guest without a null check.
 */
using System;
using Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace kitchenLib
{
    public class GuestView : MonoBehaviour
    {
        [Inject]
        private ILog _log;
        
        public Animations.AnimatorInfo[] animatorControllers;
        
        private Animator currentAnimator;

        public Transform recipePoint;
        public Transform bottomMarker;
        
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public const String field_color = "color";
        
        private Action _OnAnimationFinishCallback;
        private TGuest _guest;

        /// <summary>
        /// Stored as Color32, so alpha and channels are kept in 1/255 steps.
        /// </summary>
        private Color32 _color = Color.white;
        
        private SpriteRenderer[] _spriteRenderers;
        private Image[] _images;

        public bool mouseEnabled { get; set; }
        
        [SerializeField]
        private GameObject _tutorMask;

        public GameObject TutorMask
        {
            get { return _tutorMask; }
        }

        private static Vector2 RecipePointPos = new Vector2(-25,50);
        private static Vector2 RewardPointPos = new Vector2(0,-75);

        /// <summary>
        /// Overwrites the anchored positions set in the scene with the two static offsets; both
        /// transforms need a RectTransform.
        /// </summary>
        private void Awake()
        {
            recipePoint.GetComponent<RectTransform>().anchoredPosition = RecipePointPos;
            bottomMarker.GetComponent<RectTransform>().anchoredPosition = RewardPointPos;
        }

        public void connect(TGuest guest)
        {
            _guest = guest;
        }
        
		public void onClick()
		{
            if (mouseEnabled)
            {
                _guest.clicked();
            }
		}
        
        public void OnEnterFrameHandler(String labelFrame)
        {
            switch (labelFrame)
            {
                case "happy_end":
                    // The callback is not cleared after firing, so it fires again on each later
                    // "happy_end" until it is replaced.
                    if (_OnAnimationFinishCallback != null)
                        _OnAnimationFinishCallback();
                    break;
            }
        }
        
        public void gotoAndStop(int anim, Action onCompleted = null)
        {
            // The number is shifted down by one before the cast, so anim 1 maps to enum value 0.
            // The enum's name is then the animator name looked up.
            GuestState state = (GuestState) (anim - 1);
            // A null onCompleted keeps the previous callback instead of clearing it.
            if (onCompleted != null)
            {
                _OnAnimationFinishCallback = onCompleted;
            }
            if(state != GuestState.None)
            {
                PlayAnimator(state.ToString());
            }
            else
            {
                _log.logError("Animator wrong state ");
            }
        }

        /// <summary>
        /// Disables and hides the old animator and drops its cached components first. If no entry
        /// matches the name, currentAnimator stays null and nothing is shown.
        /// </summary>
        private void PlayAnimator(string name)
        {
            if (currentAnimator != null)
            {
                currentAnimator.enabled = false;
                currentAnimator.gameObject.SetActive(false);

                _spriteRenderers = null;
                _images = null;
                currentAnimator = null;
            }
            for (int i = 0; i < animatorControllers.Length; i++)
            {
                if (animatorControllers[i].name == name)
                {
                    currentAnimator = animatorControllers[i].animator;

                    if (currentAnimator == null)
                    {
                        _log.logError("Animator is null!");
                        return;
                    }
                        
                    currentAnimator.gameObject.SetActive(true);
                    currentAnimator.enabled = true;
                    // Switching animators does not reapply _color here; the new animator is tinted
                    // only on the next color change.
                    _spriteRenderers = currentAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
                    _images = currentAnimator.gameObject.GetComponentsInChildren<Image>(true);
                    break;
                }
            }
        }
        public Color color
        {
            get
            {
                return _color;
            }
            // Private, so setAlpha is the only outside way to change the tint; each set recolors
            // the active animator at once.
            private set
            {
                _color = value;
                ChangeCurrentAnimatorColor();
            }
        }

        private void ChangeCurrentAnimatorColor()
        {
            if (currentAnimator == null)
            {
                return;
            }
            
            // Components are fetched again on every color change, with inactive children included.
            _spriteRenderers = currentAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < _spriteRenderers.Length; i++)
            {
                _spriteRenderers[i].color = _color;
            }

            _images = currentAnimator.gameObject.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].color = _color;
            }
        }
        
        public void setAlpha(float alpha)
        {
            // Copies the current color and changes only alpha, e.g. white with alpha 0.5 stays
            // white and becomes half transparent.
            var tempColor = color;
            tempColor.a = alpha;
            color = tempColor;
        }

        public void play()
        {
            if (currentAnimator != null)
            {
                currentAnimator.enabled = true;
            }
        }

        public void stop()
        {
            if (currentAnimator != null)
            {
                currentAnimator.enabled = false;
            }
        }

        public Vector3 getRecipePoint()
        {
            return recipePoint.position;
        }
    }
}
