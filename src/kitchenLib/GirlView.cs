/*
 * Drives an animated character view: several child animators are kept, and only the one chosen by
 * name is active and visible at a time. Awake hides them all, and gotoAndStop switches to one,
 * caches its GirlHandMarker children and re-attaches the items the connected TMyPers holds. Held
 * items go under two hand holder transforms, and Update keeps moving those holders onto the
 * current markers while they hold children. Labels passed to OnEnterFrameHandler that end in "end"
 * fire the one-shot callback and then OnCurrentAnimationComplete.
 */
using System;
using System.Collections.Generic;
using itemsLib;
using UnityEngine;
using UnityEngine.Events;
using utils;

namespace kitchenLib
{
    public class GirlView : MonoBehaviour
    {
        /// <summary>
        /// Every entry starts disabled and hidden in Awake; PlayCurrentAnimator matches an entry's
        /// name against the requested name.
        /// </summary>
        public Animations.AnimatorInfo[] Animators;
        [NonSerialized]
        public UnityEvent OnCurrentAnimationComplete;

        public Transform rewardInfMarker;
        
        public GameObject itemCarry;
        public Transform itemCarryContainer1;
        public Transform itemCarryContainer2;

        /// <summary>
        /// Filled lazily the first time each animator is played, so finding the markers runs once
        /// per animator.
        /// </summary>
        private Dictionary<Animations.AnimatorInfo, GirlHandMarker[]> _handMarkers;
        /// <summary>
        /// While true, Update keeps the hand holders on the markers; Update clears it once neither
        /// holder has children.
        /// </summary>
        private bool _updateHandsSnapping;
        private Animations.AnimatorInfo _currentAnimatorInfo;
        private Action<string> _onCurrentAnimFinished;

        [SerializeField]
        private Transform _leftHandHolder;
        [SerializeField]
        private Transform _rightHandHolder;

        /// <summary>
        /// Transforms of the items now shown, in the order item1, item2, item3; updateHands
        /// compares against this to destroy the ones no longer held.
        /// </summary>
        private List<Transform> _items = new List<Transform>();

        private TMyPers _girl;
        /// <summary>
        /// Call this before relying on held items; until an animation has been played, findHand
        /// returns null and items are listed but not attached to hands.
        /// </summary>
        public void connect(TMyPers girl)
        {
            _girl = girl;
            updateHands();
        }
        
