/*
 * Runs an Action or a UnityEvent after a delay, using a coroutine on the given MonoBehaviour.
 * WaitForSeconds follows scaled time. Deactivating or destroying the host's GameObject stops the
 * coroutine before it fires.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Template.Helpers
{
    public static class SystemExtensions
    {
        public static void InvokeDelayed(this MonoBehaviour mono, Action action, float delay)
        {
            mono.StartCoroutine(InvokeCoroutine(action, delay));
        }

        private static System.Collections.IEnumerator InvokeCoroutine(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public static void InvokeEventDelayed(this MonoBehaviour mono, Func<UnityEvent> unityEvent, float delay)
        {
            mono.StartCoroutine(InvokeEventCoroutine(unityEvent, delay));
        }

        /// <summary>
        /// The getter is called only after the wait, so the event is read at the moment it fires. A
        /// null getter or a null event skips the call.
        /// </summary>
        private static System.Collections.IEnumerator InvokeEventCoroutine(Func<UnityEvent> unityEvent, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (unityEvent != null)
            {
                unityEvent()?.Invoke();
            }
        }
    }
}
