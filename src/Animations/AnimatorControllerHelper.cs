/*
 * Switches between a serialized list of named Animator entries and keeps at most one of them as
 * current. Playing stops the current entry, searches the list by name, then activates and enables
 * the first match and stores it. Stopping disables the animator and shows or hides its object
 * according to the caller's flag.
 */
using System;
using UnityEngine;
namespace Animations
{
    [Serializable]
    public class AnimatorInfo
    {
        public string name;
        public Animator animator;
    }

    public class AnimatorControllerHelper : MonoBehaviour
    {
        [SerializeField]
        private AnimatorInfo[] Animators;
        /// <summary>
        /// Null until the first successful play. A failed lookup keeps the old entry as current,
        /// even though it has already been stopped.
        /// </summary>
        private AnimatorInfo _currentAnimatorInfo;
        public AnimatorInfo CurrentAnimatorInfo
        {
            get { return _currentAnimatorInfo; }
        }

        public void ResetAnimators()
        {
            for (int i = 0; i < Animators.Length; i++)
            {
                Animators[i].animator.enabled = false;
                Animators[i].animator.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When the name does not match the current entry, every list entry with that name is
        /// stopped, so duplicate names are all affected.
        /// </summary>
        public void StopCurrentAnimator(string name, bool show = true)
        {
            if (_currentAnimatorInfo != null && _currentAnimatorInfo.name == name)
            {
                _currentAnimatorInfo.animator.enabled = false;
                _currentAnimatorInfo.animator.gameObject.SetActive(show);
            }
            else
            {
                for (int i = 0; i < Animators.Length; i++)
                {
                    if (Animators[i].name == name)
                    {
                        Animators[i].animator.enabled = false;
                        Animators[i].animator.gameObject.SetActive(show);
                    }
                }
            }
        }

        public void StopCurrentAnimator(bool show = true)
        {
            if (_currentAnimatorInfo != null)
            {
                _currentAnimatorInfo.animator.enabled = false;
                _currentAnimatorInfo.animator.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// If the name is not found, stateName is still played on the previously current animator,
        /// if there is one.
        /// </summary>
        public bool PlayCurrentAnimator(string fullName, string stateName)
        {
            bool res = PlayCurrentAnimator(fullName, true);
            if (_currentAnimatorInfo != null)
            {
                _currentAnimatorInfo.animator.Play(stateName);
            }

            return res;
        }

        /// <summary>
        /// Example: calling with "open" while "idle" is current disables "idle" and leaves its
        /// object active when stopShow is true. It then activates and enables "open".
        /// </summary>
        public bool PlayCurrentAnimator(string fullName, bool stopShow = true)
        {
            StopCurrentAnimator(stopShow);
            for (int i = 0; i < Animators.Length; i++)
            {
                if (Animators[i].name == fullName)
                {
                    _currentAnimatorInfo = Animators[i];
                    if (!_currentAnimatorInfo.animator.gameObject.activeSelf)
                    {
                        _currentAnimatorInfo.animator.gameObject.SetActive(true);
                    }
                    _currentAnimatorInfo.animator.enabled = true;

                    return true;
                }
            }
            Debug.LogError("Animator with name " + fullName + " not found!");
            return false;
        }
    }
}
