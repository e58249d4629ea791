// Stand-in for Zenject's DiContainer (Zenject dependency injection library): a working container.
// Bindings map contract types (and ids) to a way of making the instance; singles are kept for the
// container's life; constructors, then [Inject] fields, properties and methods are injected.
// MonoBehaviours are never new'ed: they are added to a GameObject under the project context, injected
// while inactive and then activated, so Awake runs after injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<object, object> _singles = new Dictionary<object, object>();
        private readonly HashSet<object> _constructing = new HashSet<object>();
        private readonly List<Type> _building = new List<Type>();
        private GameObject _context;

        private static readonly Dictionary<Type, InjectInfo> _infos = new Dictionary<Type, InjectInfo>();
        private static List<Type> _behaviourTypes;

        public DiContainer()
        {
            Binding self = addBinding(typeof(DiContainer));
            self.kind = BindKind.Instance;
            self.instance = this;
        }

        // binding ----------------------------------------------------------------------

        private Binding addBinding(params Type[] contracts)
        {
            var b = new Binding();
            b.contracts.AddRange(contracts);
            b.concrete = contracts.Length == 1 ? contracts[0] : null;
            _bindings.Add(b);
            return b;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(addBinding(typeof(TContract)));
        }

        /// <summary>
        /// Zenject's non-generic Bind returns a binder that has WithId and To; this one returns a
        /// plain FromBinder. Because addBinding sets the concrete type to the single contract, such
        /// a binding always builds the contract type itself.
        /// </summary>
        public FromBinder Bind(Type contractType)
        {
            return new FromBinder(addBinding(contractType));
        }

        /// <summary>Binds every interface of T to one T (shared when AsSingle).</summary>
        public FromBinder BindInterfacesTo<T>()
        {
            Binding b = addBinding(typeof(T).GetInterfaces());
            b.concrete = typeof(T);
            return new FromBinder(b);
        }

        /// <summary>
        /// Zenject's BindFactory returns a binder for choosing how the factory makes its objects.
        /// These overloads return nothing: the factory is bound as a single of its own class, with
        /// no further setup.
        /// </summary>
        public void BindFactory<TParam1, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TContract>
        {
            bindFactory(typeof(TFactory), typeof(TFactory));
        }

        public void BindFactory<TParam1, TParam2, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TContract>
        {
            bindFactory(typeof(TFactory), typeof(TFactory));
        }

        public void BindFactory<TParam1, TParam2, TParam3, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TContract>
        {
            bindFactory(typeof(TFactory), typeof(TFactory));
        }

        public void BindFactoryCustomInterface<TParam1, TContract, TFactory, TFactoryContract>()
            where TFactory : PlaceholderFactory<TParam1, TContract>, TFactoryContract
        {
            bindFactory(typeof(TFactoryContract), typeof(TFactory));
        }

        private void bindFactory(Type contract, Type factory)
        {
            Binding b = addBinding(contract);
            b.concrete = factory;
            b.single = true;
        }

        public bool HasBinding<TContract>()
        {
            return _bindings.Any(b => b.contracts.Contains(typeof(TContract)) && b.id == null);
        }

        public bool Unbind<TContract>()
        {
            return UnbindId<TContract>(null);
        }

        public bool UnbindId<TContract>(object identifier)
        {
            bool found = false;
            foreach (Binding b in _bindings.ToArray())
            {
                if (!Equals(b.id, identifier) || !b.contracts.Remove(typeof(TContract)))
                    continue;
                found = true;
                if (b.contracts.Count == 0)
                    _bindings.Remove(b);
            }
            return found;
        }

        // resolving --------------------------------------------------------------------

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            return resolve(new InjectContext(contractType, null, null, false));
        }

        public TContract ResolveId<TContract>(object identifier)
        {
            return (TContract)resolve(new InjectContext(typeof(TContract), identifier, null, false));
        }

        public TContract TryResolveId<TContract>(object identifier) where TContract : class
        {
            return (TContract)resolve(new InjectContext(typeof(TContract), identifier, null, true));
        }

        private object resolve(InjectContext context)
        {
            Binding b = findBinding(context);
            if (b != null)
                return provide(b, context);
            if (context.Optional)
                return null;
            throw new ZenjectException("Unable to resolve '" + describe(context) + "'" + chain());
        }

        private Binding findBinding(InjectContext context)
        {
            List<Binding> matches = _bindings.Where(b => b.contracts.Contains(context.MemberType)
                && Equals(b.id, context.Identifier) && b.matches(context)).ToList();
            if (matches.Count > 1 && matches.Any(b => b.whenInjectedInto != null))
                matches = matches.Where(b => b.whenInjectedInto != null).ToList();
            if (matches.Count > 1)
                throw new ZenjectException("Found multiple matches when resolving '" + describe(context) + "'" + chain());
            return matches.FirstOrDefault();
        }

        private static string describe(InjectContext context)
        {
            string s = context.MemberType.FullName;
            if (context.Identifier != null)
                s += "' with id '" + context.Identifier;
            if (context.ObjectType != null)
                s += "' for '" + context.ObjectType.FullName;
            return s;
        }

        private string chain()
        {
            return _building.Count == 0 ? "" : " (object graph: " + string.Join(" > ", _building.Select(t => t.Name)) + ")";
        }

        /// <summary>The instance for a binding, by its scope. A single is stored once constructed and
        /// before its members are injected, so members may depend on it in a circle (as in Zenject).</summary>
        private object provide(Binding b, InjectContext context)
        {
            Action finish;
            object instance;
            if (!b.single)
            {
                instance = create(b, context, out finish);
                finish();
                return instance;
            }
            object key = b.kind == BindKind.New ? (object)b.concrete : b;
            if (_singles.TryGetValue(key, out instance))
                return instance;
            if (!_constructing.Add(key))
                throw new ZenjectException("Circular dependency on '" + b.concrete.FullName + "'" + chain());
            try
            {
                instance = create(b, context, out finish);
            }
            finally
            {
                _constructing.Remove(key);
            }
            _singles[key] = instance;
            finish();
            return instance;
        }

        private object create(Binding b, InjectContext context, out Action finish)
        {
            finish = () => { };
            var args = new List<KeyValuePair<Type, object>>(b.args);
            switch (b.kind)
            {
                case BindKind.Instance:
                    return b.instance;
                case BindKind.Method:
                    return b.method(context);
                case BindKind.NewComponentOn:
                    Component c = b.gameObject.AddComponent(b.concrete);
                    finish = () => injectMembers(c, args, true);
                    return c;
                case BindKind.PrefabResource:
                case BindKind.Prefab:
                    return fromPrefab(b, out finish);
                default:
                    return instantiate(b.concrete, args, out finish);
            }
        }

        /// <summary>Constructs a type (its constructor injected, extra arguments matched by type);
        /// <paramref name="finish"/> injects its members.</summary>
        internal object instantiate(Type type, List<KeyValuePair<Type, object>> args, out Action finish)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new ZenjectException("Cannot instantiate abstract type '" + type.FullName + "'" + chain());
            if (_building.Count > 100)
                throw new ZenjectException("Circular dependency building '" + type.FullName + "'" + chain());
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                var go = new GameObject(type.Name);
                go.SetActive(false);
                go.transform.SetParent(contextObject().transform, false);
                Component c = go.AddComponent(type);
                finish = () =>
                {
                    injectMembers(c, args, true);
                    go.SetActive(true);
                };
                return c;
            }
            ConstructorInfo ctor = infoOf(type).constructor;
            if (ctor == null)
                throw new ZenjectException("No constructor found for '" + type.FullName + "'" + chain());
            object obj;
            _building.Add(type);
            try
            {
                object[] values = ctor.GetParameters().Select(p => parameterValue(p, type, args)).ToArray();
                obj = call(() => ctor.Invoke(values), type);
            }
            finally
            {
                _building.RemoveAt(_building.Count - 1);
            }
            finish = () => injectMembers(obj, args, true);
            return obj;
        }

        private object parameterValue(ParameterInfo p, Type objectType, List<KeyValuePair<Type, object>> args)
        {
            var attr = p.GetCustomAttribute<InjectAttribute>();
            bool optional = p.HasDefaultValue || (attr != null && attr.Optional);
            object value;
            if (valueFor(p.ParameterType, attr?.Id, optional, objectType, args, out value))
                return value;
            if (p.HasDefaultValue)
                return p.DefaultValue;
            return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
        }

        /// <summary>An extra argument of the type (used once), else the bound instance.</summary>
        private bool valueFor(Type type, object id, bool optional, Type objectType, List<KeyValuePair<Type, object>> args, out object value)
        {
            for (int i = 0; i < args.Count; i++)
            {
                if (type.IsAssignableFrom(args[i].Key))
                {
                    value = args[i].Value;
                    args.RemoveAt(i);
                    return true;
                }
            }
            var context = new InjectContext(type, id, objectType, optional);
            Binding b = findBinding(context);
            if (b == null && !optional)
                throw new ZenjectException("Unable to resolve '" + describe(context) + "'" + chain());
            value = b == null ? null : provide(b, context);
            return b != null;
        }

        private object call(Func<object> invoke, Type type)
        {
            try
            {
                return invoke();
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                if (inner is ZenjectException)
                    ExceptionDispatchInfo.Capture(inner).Throw();
                throw new ZenjectException("Exception while building '" + type.FullName + "': " + inner.Message + chain(), inner);
            }
        }

        // injecting --------------------------------------------------------------------

        /// <summary>Injects the [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable)
        {
            // Zenject's Inject does not do this. Here the first MonoInstaller passed in becomes
            // the parent of objects the container creates, and later installers do not change it.
            if (_context == null && injectable is MonoInstaller installer)
                _context = installer.gameObject;
            injectMembers(injectable, new List<KeyValuePair<Type, object>>(), false);
        }

        /// <summary>Injects every MonoBehaviour of the hierarchy, children first (as Zenject injects
        /// scene objects).</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            gameObject.injector = Inject;
            var children = new List<GameObject>();
            for (int i = 0; i < gameObject.transform.childCount; i++)
                children.Add(gameObject.transform.GetChild(i).gameObject);
            foreach (GameObject child in children)
                InjectGameObject(child);
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                Inject(mb);
        }

        private void injectMembers(object obj, List<KeyValuePair<Type, object>> args, bool checkArgs)
        {
            Type type = obj.GetType();
            InjectInfo info = infoOf(type);
            _building.Add(type);
            try
            {
                object value;
                foreach (FieldInfo f in info.fields)
                {
                    var attr = f.GetCustomAttribute<InjectAttribute>();
                    if (valueFor(f.FieldType, attr.Id, attr.Optional, type, args, out value))
                        f.SetValue(obj, value);
                }
                foreach (PropertyInfo p in info.properties)
                {
                    var attr = p.GetCustomAttribute<InjectAttribute>();
                    if (valueFor(p.PropertyType, attr.Id, attr.Optional, type, args, out value))
                        p.SetValue(obj, value);
                }
                foreach (MethodInfo m in info.methods)
                {
                    object[] values = m.GetParameters().Select(p => parameterValue(p, type, args)).ToArray();
                    call(() => m.Invoke(obj, values), type);
                }
                if (checkArgs && args.Count > 0)
                    throw new ZenjectException("Passed unnecessary parameters when injecting into '" + type.FullName + "': "
                        + string.Join(", ", args.Select(a => a.Key.Name)) + chain());
            }
            finally
            {
                _building.RemoveAt(_building.Count - 1);
            }
        }

        private class InjectInfo
        {
            public ConstructorInfo constructor;
            public readonly List<FieldInfo> fields = new List<FieldInfo>();
            public readonly List<PropertyInfo> properties = new List<PropertyInfo>();
            public readonly List<MethodInfo> methods = new List<MethodInfo>();
        }

        /// <summary>What to inject into a type: the [Inject] constructor, else the one public one
        /// (most parameters); [Inject] members of the base classes first.</summary>
        private static InjectInfo infoOf(Type type)
        {
            InjectInfo info;
            if (_infos.TryGetValue(type, out info))
                return info;
            info = new InjectInfo();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            ConstructorInfo[] ctors = type.GetConstructors(flags);
            ConstructorInfo[] chosen = ctors.Where(c => c.IsDefined(typeof(InjectAttribute), false)).ToArray();
            if (chosen.Length == 0)
                chosen = ctors.Where(c => c.IsPublic).ToArray();
            if (chosen.Length == 0)
                chosen = ctors;
            info.constructor = chosen.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            var hierarchy = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                hierarchy.Insert(0, t);
            foreach (Type t in hierarchy)
            {
                info.fields.AddRange(t.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute), false)));
                info.properties.AddRange(t.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute), false)));
                info.methods.AddRange(t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), false)));
            }
            _infos[type] = info;
            return info;
        }

        // prefabs and the project context -----------------------------------------------

        /// <summary>The GameObject created objects live under: the first installer's, else a new
        /// "ProjectContext" kept across scene loads.</summary>
        private GameObject contextObject()
        {
            if (_context == null)
            {
                _context = new GameObject("ProjectContext");
                UnityEngine.Object.DontDestroyOnLoad(_context);
            }
            return _context;
        }

        /// <summary>Clones the prefab inactive, injects the clone's hierarchy, then activates it.</summary>
        private object fromPrefab(Binding b, out Action finish)
        {
            Type type = b.concrete;
            GameObject prefab = b.kind == BindKind.PrefabResource ? prefabResource(b) : b.prefab as GameObject ?? (b.prefab as Component)?.gameObject;
            if (prefab == null)
                throw new ZenjectException("Null prefab given for '" + type.FullName + "'" + chain());
            bool wasActive = prefab.activeSelf;
            GameObject clone;
            prefab.SetActive(false);
            try
            {
                clone = UnityEngine.Object.Instantiate(prefab, contextObject().transform, false);
            }
            finally
            {
                prefab.SetActive(wasActive);
            }
            Component component = clone.GetComponentInChildren(type, true);
            if (component == null)
                throw new ZenjectException("Could not find component '" + type.FullName + "' in prefab '" + prefab.name + "'" + chain());
            finish = () =>
            {
                InjectGameObject(clone);
                if (wasActive)
                    clone.SetActive(true);
            };
            return component;
        }

        /// <summary>The resource prefab; when it holds no component of the bound type, a prefab of
        /// the one MonoBehaviour class that implements it.</summary>
        private GameObject prefabResource(Binding b)
        {
            if (b.prefab != null)
                return (GameObject)b.prefab;
            Type type = b.concrete;
            GameObject prefab = Resources.Load<GameObject>(b.resourcePath);
            // Zenject fails when no prefab is at the resource path, or when the prefab lacks the
            // bound component. In both cases this stub builds a prefab from the implementing class
            // instead.
            if (prefab == null || prefab.GetComponentsInChildren(type, true).Length == 0)
            {
                Type[] classes = behaviourTypes().Where(type.IsAssignableFrom).ToArray();
                if (classes.Length != 1)
                    throw new ZenjectException("Prefab '" + b.resourcePath + "' has no '" + type.FullName + "' and "
                        + classes.Length + " MonoBehaviour classes implement it" + chain());
                prefab = Resources.BuildPrefab(classes[0], b.resourcePath.Split('/').Last());
            }
            b.prefab = prefab;
            return prefab;
        }

        private static List<Type> behaviourTypes()
        {
            if (_behaviourTypes != null)
                return _behaviourTypes;
            _behaviourTypes = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                _behaviourTypes.AddRange(types.Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition));
            }
            return _behaviourTypes;
        }

        // roots ------------------------------------------------------------------------

        /// <summary>Called by the host after InstallBindings: builds every IInitializable and ITickable,
        /// initializes them and ticks them each frame from a kernel on the project context.</summary>
        public void ResolveRoots()
        {
            // Zenject's ResolveRoots resolves the NonLazy bindings and leaves IInitializable and
            // ITickable to the kernel's managers. This one has no NonLazy and does both itself, in
            // binding order rather than by priority. Every ITickable is built before the first
            // Initialize call.
            List<object> initializables = resolveAll(typeof(IInitializable));
            ProjectKernel kernel = contextObject().AddComponent<ProjectKernel>();
            kernel.tickables.AddRange(resolveAll(typeof(ITickable)).Cast<ITickable>());
            foreach (IInitializable i in initializables.Cast<IInitializable>())
                i.Initialize();
        }

        private List<object> resolveAll(Type contract)
        {
            return _bindings.Where(b => b.contracts.Contains(contract)).ToList()
                .Select(b => provide(b, new InjectContext(contract, b.id, null, false))).ToList();
        }
    }
}
