/*
 * Relays string labels from animation events to a serializable UnityEvent, so listeners set up in
 * the inspector receive them.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

namespace utils
{
    [Serializable]
    public class AnimationLabelEvent : UnityEvent<string>
    {

    }

    public class AnimationEventHelper : MonoBehaviour
    {
        public AnimationLabelEvent frameLabelEvent;

        public void OnEnterFrame( string label )
        {
            frameLabelEvent.Invoke( label );
        }
    }

}
