// Stand-in for UniRx: ReactiveProperty, Observable.Timer/Interval on game time (ticked by a hidden MonoBehaviour, as the real library does), Subscribe and AddTo.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniRx
{
    /// <summary>Publishes its current value to each new subscriber, then every change of value.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        T value;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                foreach (var o in observers.ToList()) o.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new Disposable(() => observers.Remove(observer));
        }
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => new TimerObservable(dueTime, null);

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => new TimerObservable(dueTime, period);

        public static IObservable<long> Interval(TimeSpan period) => new TimerObservable(period, period);

        class TimerObservable : IObservable<long>
        {
            readonly TimeSpan due;
            readonly TimeSpan? period;

            public TimerObservable(TimeSpan due, TimeSpan? period)
            {
                this.due = due;
                this.period = period;
            }

            public IDisposable Subscribe(IObserver<long> observer) => MainThreadDispatcher.Schedule(observer, due, period);
        }
    }

    /// <summary>The hidden MonoBehaviour that runs timers on game time, frame by frame.</summary>
    internal class MainThreadDispatcher : MonoBehaviour
    {
        class Timer
        {
            public IObserver<long> observer;
            public float remaining;
            public TimeSpan? period;
            public long count;
            public bool disposed;
        }

        static MainThreadDispatcher instance;
        readonly List<Timer> timers = new List<Timer>();

        internal static IDisposable Schedule(IObserver<long> observer, TimeSpan due, TimeSpan? period)
        {
            if (!instance) instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
            var timer = new Timer { observer = observer, remaining = (float)due.TotalSeconds, period = period };
            instance.timers.Add(timer);
            return new Disposable(() => timer.disposed = true);
        }

        void Update()
        {
            foreach (var t in timers.ToList())
            {
                if (!t.disposed)
                {
                    t.remaining -= Time.deltaTime;
                    if (t.remaining > 0.0001f) continue;
                    Engine.Guard(() => t.observer.OnNext(t.count++));
                    if (t.period != null)
                    {
                        t.remaining += (float)t.period.Value.TotalSeconds;
                        continue;
                    }
                    Engine.Guard(t.observer.OnCompleted);
                }
                timers.Remove(t);
            }
        }
    }

    public static class ObservableExtensions
    {
        class Observer<T> : IObserver<T>
        {
            public Action<T> onNext;
            public void OnNext(T value) => onNext(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted() { }
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new Observer<T> { onNext = onNext });
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the component's GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            Disposals.Add(component.gameObject, disposable);
            return disposable;
        }
    }

    class Disposable : IDisposable
    {
        Action dispose;

        public Disposable(Action dispose) { this.dispose = dispose; }

        public void Dispose()
        {
            dispose?.Invoke();
            dispose = null;
        }
    }
}
