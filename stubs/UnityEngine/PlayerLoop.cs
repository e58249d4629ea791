// Stand-in for Unity's player loop (Unity engine): the host calls frame() once per frame. Time is
// simulated with a fixed step per frame, so runs repeat. A frame starts new behaviours, runs Invoke
// calls, Update, coroutines, LateUpdate, then end-of-frame coroutines and pending destroys.
// Exceptions thrown by game code are logged and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Seconds of game time per frame.</summary>
        public static float frameStep = 0.05f;

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _toStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Action> _nextFrame = new List<Action>();

        private class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        /// <summary>Runs one frame.</summary>
        public static void frame()
        {
            Time.advance(frameStep);

            Action[] queued = _nextFrame.ToArray();
            _nextFrame.Clear();
            foreach (Action a in queued)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            while (_toStart.Count > 0)
            {
                MonoBehaviour[] starting = _toStart.ToArray();
                _toStart.Clear();
                foreach (MonoBehaviour mb in starting)
                {
                    if (mb._started || !mb.isActiveAndEnabled)
                        continue;
                    mb._started = true;
                    call(mb, "Start");
                }
            }

            foreach (InvokeEntry e in _invokes.ToArray())
            {
                if (e.at > Time.time || !_invokes.Contains(e))
                    continue;
                if (e.repeat > 0f)
                    e.at += e.repeat;
                else
                    _invokes.Remove(e);
                if (e.target._destroyed)
                {
                    _invokes.Remove(e);
                    continue;
                }
                call(e.target, e.method);
            }

            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._started && mb.isActiveAndEnabled)
                    call(mb, "Update");

            resumeCoroutines(false);

            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._started && mb.isActiveAndEnabled)
                    call(mb, "LateUpdate");

            resumeCoroutines(true);

            foreach (var pair in _toDestroy.ToArray())
            {
                if (pair.Value > Time.time)
                    continue;
                _toDestroy.Remove(pair);
                pair.Key.destroyNow();
            }
        }

        /// <summary>Runs frames until the given seconds of unscaled game time have passed.</summary>
        public static void runFor(float seconds)
        {
            float end = Time.unscaledTime + seconds - frameStep / 2f;
            do
            {
                frame();
            }
            while (Time.unscaledTime < end);
        }

        /// <summary>The application quits: every active behaviour gets OnApplicationQuit.</summary>
        public static void quit()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb.isActiveAndEnabled)
                    call(mb, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and forgets all state: a fresh engine.</summary>
        public static void reset()
        {
            GameObject.clearScene(false);
            _behaviours.Clear();
            _toStart.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _toDestroy.Clear();
            _nextFrame.Clear();
            _enabledSent.Clear();
            Resources.forgetLoaded();
            Time.reset();
            Random.InitState(Random.StartSeed);
        }

        /// <summary>Runs an engine action at the start of the next frame (scene loads).</summary>
        internal static void nextFrame(Action action)
        {
            _nextFrame.Add(action);
        }

        // lifecycle ------------------------------------------------------------------

        internal static void componentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null)
                return;
            _behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy)
                awake(mb);
        }

        private static void awake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                call(mb, "Awake");
            }
            if (mb.isActiveAndEnabled)
            {
                enable(mb);
                if (!mb._started && !_toStart.Contains(mb))
                    _toStart.Add(mb);
            }
        }

        internal static void activationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive)
                return;
            if (now)
                activateTree(go);
            else
                deactivateTree(go);
        }

        private static void activateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && !mb._destroyed && go.activeInHierarchy)
                    awake(mb);
            foreach (Transform child in go.transform._children.ToArray())
                if (child.gameObject.activeSelf)
                    activateTree(child.gameObject);
        }

        internal static void deactivateTree(GameObject go)
        {
            foreach (Transform child in go.transform._children.ToArray())
                if (child.gameObject.activeSelf)
                    deactivateTree(child.gameObject);
            foreach (Component c in go._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed)
                    continue;
                mb.StopAllCoroutines();
                if (mb.enabled && mb._awoken)
                    disable(mb);
            }
        }

        /// <summary>OnEnable and OnDisable alternate, as in Unity: a behaviour enabled twice over (its object
        /// switched off and on again inside its Awake) gets one OnEnable.</summary>
        private static readonly HashSet<MonoBehaviour> _enabledSent = new HashSet<MonoBehaviour>();

        private static void enable(MonoBehaviour mb)
        {
            if (_enabledSent.Add(mb))
                call(mb, "OnEnable");
        }

        private static void disable(MonoBehaviour mb)
        {
            if (_enabledSent.Remove(mb))
                call(mb, "OnDisable");
        }

        internal static void enabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb._destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                awake(mb);
            else if (mb._awoken)
                disable(mb);
        }

        internal static void destroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb._awoken && mb.isActiveAndEnabled)
                    disable(mb);
                mb.StopAllCoroutines();
                _invokes.RemoveAll(e => e.target == mb);
                if (mb._awoken)
                    call(mb, "OnDestroy");
                _behaviours.Remove(mb);
                _toStart.Remove(mb);
            }
            c._destroyed = true;
            c.gameObject?._components.Remove(c);
        }

        internal static void scheduleDestroy(Object obj, float t)
        {
            _toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        // messages -------------------------------------------------------------------

        private static MethodInfo findMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m))
                return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            _methods[key] = m;
            return m;
        }

        /// <summary>Calls a message method (Awake, Update...) if the behaviour has one; logs what it throws.</summary>
        internal static void call(MonoBehaviour mb, string name)
        {
            MethodInfo m = findMethod(mb.GetType(), name, 0);
            if (m == null)
                return;
            object result = invoke(mb, m, null);
            // Here any message that returns an IEnumerator is run as a coroutine, including Update
            // and Awake. Unity runs a Start that returns IEnumerator as a coroutine, but it
            // rejects Update or Awake written as coroutines with a script error.
            if (result is IEnumerator routine && !mb._destroyed && mb.gameObject.activeInHierarchy)
                startCoroutine(mb, routine);
        }

        internal static bool callMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = findMethod(mb.GetType(), name, 1);
            if (m != null)
            {
                invoke(mb, m, new[] { value });
                return true;
            }
            m = findMethod(mb.GetType(), name, 0);
            if (m == null)
                return false;
            invoke(mb, m, null);
            return true;
        }

        private static object invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // invoke ---------------------------------------------------------------------

        internal static void addInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void cancelInvoke(MonoBehaviour mb, string method)
        {
            _invokes.RemoveAll(e => e.target == mb && (method == null || e.method == method));
        }

        // coroutines -----------------------------------------------------------------

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner._coroutines.Add(co);
            _coroutines.Add(co);
            co.advance();
            return co;
        }

        internal static void coroutineStopped(Coroutine co)
        {
            _coroutines.Remove(co);
        }

        private static void resumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
                if (!co.finished && co.ready(endOfFrame))
                    co.advance();
        }
    }

    /// <summary>Unity's Time: simulated, advanced by the player loop.</summary>
    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// In Unity this counts real wall-clock seconds. Here it is the simulated unscaled time, so
        /// it moves only when frames run and always equals unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        internal static void advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * _timeScale;
            time += deltaTime;
        }

        internal static void reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
