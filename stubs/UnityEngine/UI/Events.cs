// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with zero to
// three arguments. Listeners added at run time are kept in a [NonSerialized] list, so a clone of a
// prefab starts with an event of its own and no listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> _listeners;

        protected void addListener(Delegate call)
        {
            if (call == null)
                return;
            if (_listeners == null)
                _listeners = new List<Delegate>();
            _listeners.Add(call);
        }

        protected void removeListener(Delegate call)
        {
            _listeners?.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners?.Clear();
        }

        /// <summary>The listeners at the time of the call, so a listener may add or remove others.</summary>
        protected Delegate[] listeners()
        {
            return _listeners == null ? Array.Empty<Delegate>() : _listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { addListener(call); }
        public void RemoveListener(UnityAction call) { removeListener(call); }

        public void Invoke()
        {
            foreach (Delegate d in listeners())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { addListener(call); }
        public void RemoveListener(UnityAction<T0> call) { removeListener(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in listeners())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { addListener(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in listeners())
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { addListener(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { removeListener(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in listeners())
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }
}
