// Stand-in for UnityEngine.Animator, RuntimeAnimatorController and AnimationClip (Unity engine). No
// animation is played: an Animator keeps its parameters and its enabled state. A prefab's Animator has a blank controller holding one blank clip of a second.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] _clips = { new AnimationClip { name = "clip" } };

        public AnimationClip[] animationClips
        {
            get { return _clips; }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out object value) && value is bool b && b; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public void SetInteger(string name, int value) { _parameters[name] = value; }

        public void Play(string stateName)
        {
        }

        public void PlayInFixedTime(int stateNameHash, int layer, float fixedTime)
        {
        }

        public void StopPlayback()
        {
        }

        /// <summary>Back to the start: parameters cleared.</summary>
        public void Rebind()
        {
            _parameters.Clear();
        }
    }
}
