using System;
using System.Collections.Generic;
using DigitalRuby.Tween;
using UnityEngine;
using Object = UnityEngine.Object;

namespace utils {
    /// <summary>
    /// Flies copies of a library picture from one object to another, as when coins or hearts are
    /// collected into a counter.
    /// </summary>
    public static class TAddAnimation {
        private const float DURATION = 0.5f;
        private const float DELAY_STEP = 0.1f;

        private static readonly Dictionary<Vector3Tween, GameObject> _clips = new Dictionary<Vector3Tween, GameObject>();

        /// <summary>
        /// Makes count copies of picName under parent and moves them from "from" to "to", each one
        /// DELAY_STEP seconds later than the one before. A copy is destroyed on arrival; onComplete
        /// runs when the last one arrives.
        /// </summary>
        public static List<Vector3Tween> addAnimations(mwUtils utils, string picName, Transform from, Transform to, int count, Transform parent, Action onComplete = null) {
            var tweens = new List<Vector3Tween>();
            int left = count;
            for (int i = 0; i < count; i++) {
                Transform clip = utils.findMovieClip(picName);
                clip.SetParent(parent, false);
                clip.position = from.position;
                Vector3Tween tween = null;
                tween = clip.gameObject.Tween("TAddAnimation", from.position, to.position, DURATION + i * DELAY_STEP, TweenScaleFunctions.QuadraticEaseOut,
                    t => clip.position = t.CurrentValue,
                    t => {
                        _clips.Remove(tween);
                        Object.Destroy(clip.gameObject);
                        left--;
                        if (left == 0 && onComplete != null) {
                            onComplete();
                        }
                    });
                _clips[tween] = clip.gameObject;
                tweens.Add(tween);
            }
            return tweens;
        }

        /// <summary>
        /// Stops the flights and removes the copies still flying; their onComplete does not run.
        /// </summary>
        public static void deleteAnimations(List<Vector3Tween> tweens) {
            if (tweens == null) {
                return;
            }
            foreach (Vector3Tween tween in tweens) {
                GameObject clip;
                if (_clips.TryGetValue(tween, out clip)) {
                    _clips.Remove(tween);
                    tween.Stop(TweenStopBehavior.DoNotModify);
                    Object.Destroy(clip);
                }
            }
        }
    }
}