        private void Awake()
        {
            // Created here, not in a field initializer, because the field is marked NonSerialized.
            OnCurrentAnimationComplete = new UnityEvent();
            _handMarkers = new Dictionary<Animations.AnimatorInfo, GirlHandMarker[]>();
            for (int i = 0; i < Animators.Length; i++)
            {
                Animators[i].animator.enabled = false;
                Animators[i].animator.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            if (OnCurrentAnimationComplete != null)
            {
                OnCurrentAnimationComplete.RemoveAllListeners();
            }
        }

        public void OnEnterFrameHandler(String label)
        {
            // Any label whose text ends in "end" counts as a finish frame.
            var isFinishFrame = label.EndsWith("end");
            if (isFinishFrame)
            {
                if (_onCurrentAnimFinished != null)
                {
                    var onFinished = _onCurrentAnimFinished;
                    // The callback is cleared before firing, so it runs once per gotoAndStop, while
                    // the event fires on every end frame.
                    _onCurrentAnimFinished = null;
                    onFinished(_currentAnimatorInfo.name);
                }
                OnCurrentAnimationComplete.Invoke();
            }
        }

        public void gotoAndStop(string fullName, Action<string> onFinished = null)
        {
            // Replaces any callback still waiting from an earlier call, so that callback never
            // fires.
            _onCurrentAnimFinished = onFinished;
            PlayCurrentAnimator(fullName);
        }



        private void PlayCurrentAnimator(string fullName)
        {
            // The old animator is hidden before the search; if fullName matches no entry, nothing
            // is shown and _currentAnimatorInfo still points at the hidden one.
            if (_currentAnimatorInfo != null)
            {
                _currentAnimatorInfo.animator.gameObject.SetActive(false);
                _currentAnimatorInfo.animator.enabled = false;
            }

            for (int i = 0; i < Animators.Length; i++)
            {
                if (Animators[i].name == fullName)
                {
                    if (!_handMarkers.ContainsKey(Animators[i]))
                    {
                        var handMarkers = Animators[i].animator.gameObject.GetComponentsInChildren<GirlHandMarker>();
                        _handMarkers.Add(Animators[i], handMarkers);
                    }

                    _currentAnimatorInfo = Animators[i];
                    if (!_currentAnimatorInfo.animator.enabled)
                    {
                        _currentAnimatorInfo.animator.enabled = true;
                    }

                    _currentAnimatorInfo.animator.gameObject.SetActive(true);

                    // Re-parents the items onto the new animator's hand markers, which can sit at
                    // different positions per animation.
                    updateHands();
                    break;
                }
            }
        }

        public void currentAnimStop()
        {
            // Pauses the animation by disabling the animator. It needs an earlier gotoAndStop,
            // since _currentAnimatorInfo is dereferenced without a null check.
            if (_currentAnimatorInfo.animator != null)
            {
                _currentAnimatorInfo.animator.enabled = false;
            }
        }

        public void currentAnimPlay()
        {
            if (_currentAnimatorInfo.animator != null)
            {
                _currentAnimatorInfo.animator.enabled = true;
            }
        }

        private Transform findHand(bool left)
        {
            if (_currentAnimatorInfo == null || !_handMarkers.ContainsKey(_currentAnimatorInfo))
            {
                return null;
            }

            // Returns the first marker on the requested side; Update instead moves a holder to
            // each matching marker, so the last one wins there.
            foreach (var handMarker in _handMarkers[_currentAnimatorInfo])
            {
                if (handMarker.IsLeft == left)
                {
                    return handMarker.transform;
                }
            }
            return null;
        }

        private void updateHands()
        {
            if (_girl == null)
            {
                return;
            }
            
            // Snapshot of the shown items; the intersection below keeps only those still held,
            // e.g. shown {A,B} and held {B,C} leaves {B}.
            var existItems = new HashSet<Transform>(_items);
            
            var newItems = new List<Transform>();
            addItem(newItems, _girl.item1);
            addItem(newItems, _girl.item2);
            addItem(newItems, _girl.item3);
            
            existItems.IntersectWith(newItems);
            
            // Walks backwards so RemoveAt does not shift entries not yet visited. The loop drops
            // entries whose objects are already gone and destroys items that are no longer held.
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (_items[i] == null)
                {
                    _items.RemoveAt(i);
                }
                else if (_items[i].gameObject == null)
                {
                    _items.RemoveAt(i);
                }
                else if (!existItems.Contains(_items[i]))
                {
                    Destroy(_items[i].gameObject);
                    _items.RemoveAt(i);
                }
            }
            
            // The list is then rebuilt wholly from the held items, in slot order.
            _items.Clear();
            _items.AddRange(newItems);

            itemCarry.SetActive(_items.Count == 3);
            switch (_items.Count)
            {
                case 0:
                    _updateHandsSnapping = false;
                    break;
                case 1:
                    tryToSnapToHand(_items[0], true);
                    break;
                case 2:
                    tryToSnapToHand(_items[0], true);
                    tryToSnapToHand(_items[1], false);
                    break;
                // With three items, the carrier goes in the left hand with the first two items
                // inside it, and the third goes in the right hand.
                case 3:
                    tryToSnapToHand(itemCarry.transform, true);
                    itemCarryContainer1.addChild(_items[0]);
                    itemCarryContainer2.addChild(_items[1]);
                    tryToSnapToHand(_items[2], false);
                    break;
                default:
                    _updateHandsSnapping = false;
                    break;
            }
        }
        
        private void addItem(List<Transform> newItems, TItem item)
        {
            if (item != null)
            {
                if (item.movieClip == null)
                {
                    Debug.LogError("MC DESTROYED");
                }

                // A null movieClip is logged but still added; the next updateHands drops it as a
                // null entry.
                newItems.Add(item.movieClip);
            }
        }

        private void tryToSnapToHand(Transform item, bool isLeftHand)
        {
            var handTransform = findHand(isLeftHand);

            if (handTransform == null)
            {
                // With no marker on that side, the item stays where it is and the snapping flag
                // keeps its value.
                return;
            }

            if (isLeftHand)
            {
                _leftHandHolder.position = handTransform.position;
                _leftHandHolder.addChild(item);
            }
            else
            {
                _rightHandHolder.position = handTransform.position;
                _rightHandHolder.addChild(item);
            }
            _updateHandsSnapping = true;

            // Set after the item is attached, so the 0.01 scale is relative to the holder.
            item.transform.localScale = Vector3.one * 0.01f;
        }

        private void Update()
        {
            if (_updateHandsSnapping)
            {
                // Recomputed every frame, so snapping ends once both holders are empty.
                _updateHandsSnapping = _leftHandHolder.childCount > 0 || _rightHandHolder.childCount > 0;

                var handMarkers = _handMarkers[_currentAnimatorInfo];
                for (int i = 0; i < handMarkers.Length; i++)
                {
                    if (handMarkers[i].IsLeft)
                    {
                        _leftHandHolder.position = handMarkers[i].transform.position;
                    }
                    else
                    {
                        _rightHandHolder.position = handMarkers[i].transform.position;
                    }
                }
            }
        }
    }
}
