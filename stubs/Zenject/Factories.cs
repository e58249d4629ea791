// Stand-in for Zenject's factories, MonoInstaller, IInitializable/ITickable and the kernel that ticks
// them (Zenject dependency injection library). A factory's Create builds its value through the
// container, the call's arguments matched to the value's constructor by their declared types.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public abstract class PlaceholderFactoryBase<TValue>
    {
        [Inject]
        private DiContainer _container;

        internal TValue create(params KeyValuePair<Type, object>[] args)
        {
            Action finish;
            var value = (TValue)_container.instantiate(typeof(TValue), new List<KeyValuePair<Type, object>>(args), out finish);
            finish();
            return value;
        }

        internal static KeyValuePair<Type, object> arg<T>(T value)
        {
            return new KeyValuePair<Type, object>(typeof(T), value);
        }
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 param1)
        {
            return create(arg(param1));
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase<TValue>
    {
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return create(arg(param1), arg(param2), arg(param3));
        }
    }

    /// <summary>Zenject's older name of PlaceholderFactory.</summary>
    public class Factory<TParam1, TValue> : PlaceholderFactory<TParam1, TValue>
    {
    }

    public class Factory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TValue>
    {
    }

    public class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container;

        public virtual void InstallBindings()
        {
        }
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    /// <summary>Ticks the container's ITickables each frame (added by DiContainer.ResolveRoots).</summary>
    internal sealed class ProjectKernel : MonoBehaviour
    {
        internal readonly List<ITickable> tickables = new List<ITickable>();

        private void Update()
        {
            foreach (ITickable t in tickables.ToArray())
                t.Tick();
        }
    }
}
