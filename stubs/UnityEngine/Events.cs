// Stand-in for UnityEngine.Events (not Unity): UnityEvent with listeners that Invoke calls. A scene's
// persistent calls are listeners added by whoever builds the scene; Instantiate copies them and
// points the ones that target an object inside the copied hierarchy at its copy. Also the namespaces
// UnityEngine.Audio and UnityEngine.Serialization (named by usings only) and SceneManagement: one
// scene, built in code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();

        protected void Call(params object[] args)
        {
            foreach (var listener in listeners.ToList()) Engine.Guard(() => listener.DynamicInvoke(args));
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in listeners)
                copy.listeners.Add(d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), Remap(d.Target, map), d.Method));
            return copy;
        }

        // A listener on an object inside the copied hierarchy, directly or through a closure's
        // captured variables, is pointed at the object's copy.
        static object Remap(object target, Dictionary<Object, Object> map)
        {
            if (target is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (!target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return target;
            var fields = target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (!fields.Any(f => f.GetValue(target) is Object captured && map.ContainsKey(captured))) return target;
            var closure = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(target.GetType());
            foreach (var f in fields) f.SetValue(closure, f.GetValue(target) is Object captured && map.TryGetValue(captured, out var copyOf) ? copyOf : f.GetValue(target));
            return closure;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void Invoke(T0 arg0, T1 arg1) => Call(arg0, arg1);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.roots.Where(r => !r.destroyed).ToArray();
    }

    /// <summary>One scene, built in code: loading another scene is not possible here and only logged.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = "Main" };
        public static void LoadScene(string sceneName) => Debug.LogWarning("LoadScene: no scene named " + sceneName + " here");
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            foreach (var root in Engine.roots.ToList()) Object.Destroy(root);
            return new AsyncOperation();
        }
    }
}
