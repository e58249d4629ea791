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

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal override void destroyNow()
        {
            if (_destroyed)
                return;
            // Destroying the transform here destroys its whole game object. Unity refuses instead:
            // it logs an error that a Transform can't be destroyed and leaves the object in place.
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

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.startCoroutine(this, routine);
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

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.cancelInvoke(this, methodName);
        }
    }
}
