/*
 * Base for components that copy a value from a data source onto a sibling UI component. In Start
 * it locates that component and the enclosing WindowInfo, hooks language changes, runs the
 * subclass's initialized hook, and then calls refresh. refresh resolves the source, applies the
 * binding and, in listenField mode, subscribes to the source's change events. Change events and
 * language switches are filtered and forwarded to the subclass's applyBinding or languageChanged.
 */
using UnityEngine;
using Zenject;

namespace Engine.Bindings {
    public abstract class UIBinding<T> : MonoBehaviour where T : Component
    {
        public ValueSourceType valueSourceType;
        public UpdateType updateType;
        public string sourceProviderObjectKey;
        protected T _component;
        protected WindowInfo _windowInfo;
        protected object _sourceObject;
        [InjectAttribute] protected ILog _log;
        [InjectAttribute] protected Localization.ILanguageSource _languageSource;
        /// <summary>
        /// True only while OnChanged is attached to the current _sourceObject; refresh and
        /// OnDestroy use it to detach from the right object.
        /// </summary>
        private bool _isSubscribed;

        protected abstract bool needToUpdate(string field);
        protected abstract void applyBinding();

        public void Start()
        {
            _component = gameObject.GetComponent<T>();
            _windowInfo = gameObject.GetComponentInParent<WindowInfo>();

            if (_languageSource != null)
                _languageSource.OnChanged += OnLanguageChanged;
            
            // Missing components are only logged; Start carries on to initialized and refresh.
            if (_component == null)
            {
                _log.logErrorFormat("no {0} component on object: {1}", typeof(T).FullName, Utils.createFullNameOfObject(this));
            }


            if (_windowInfo == null)
            {
                _log.logErrorFormat("no WindowInfo component on object: {0}", Utils.createFullNameOfObject(this));
            }

            initialized();
            refresh();
        }

        public void refresh()
        {
            // Detaches from the old source before findSourceObject can replace it, so repeated
            // refresh calls do not leave a stale or doubled subscription.
            if(_isSubscribed)
            {
                _isSubscribed = false;
                ((IObservable)_sourceObject).OnChanged -= OnChanged;
            }

            findSourceObject();
            applyBinding();

            var incc = _sourceObject as IObservable;
            // Sources that do not implement IObservable, and update types other than listenField,
            // get no change subscription.
            if(updateType == UpdateType.listenField && incc != null)
            {
                incc.OnChanged += OnChanged;
                _isSubscribed = true;
            }
        }

        public void OnDestroy()
        {
            if (_languageSource != null)
                _languageSource.OnChanged -= OnLanguageChanged;

            if(_isSubscribed)
            {
                // Unsubscribes from the current source; earlier sources were dropped by refresh.
                var incc = (IObservable)_sourceObject;
                incc.OnChanged -= OnChanged;
            }
        }

        private void findSourceObject()
        {
            switch (valueSourceType)
            {
                case ValueSourceType.model:
                case ValueSourceType.view:
                case ValueSourceType.presenter:
                    _sourceObject = BindingHelper.getSourceObject(_windowInfo.window, valueSourceType);
                    break;
                // If no provider exists up the hierarchy, the error is logged and the previous
                // _sourceObject is kept.
                case ValueSourceType.sourceProvider:
                    var provider = BindingHelper.findSourceProvider(gameObject);
                    if (provider != null)
                    {
                        _sourceObject = provider.getSource(sourceProviderObjectKey);
                    } else {
                        _log.logErrorFormat("source provider not found on object: {0}", Utils.createFullNameOfObject(this));
                    }
                    break;
                // none leaves _sourceObject as it is.
                case ValueSourceType.none:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void OnChanged(string field, object old, object val)
        {
            if (needToUpdate(field))
            {
                applyBinding();
            }
        }

        private void OnLanguageChanged(string field, object o, object n)
        {
            // Only changes to the activeLanguage field reach languageChanged.
            if (field == "activeLanguage")
            {
                languageChanged();
            }
        }

        protected virtual void initialized() { }

        protected virtual void languageChanged() { }
    }
}
