// Stand-in for Zenject/Extenject (not Zenject): a small working dependency-injection container with
// the binding forms the game uses (Bind/FromInstance, BindInstance, AsSingle, BindInterfacesAndSelfTo,
// FromNewComponentOnNewGameObject, BindFactory/FromComponentInNewPrefab), injection into [Inject]
// constructors, fields and methods (private ones and base classes' too), installers, a project and a
// scene context with ZenjectBinding for scene components, and IInitializable/ITickable/IFixedTickable
// driven by the engine's frames. Like Zenject it refuses to construct a MonoBehaviour with `new`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute { }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }
    public interface IFixedTickable { void FixedTick(); }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message, Exception inner = null) : base(message, inner) { }
    }

    internal sealed class Provider
    {
        internal Type concrete;
        internal object instance;
        internal bool hasInstance, single, newGameObject;
        internal UnityEngine.Object prefab;
    }

    public class DiContainer
    {
        readonly DiContainer parent;
        readonly Dictionary<Type, List<Provider>> bindings = new Dictionary<Type, List<Provider>>();
        readonly HashSet<object> injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
        readonly Stack<Type> resolving = new Stack<Type>();

        public DiContainer(DiContainer parent = null) { this.parent = parent; }

        void Register(Type contract, Provider provider)
        {
            if (!bindings.TryGetValue(contract, out var list)) bindings[contract] = list = new List<Provider>();
            list.Add(provider);
        }

        public ConcreteIdBinderGeneric<T> Bind<T>()
        {
            var p = new Provider { concrete = typeof(T) };
            Register(typeof(T), p);
            return new ConcreteIdBinderGeneric<T>(p);
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            var p = new Provider { concrete = typeof(T) };
            Register(typeof(T), p);
            foreach (var i in typeof(T).GetInterfaces()) Register(i, p);
            return new FromBinderNonGeneric(p);
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder BindInstance<T>(T instance)
        {
            var p = new Provider { concrete = instance?.GetType() ?? typeof(T), instance = instance, hasInstance = true };
            Register(typeof(T), p);
            return new ScopeConcreteIdArgConditionCopyNonLazyBinder(p);
        }

        public FactoryToChoiceIdBinder<T> BindFactory<T, TFactory>() where TFactory : PlaceholderFactory<T>
        {
            var p = new Provider { concrete = typeof(TFactory), single = true };
            Register(typeof(TFactory), p);
            return new FactoryToChoiceIdBinder<T>(p);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (type == typeof(DiContainer)) return this;
            if (bindings.TryGetValue(type, out var providers))
            {
                if (providers.Count > 1) throw new ZenjectException("Found multiple matches when only one was expected for type '" + type.Name + "'");
                return Get(providers[0]);
            }
            if (parent != null) return parent.Resolve(type);
            // Only exact bound types resolve here, whereas Zenject can also inject a List of every
            // binding for a contract.
            throw new ZenjectException("Unable to resolve '" + type.FullName + "'" + (resolving.Count > 0 ? " while building '" + resolving.Peek().Name + "'" : ""));
        }

        public List<object> ResolveAll(Type type)
        {
            var result = parent?.ResolveAll(type) ?? new List<object>();
            if (bindings.TryGetValue(type, out var providers)) result.AddRange(providers.Select(Get).Distinct(ReferenceEqualityComparer.Instance));
            return result;
        }

        object Get(Provider p)
        {
            if (p.hasInstance) return p.instance;
            var obj = Build(p);
            return obj;
        }

        object Build(Provider p)
        {
            var type = p.concrete;
            resolving.Push(type);
            try
            {
                object obj;
                if (typeof(MonoBehaviour).IsAssignableFrom(type))
                {
                    if (!p.newGameObject)
                        throw new ZenjectException("Instantiator should not be used to create new mono behaviours.  Must use InstantiatePrefabForComponent, InstantiatePrefab, or InstantiateComponent.  Tried to create type '" + type.Name + "'");
                    var go = new GameObject(type.Name);
                    go.dormant = true;
                    obj = go.AddComponent(type);
                    Keep(p, obj);
                    Inject(obj);
                    go.dormant = false;
                    Engine.Refresh(go);
                    return obj;
                }
                if (typeof(IPlaceholderFactory).IsAssignableFrom(type))
                {
                    obj = Activator.CreateInstance(type, true);
                    ((IPlaceholderFactory)obj).Setup(this, p.prefab);
                    Keep(p, obj);
                    Inject(obj);
                    return obj;
                }
                var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(c => !c.IsPrivate || c.IsDefined(typeof(InjectAttribute))).ToList();
                var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                    ?? ctors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                    ?? throw new ZenjectException("No constructor for '" + type.Name + "'");
                var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                obj = ctor.Invoke(args);
                Keep(p, obj);
                Inject(obj);
                return obj;
            }
            finally { resolving.Pop(); }
        }

        static void Keep(Provider p, object obj)
        {
            if (!p.single) return;
            p.instance = obj;
            p.hasInstance = true;
        }

        /// <summary>Fills an object's [Inject] fields, then calls its [Inject] methods, base classes first.</summary>
        public void Inject(object obj)
        {
            if (obj == null || !injected.Add(obj)) return;
            var hierarchy = new List<Type>();
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType) hierarchy.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in hierarchy)
            {
                // Only fields and methods are injected, though the attribute allows properties;
                // Zenject injects [Inject] properties too.
                foreach (var f in t.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute))))
                    f.SetValue(obj, Resolve(f.FieldType));
            }
            foreach (var t in hierarchy)
                foreach (var m in t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    var args = m.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                    try { m.Invoke(obj, args); }
                    catch (TargetInvocationException e) { throw new ZenjectException("Error in " + t.Name + "." + m.Name + ": " + e.InnerException?.Message, e.InnerException); }
                }
        }

        public void InjectGameObject(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb);
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal readonly Provider provider;
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Provider provider) { this.provider = provider; }
        public ScopeConcreteIdArgConditionCopyNonLazyBinder AsSingle() { provider.single = true; return this; }
    }

    public class FromBinderNonGeneric : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinderNonGeneric(Provider provider) : base(provider) { }
        /// <summary>The component is added to a new GameObject and injected before its Awake.</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewGameObject() { provider.newGameObject = true; return this; }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinderNonGeneric
    {
        internal ConcreteIdBinderGeneric(Provider provider) : base(provider) { }
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            provider.instance = instance;
            provider.hasInstance = true;
            return this;
        }
    }

    public class FactoryToChoiceIdBinder<TContract>
    {
        readonly Provider provider;
        internal FactoryToChoiceIdBinder(Provider provider) { this.provider = provider; }
        public FactoryToChoiceIdBinder<TContract> FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            provider.prefab = prefab;
            return this;
        }
    }

    internal interface IPlaceholderFactory { void Setup(DiContainer container, UnityEngine.Object prefab); }

    /// <summary>Create() instantiates the bound prefab, injects its hierarchy before Awake and returns its component.</summary>
    public class PlaceholderFactory<TValue> : IPlaceholderFactory
    {
        DiContainer container;
        UnityEngine.Object prefab;
        void IPlaceholderFactory.Setup(DiContainer c, UnityEngine.Object p) { container = c; prefab = p; }

        public TValue Create()
        {
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException("No prefab bound for the factory of '" + typeof(TValue).Name + "'");
            var clone = Cloner.Clone(source, null, false);
            container.InjectGameObject(clone);
            clone.dormant = false;
            Engine.Refresh(clone);
            return clone.GetComponentInChildren<TValue>(true);
        }
    }

    public abstract class MonoInstallerBase : MonoBehaviour
    {
        public DiContainer Container { get; set; }
        public virtual void InstallBindings() { }
    }
    public class MonoInstaller : MonoInstallerBase { }
    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public abstract class ScriptableObjectInstallerBase : ScriptableObject
    {
        public DiContainer Container { get; set; }
        public virtual void InstallBindings() { }
    }
    public class ScriptableObjectInstaller : ScriptableObjectInstallerBase { }
    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived> { }

    /// <summary>A scene component that binds the listed components in the scene's container, as in the inspector.</summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components = new Component[0];
    }

    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstallerBase> Installers = new List<MonoInstallerBase>();
        public List<ScriptableObjectInstallerBase> ScriptableObjectInstallers = new List<ScriptableObjectInstallerBase>();
        public DiContainer Container { get; protected set; }
        List<ITickable> tickables = new List<ITickable>();
        List<IFixedTickable> fixedTickables = new List<IFixedTickable>();
        List<IInitializable> initializables = new List<IInitializable>();
        bool initialized;

        protected void InstallInstallers()
        {
            foreach (var installer in ScriptableObjectInstallers) { Container.Inject(installer); installer.Container = Container; installer.InstallBindings(); }
            foreach (var installer in Installers) { Container.Inject(installer); installer.Container = Container; installer.InstallBindings(); }
        }

        protected void ResolveRoots()
        {
            initializables = Container.ResolveAll(typeof(IInitializable)).Cast<IInitializable>().ToList();
            tickables = Container.ResolveAll(typeof(ITickable)).Cast<ITickable>().ToList();
            fixedTickables = Container.ResolveAll(typeof(IFixedTickable)).Cast<IFixedTickable>().ToList();
        }

        /// <summary>Zenject's kernel: IInitializable once, then the tickables every frame.</summary>
        protected void InitializeRoots()
        {
            if (initialized) return;
            initialized = true;
            foreach (var i in initializables) i.Initialize();
            // No late ticks or disposal happen here, whereas Zenject also runs ILateTickable and
            // disposes IDisposable bindings when the context is destroyed.
            Engine.frameHooks.Add(() => { foreach (var t in tickables.ToList()) t.Tick(); });
            Engine.fixedHooks.Add(() => { foreach (var t in fixedTickables.ToList()) t.FixedTick(); });
        }
    }

    /// <summary>The project-wide context (a prefab in Resources in Unity): installed once, parent of every scene context.</summary>
    public class ProjectContext : Context
    {
        /// <summary>
        /// Null unless assigned, whereas Zenject creates the project context from its Resources
        /// prefab by itself.
        /// </summary>
        public static ProjectContext Instance { get; set; }
        public bool installed { get; private set; }

        public void EnsureInstalled()
        {
            if (installed) return;
            installed = true;
            Container = new DiContainer();
            InstallInstallers();
            ResolveRoots();
            InitializeRoots();
        }
    }

    /// <summary>The scene's context: runs first in the scene, installs, binds ZenjectBindings and injects every scene component before their Awake.</summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        void Awake()
        {
            ProjectContext.Instance?.EnsureInstalled();
            Container = new DiContainer(ProjectContext.Instance?.Container);
            InstallInstallers();
            var sceneBehaviours = Engine.roots.Where(r => r.GetComponent<ProjectContext>() == null)
                .SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (var binding in sceneBehaviours.OfType<ZenjectBinding>())
                foreach (var c in binding.Components)
                    typeof(DiContainer).GetMethod(nameof(DiContainer.BindInstance)).MakeGenericMethod(c.GetType()).Invoke(Container, new object[] { c });
            foreach (var mb in sceneBehaviours) Container.Inject(mb);
            ResolveRoots();
        }

        void Start() => InitializeRoots();
    }
}
