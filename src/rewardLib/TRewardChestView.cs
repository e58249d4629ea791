/*
 * Animator-backed view for a reward chest. It plays named animator states, reports mouse-up clicks
 * through onClick and shows quantity in an optional Text. It runs a one-shot completion callback
 * when OnEnterFrameHandler receives the "open_end" label, and other labels are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace rewardLib
{
    public class TRewardChestView : MonoBehaviour
    {
        public void OnEnterFrameHandler(string frameLabel)
        {
            switch(frameLabel)
            {
                case "open_end":
                    if (OnAnimationCompleteCallback != null)
                    {
                        System.Action callback = OnAnimationCompleteCallback;
                        // Cleared before the call so the callback runs at most once per
                        // gotoAndPlay.
                        OnAnimationCompleteCallback = null;
                        callback();
                    }
                    break;
            }
        }

        /// <summary>
        /// Replaces any pending completion callback, and passing null clears it.
        /// </summary>
        public void gotoAndPlay(string animState, System.Action onFinished = null)
        {
            OnAnimationCompleteCallback = onFinished;
            animator.Play(animState);
        }

        /// <summary>
        /// Plays the state like gotoAndPlay but leaves any pending completion callback untouched.
        /// </summary>
        public void gotoAndStop(string anim)
        {
            animator.Play(anim);
        }

        public void stop()
        {
            animator.StopPlayback();
        }

        public System.Action onClick;
        public const string field_quantity = "quantity";

        public int quantity
        {
            get { return _quantity; }
            set
            {
                // The label is updated only when the value actually changes, so setting the same
                // number does nothing.
                if (_quantity != value)
                {
                    int old = _quantity;
                    _quantity = value;
                    OnChanged(field_quantity, old, _quantity);
                }
            }
        }

        /// <summary>
        /// The old value and field name are not used. The label simply shows the new value when a
        /// Text is assigned.
        /// </summary>
        private void OnChanged(string fieldQuantity, int old, int cur)
        {
            if (text != null)
            {
                text.text = cur.ToString();
            }
        }
        
        /// <summary>
        /// Unity sends this message when the mouse is released over the object's collider.
        /// </summary>
        void OnMouseUp()
        {
            if (onClick != null)
            {
                onClick();
            }
        }

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Text text;

        private System.Action OnAnimationCompleteCallback;

        private int _quantity;
    }
}
