// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): a component lives
// on a GameObject; the player loop (PlayerLoop.cs) calls a MonoBehaviour's Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable and OnDestroy, runs its coroutines and its Invoke calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject _gameObject;

        public Component()
        {
            _gameObject = GameObject.constructing;
        }

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject?.transform; }
        }

        public override string name
        {
            get { return _gameObject?.name; }
            set { if (_gameObject != null) _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public bool TryGetComponent<T>(out T component) { return _gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _gameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _gameObject.SendMessage(methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _gameObject.SendMessageUpwards(methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            _gameObject.SendMessageUpwards(methodName, null, options);
        }

        internal override void destroyNow()
        {
            if (_destroyed)
                return;
            if (this is Transform)
            {
                _gameObject.destroyNow();
                return;
            }
            PlayerLoop.destroyComponent(this);
        }
    }

    public partial class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                PlayerLoop.enabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy; }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.startCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = PlayerLoop.invokeByName(this, methodName, value) as IEnumerator;
            if (routine == null)
                return null;
            return PlayerLoop.startCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.root == routine)
                    c.stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.methodName == methodName)
                    c.stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
                c.stop();
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.addInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.addInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            PlayerLoop.cancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.cancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return PlayerLoop.isInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.isInvoking(this, methodName);
        }
    }
}
