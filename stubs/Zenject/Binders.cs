// Stand-in for Zenject's binding syntax, InjectAttribute, InjectContext and ZenjectException
// (Zenject dependency injection library). Each fluent call records one detail of a binding that
// DiContainer reads when the contract is resolved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    internal enum BindKind
    {
        New,
        Instance,
        Method,
        NewComponentOn,
        PrefabResource,
        Prefab
    }

    internal class Binding
    {
        internal readonly List<Type> contracts = new List<Type>();
        internal readonly List<KeyValuePair<Type, object>> args = new List<KeyValuePair<Type, object>>();
        internal Type concrete;
        internal object id;
        internal BindKind kind;
        internal bool single;
        internal object instance;
        internal Func<InjectContext, object> method;
        internal GameObject gameObject;
        internal string resourcePath;
        internal UnityEngine.Object prefab;
        internal Type[] whenInjectedInto;

        internal bool matches(InjectContext context)
        {
            if (whenInjectedInto == null)
                return true;
            return context.ObjectType != null && Array.Exists(whenInjectedInto, t => t.IsAssignableFrom(context.ObjectType));
        }
    }

    /// <summary>
    /// Fewer calls than Zenject's binders offer: there is no FromInstance, AsCached or NonLazy, for
    /// instance.
    /// </summary>
    public class FromBinder
    {
        internal readonly Binding binding;

        internal FromBinder(Binding binding)
        {
            this.binding = binding;
        }

        public FromBinder FromNewComponentOn(GameObject gameObject)
        {
            binding.kind = BindKind.NewComponentOn;
            binding.gameObject = gameObject;
            return this;
        }

        public FromBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            binding.kind = BindKind.PrefabResource;
            binding.resourcePath = resourcePath;
            return this;
        }

        public FromBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            binding.kind = BindKind.Prefab;
            binding.prefab = prefab;
            return this;
        }

        public FromBinder AsSingle()
        {
            binding.single = true;
            return this;
        }

        public FromBinder AsTransient()
        {
            binding.single = false;
            return this;
        }

        /// <summary>Values handed to the constructor (or [Inject] members), matched by type.</summary>
        public FromBinder WithArguments(params object[] args)
        {
            // A null argument is stored with type object, so it can fill only a parameter or
            // member of type object; Zenject instead refuses null arguments, since it cannot tell
            // their type.
            foreach (object a in args)
                binding.args.Add(new KeyValuePair<Type, object>(a?.GetType() ?? typeof(object), a));
            return this;
        }

        /// <summary>Only for injection into objects of these types (or types derived from them).</summary>
        public FromBinder WhenInjectedInto(params Type[] targets)
        {
            binding.whenInjectedInto = targets;
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding)
        {
        }

        /// <summary>The method is called for each instance with the context of the injection.</summary>
        public FromBinder FromMethod(Func<InjectContext, TContract> method)
        {
            binding.kind = BindKind.Method;
            binding.method = context => method(context);
            return this;
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(Binding binding) : base(binding)
        {
        }

        public ConcreteIdBinderGeneric<TContract> WithId(object identifier)
        {
            binding.id = identifier;
            return this;
        }

        public FromBinder To<TConcrete>() where TConcrete : TContract
        {
            return To(typeof(TConcrete));
        }

        public FromBinder To(Type concreteType)
        {
            if (!typeof(TContract).IsAssignableFrom(concreteType))
                throw new ZenjectException("'" + concreteType.FullName + "' does not derive from '" + typeof(TContract).FullName + "'");
            binding.concrete = concreteType;
            return this;
        }
    }

    /// <summary>One injection being resolved: ObjectType is the type that receives the value.</summary>
    public class InjectContext
    {
        /// <summary>
        /// Zenject's InjectContext makes MemberType, Identifier and Optional public as well; here
        /// they are internal, so a FromMethod delegate outside this assembly can read only
        /// ObjectType.
        /// </summary>
        internal readonly Type MemberType;
        internal readonly object Identifier;
        internal readonly bool Optional;

        public Type ObjectType { get; private set; }

        internal InjectContext(Type memberType, object identifier, Type objectType, bool optional)
        {
            MemberType = memberType;
            Identifier = identifier;
            ObjectType = objectType;
            Optional = optional;
        }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
