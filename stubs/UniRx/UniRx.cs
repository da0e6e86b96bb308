// Replacement for the UniRx reactive library: observables, subjects, timers on game time,
// per-frame polling (ObserveEveryValueChanged), coroutines as observables and a real HTTP GET.
// Its per-frame work runs in a MonoBehaviour it creates for itself, as a main-thread dispatcher.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
    public interface IObserver<in T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }

    public interface IObservable<out T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public struct Unit
    {
        public static Unit Default => default(Unit);
        public override string ToString() => "()";
    }

    public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

    internal sealed class Disposable : IDisposable
    {
        private Action dispose;

        public Disposable(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            dispose?.Invoke();
            dispose = null;
        }
    }

    internal sealed class Observer<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;

        public Observer(Action<T> onNext, Action<Exception> onError = null, Action onCompleted = null)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) => onNext?.Invoke(value);
        public void OnCompleted() => onCompleted?.Invoke();

        public void OnError(Exception error)
        {
            if (onError == null)
            {
                throw error;
            }
            onError(error);
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    public sealed class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new Disposable(() => observers.Remove(observer));
        }

        /// <summary>
        /// Unlike UniRx, OnCompleted and OnError do not end the subject: observers stay subscribed,
        /// later OnNext calls still reach them and a late subscriber gets no completion.
        /// </summary>
        public void OnNext(T value) => Array.ForEach(observers.ToArray(), o => o.OnNext(value));
        public void OnError(Exception error) => Array.ForEach(observers.ToArray(), o => o.OnError(error));
        public void OnCompleted() => Array.ForEach(observers.ToArray(), o => o.OnCompleted());
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new Observer<T>(null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(new Observer<T>(onNext, onError));

        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector,
            FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class
        {
            // frameCountType and fastDestroyCheck are ignored: every check runs in the
            // dispatcher's Update, where UniRx can poll on FixedUpdate or at end of frame.
            return new AnonymousObservable<TProperty>(observer =>
            {
                TProperty last = propertySelector(source);
                observer.OnNext(last);
                return MainThreadDispatcher.Every(() =>
                {
                    if (source is UnityEngine.Object o && o == null)
                    {
                        observer.OnCompleted();
                        return false;
                    }
                    TProperty now = propertySelector(source);
                    if (!EqualityComparer<TProperty>.Default.Equals(now, last))
                    {
                        last = now;
                        observer.OnNext(now);
                    }
                    return true;
                });
            });
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) => source.Subscribe(x => text.text = x.ToString());

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            // Disposal comes from a per-frame check, so it runs in the first dispatcher Update
            // after the object is destroyed, not in OnDestroy as in UniRx.
            MainThreadDispatcher.Every(() =>
            {
                if (gameObject != null)
                {
                    return true;
                }
                disposable.Dispose();
                return false;
            });
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable => disposable.AddTo(component.gameObject);
    }

    public static class Observable
    {
        /// <summary>Fires once after dueTime of game time (Time.deltaTime).</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => new AnonymousObservable<long>(observer =>
        {
            float left = (float)dueTime.TotalSeconds;
            return MainThreadDispatcher.Every(() =>
            {
                left -= Time.deltaTime;
                if (left > 0)
                {
                    return true;
                }
                observer.OnNext(0);
                observer.OnCompleted();
                return false;
            });
        });

        public static IObservable<long> EveryUpdate() => new AnonymousObservable<long>(observer =>
            MainThreadDispatcher.Every(() =>
            {
                // Emits Time.frameCount, where UniRx's EveryUpdate emits a count starting at 0 on
                // subscription.
                observer.OnNext(Time.frameCount);
                return true;
            }));

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => new AnonymousObservable<Unit>(observer =>
        {
            bool cancelled = false;
            MainThreadDispatcher.Instance.StartCoroutine(Wrap(coroutine(), observer, () => cancelled));
            // Disposing only suppresses OnNext and OnCompleted: the coroutine keeps running to its
            // end, where UniRx stops stepping it.
            return new Disposable(() => cancelled = true);
        });

        private static IEnumerator Wrap(IEnumerator inner, IObserver<Unit> observer, Func<bool> cancelled)
        {
            yield return inner;
            if (!cancelled())
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }
        }
    }

    public static class ObservableWWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>A real HTTP GET; the answer arrives on the main loop.</summary>
        public static IObservable<string> Get(string url) => new AnonymousObservable<string>(observer =>
        {
            // HttpClient with a 30-second timeout stands in for Unity's web request; disposing
            // stops only the polling while the request runs on, and a failure arrives as the
            // task's base exception, not UniRx's WWWErrorException.
            Task<string> task = client.GetStringAsync(url);
            return MainThreadDispatcher.Every(() =>
            {
                if (!task.IsCompleted)
                {
                    return true;
                }
                if (task.IsFaulted || task.IsCanceled)
                {
                    observer.OnError(task.Exception?.GetBaseException() ?? new TaskCanceledException());
                }
                else
                {
                    observer.OnNext(task.Result);
                    observer.OnCompleted();
                }
                return false;
            });
        });
    }

    /// <summary>Runs UniRx's per-frame work on the main loop.</summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher instance;
        private readonly List<Func<bool>> work = new List<Func<bool>>();
        private static readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        /// <summary>Calls step each frame until it returns false or the returned handle is disposed.</summary>
        internal static IDisposable Every(Func<bool> step)
        {
            bool live = true;
            Instance.work.Add(() => live && step());
            return new Disposable(() => live = false);
        }

        /// <summary>Runs action(state) on the main loop's next frame; safe to call from any thread.</summary>
        public static void Post(Action<object> action, object state) => posted.Enqueue(() => action(state));

        private void Update()
        {
            while (posted.TryDequeue(out Action action))
            {
                work.Add(() => { action(); return false; });
            }
            int count = work.Count;
            var done = new HashSet<Func<bool>>();
            for (int i = 0; i < count; i++)
            {
                Func<bool> step = work[i];
                try
                {
                    if (!step())
                    {
                        done.Add(step);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done.Add(step);
                }
            }
            work.RemoveAll(done.Contains);
        }
    }
}

namespace UniRx.Triggers
{
}
