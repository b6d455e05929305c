// Stand-in for UnityEngine.Events (not Unity): UnityEvent with listeners that Invoke calls. A scene's
// persistent calls are listeners added by whoever builds the scene; Instantiate copies them and
// points the ones that target an object inside the copied hierarchy at its copy.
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
        public int listenerCount => listeners.Count;
        public void RemoveAllListeners() => listeners.Clear();

        protected void Call(params object[] args)
        {
            foreach (var listener in listeners.ToList()) Engine.Guard(() => listener.DynamicInvoke(args));
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in listeners)
                copy.listeners.Add(d.Target is Object o && map.TryGetValue(o, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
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
        public bool isLoaded { get; internal set; }
    }

    /// <summary>One scene, built in code: loading another scene is not possible here and only logged.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = "Main", isLoaded = Engine.sceneActive };
        public static void LoadScene(string sceneName) => Debug.LogWarning("LoadScene: no scene named " + sceneName + " here");
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            foreach (var root in Engine.roots.ToList()) Object.Destroy(root);
            return new AsyncOperation();
        }
    }
}
