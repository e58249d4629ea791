// Stands in for DigitalRuby Tween's tween classes (FloatTween, Vector2Tween, Vector3Tween, ITween<T>,
// TweenScaleFunctions and the GameObject.Tween extension); the enums stay in
// src/DigitalRuby/Tween/Tween.cs. Tweens advance by UnityEngine.Time.deltaTime each frame, driven by a
// MonoBehaviour on a DontDestroyOnLoad GameObject made when the first tween starts, and call their
// progress and completion callbacks. A new tween with the key of a running one on the same
// GameObject stops that one; a tween whose GameObject is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    /// <summary>
    /// Only Linear and QuadraticEaseOut are defined in this stub. The library's TweenScaleFunctions
    /// also has other easing curves, such as the cubic and sine ones.
    /// </summary>
    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> Linear = t => t;
        public static readonly Func<float, float> QuadraticEaseOut = t => -t * (t - 2f);
    }

    public interface ITween<T> where T : struct
    {
        T CurrentValue { get; }
    }

    public abstract class ValueTween<T> : ITween<T>, TweenDriver.ITicked where T : struct
    {
        private GameObject _gameObject;
        private object _key;
        private T _start;
        private T _end;
        private float _duration;
        private float _time;
        private Func<float, float> _scale;
        private Action<ITween<T>> _progress;
        private Action<ITween<T>> _completion;

        public T CurrentValue { get; private set; }
        public TweenState State { get; private set; }

        protected abstract T lerp(T start, T end, float t);

        internal void start(GameObject gameObject, object key, T start, T end, float duration, Func<float, float> scale, Action<ITween<T>> progress, Action<ITween<T>> completion)
        {
            _gameObject = gameObject;
            _key = key;
            _start = start;
            _end = end;
            _duration = duration;
            _scale = scale ?? TweenScaleFunctions.Linear;
            _progress = progress;
            _completion = completion;
            CurrentValue = start;
            TweenDriver.add(this);
        }

        GameObject TweenDriver.ITicked.gameObject
        {
            get { return _gameObject; }
        }

        object TweenDriver.ITicked.key
        {
            get { return _key; }
        }

        bool TweenDriver.ITicked.done
        {
            get { return State == TweenState.Stopped; }
        }

        void TweenDriver.ITicked.tick(float deltaTime)
        {
            if (State != TweenState.Running)
                return;
            _time += deltaTime;
            float t = _duration <= 0f ? 1f : Mathf.Clamp01(_time / _duration);
            CurrentValue = lerp(_start, _end, _scale(t));
            _progress?.Invoke(this);
            if (t >= 1f && State == TweenState.Running)
            {
                State = TweenState.Stopped;
                _completion?.Invoke(this);
            }
        }

        public void Pause()
        {
            if (State == TweenState.Running)
                State = TweenState.Paused;
        }

        public void Resume()
        {
            if (State == TweenState.Paused)
                State = TweenState.Running;
        }

        public void Stop(TweenStopBehavior stopBehavior)
        {
            if (State == TweenState.Stopped)
                return;
            State = TweenState.Stopped;
            if (stopBehavior == TweenStopBehavior.Complete)
            {
                CurrentValue = _end;
                _progress?.Invoke(this);
                _completion?.Invoke(this);
            }
        }
    }

    public class FloatTween : ValueTween<float>
    {
        protected override float lerp(float start, float end, float t)
        {
            return start + (end - start) * t;
        }
    }

    public class Vector2Tween : ValueTween<Vector2>
    {
        protected override Vector2 lerp(Vector2 start, Vector2 end, float t)
        {
            return start + (end - start) * t;
        }
    }

    public class Vector3Tween : ValueTween<Vector3>
    {
        protected override Vector3 lerp(Vector3 start, Vector3 end, float t)
        {
            return start + (end - start) * t;
        }
    }

    public static class GameObjectTweenExtensions
    {
        public static FloatTween Tween(this GameObject obj, object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion = null)
        {
            var tween = new FloatTween();
            tween.start(obj, key, start, end, duration, scaleFunc, progress, completion);
            return tween;
        }

        public static Vector2Tween Tween(this GameObject obj, object key, Vector2 start, Vector2 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector2>> progress, Action<ITween<Vector2>> completion = null)
        {
            var tween = new Vector2Tween();
            tween.start(obj, key, start, end, duration, scaleFunc, progress, completion);
            return tween;
        }

        public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
        {
            var tween = new Vector3Tween();
            tween.start(obj, key, start, end, duration, scaleFunc, progress, completion);
            return tween;
        }
    }

    /// <summary>Runs the tweens once a frame, from the player loop's Update.</summary>
    public sealed class TweenDriver : MonoBehaviour
    {
        internal interface ITicked
        {
            GameObject gameObject { get; }
            object key { get; }
            bool done { get; }
            void tick(float deltaTime);
            void Stop(TweenStopBehavior stopBehavior);
        }

        private static TweenDriver _instance;
        private static readonly List<ITicked> _tweens = new List<ITicked>();

        internal static void add(ITicked tween)
        {
            if (_instance == null)
            {
                _tweens.Clear();
                var go = new GameObject("DigitalRubyTween");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenDriver>();
            }
            foreach (ITicked other in _tweens.ToArray())
                if (!other.done && other.gameObject == tween.gameObject && Equals(other.key, tween.key))
                    other.Stop(TweenStopBehavior.DoNotModify);
            _tweens.Add(tween);
        }

        private void Update()
        {
            foreach (ITicked tween in _tweens.ToArray())
            {
                if (!ReferenceEquals(tween.gameObject, null) && tween.gameObject == null)
                    tween.Stop(TweenStopBehavior.DoNotModify);
                tween.tick(Time.deltaTime);
            }
            _tweens.RemoveAll(t => t.done);
        }
    }
}
