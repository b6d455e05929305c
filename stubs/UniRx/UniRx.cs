// Stand-in for UniRx (not UniRx): the two calls the game makes. Observable.FromCoroutine gives an
// observable whose Subscribe runs the coroutine on the engine's player loop; disposing the
// subscription stops it. MainThreadDispatcher.StartCoroutine runs a coroutine there too.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine) => new CoroutineObservable<T>(coroutine);

        sealed class CoroutineObservable<T> : IObservable<T>
        {
            readonly Func<IObserver<T>, IEnumerator> coroutine;
            public CoroutineObservable(Func<IObserver<T>, IEnumerator> coroutine) { this.coroutine = coroutine; }
            public IDisposable Subscribe(IObserver<T> observer)
            {
                var running = MainThreadDispatcher.StartCoroutine(coroutine(observer));
                return new Subscription(running);
            }
        }

        sealed class Subscription : IDisposable
        {
            readonly Coroutine running;
            public Subscription(Coroutine running) { this.running = running; }
            public void Dispose() { Engine.coroutines.Remove(running); }
        }
    }

    public static class ObservableExtensions
    {
        sealed class IgnoringObserver<T> : IObserver<T>
        {
            public void OnCompleted() { }
            public void OnError(Exception error) => Debug.LogException(error);
            public void OnNext(T value) { }
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new IgnoringObserver<T>());
    }

    public static class MainThreadDispatcher
    {
        public static Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(null, routine, null);
    }
}

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions { }
}
