// Stand-in for UniRx: the Observable factories and operators the app calls, and AddTo. Time and
// frames are the engine's: timed work is stepped once a frame from UnityEngine.Engine.Updated.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>One 0 once the engine time has passed, then completion.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new AnonymousObservable<long>(observer =>
            {
                var due = Time.time + (float)dueTime.TotalSeconds;
                return FrameLoop.Run(() =>
                {
                    if (Time.time < due) return true;
                    observer.OnNext(0L);
                    observer.OnCompleted();
                    return false;
                });
            });
        }

        /// <summary>0, 1, 2... once every period of engine time, at most one a frame.</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return new AnonymousObservable<long>(observer =>
            {
                var seconds = (float)period.TotalSeconds;
                var due = Time.time + seconds;
                var count = 0L;
                return FrameLoop.Run(() =>
                {
                    if (Time.time < due) return true;
                    due += seconds;
                    observer.OnNext(count++);
                    return true;
                });
            });
        }

        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(
            Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
        {
            return new AnonymousObservable<TEventArgs>(observer =>
            {
                var handler = conversion(observer.OnNext);
                addHandler(handler);
                return new Disposable(() => removeHandler(handler));
            });
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new AnonymousObserver<T>(onNext));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new AnonymousObservable<T>(observer => source.Subscribe(new AnonymousObserver<T>(
                value => { if (predicate(value)) observer.OnNext(value); }, observer.OnError, observer.OnCompleted)));
        }

        /// <summary>Hides the source, so a subject cannot be cast back and fed.</summary>
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) =>
            new AnonymousObservable<T>(source.Subscribe);

        /// <summary>Each value, and the completion, that many engine frames later.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
        {
            return new AnonymousObservable<T>(observer =>
            {
                var stopped = false;
                void Later(Action action)
                {
                    var due = Time.frameCount + frameCount;
                    FrameLoop.Run(() =>
                    {
                        if (stopped) return false;
                        if (Time.frameCount < due) return true;
                        action();
                        return false;
                    });
                }
                var subscription = source.Subscribe(new AnonymousObserver<T>(
                    value => Later(() => observer.OnNext(value)), observer.OnError, () => Later(observer.OnCompleted)));
                return new Disposable(() =>
                {
                    stopped = true;
                    subscription.Dispose();
                });
            });
        }

        /// <summary>Passes a value, then drops values until that much engine time has passed.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return new AnonymousObservable<T>(observer =>
            {
                float? until = null;
                return source.Subscribe(new AnonymousObserver<T>(value =>
                {
                    if (until.HasValue && Time.time < until.Value) return;
                    until = Time.time + (float)dueTime.TotalSeconds;
                    observer.OnNext(value);
                }, observer.OnError, observer.OnCompleted));
            });
        }

        /// <summary>
        /// Passes a value, then drops values until more than that many frames have passed; with 0
        /// at most one value a frame passes.
        /// </summary>
        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount)
        {
            return new AnonymousObservable<T>(observer =>
            {
                int? passed = null;
                return source.Subscribe(new AnonymousObserver<T>(value =>
                {
                    if (passed.HasValue && Time.frameCount <= passed.Value + frameCount) return;
                    passed = Time.frameCount;
                    observer.OnNext(value);
                }, observer.OnError, observer.OnCompleted));
            });
        }

        /// <summary>Completes when the component's game object is destroyed.</summary>
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component component)
        {
            return new AnonymousObservable<T>(observer =>
            {
                var subscription = source.Subscribe(observer);
                var end = new Disposable(() =>
                {
                    subscription.Dispose();
                    observer.OnCompleted();
                });
                var trigger = ObservableDestroyTrigger.Add(component, end);
                return new Disposable(() =>
                {
                    trigger?.Remove(end);
                    subscription.Dispose();
                });
            });
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the component's game object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            ObservableDestroyTrigger.Add(component, disposable);
            return disposable;
        }
    }

    /// <summary>Steps timed work once a frame, after Update and the coroutines.</summary>
    internal static class FrameLoop
    {
        private static readonly List<Func<bool>> Steps = new List<Func<bool>>();

        static FrameLoop() => Engine.Updated += Tick;

        /// <summary>Calls the step each frame while it returns true and the returned handle is not disposed.</summary>
        public static IDisposable Run(Func<bool> step)
        {
            var stopped = false;
            Steps.Add(() => !stopped && step());
            return new Disposable(() => stopped = true);
        }

        private static void Tick()
        {
            foreach (var step in Steps.ToArray())
            {
                var more = false;
                Engine.Safely(() => more = step());
                if (!more) Steps.Remove(step);
            }
        }
    }
}
