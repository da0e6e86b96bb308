// Replacement for the Zenject dependency-injection library: bindings, [Inject] fields, installers
// and the SceneContext that injects the scene before any other Awake. Only what the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class InjectAttribute : Attribute
    {
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    public class BindingBuilder
    {
        internal Type concrete;
        internal object instance;
        internal bool single;
        internal bool nonLazy;

        public BindingBuilder To<T>()
        {
            concrete = typeof(T);
            return this;
        }

        public BindingBuilder AsSingle()
        {
            single = true;
            return this;
        }

        public BindingBuilder AsTransient()
        {
            single = false;
            return this;
        }

        public BindingBuilder NonLazy()
        {
            nonLazy = true;
            return this;
        }
    }

    public class DiContainer
    {
        private readonly Dictionary<Type, BindingBuilder> bindings = new Dictionary<Type, BindingBuilder>();
        private readonly List<object> queued = new List<object>();

        public BindingBuilder BindInstance<T>(T instance)
        {
            var b = new BindingBuilder { concrete = typeof(T), instance = instance };
            // Binding a type again replaces its earlier binding in this stub; Zenject keeps both
            // and throws when a single Resolve finds more than one.
            bindings[typeof(T)] = b;
            return b;
        }

        public BindingBuilder Bind<T>()
        {
            var b = new BindingBuilder { concrete = typeof(T) };
            bindings[typeof(T)] = b;
            return b;
        }

        public void QueueForInject(object instance) => queued.Add(instance);

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!bindings.TryGetValue(type, out BindingBuilder b))
            {
                throw new ZenjectException("Unable to resolve type '" + type.FullName + "': it has no binding");
            }
            if (b.instance != null)
            {
                return b.instance;
            }
            ConstructorInfo ctor = b.concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            object made = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            if (b.single)
            {
                b.instance = made;
            }
            Inject(made);
            return made;
        }

        public void Inject(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                // Only [Inject] fields are filled here; Zenject also injects [Inject] properties
                // and methods.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<InjectAttribute>() != null)
                    {
                        f.SetValue(target, Resolve(f.FieldType));
                    }
                }
            }
        }

        internal void Finish()
        {
            foreach (object o in queued)
            {
                Inject(o);
            }
            foreach (var pair in bindings.Where(p => p.Value.nonLazy).ToList())
            {
                Resolve(pair.Key);
            }
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    /// <summary>Runs first: its installers, then injects the scene's behaviours and the queued objects.</summary>
    [DefaultExecutionOrder(-16000)]
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            Container = new DiContainer();
            Installers.ForEach(i => i.Install(Container));
            foreach (MonoBehaviour mb in Player.SceneBehaviours)
            {
                Container.Inject(mb);
            }
            Container.Finish();
        }
    }
}
