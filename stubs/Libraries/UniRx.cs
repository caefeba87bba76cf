// Stand-in for UniRx, the reactive library: observables whose timers run on the engine stand-in's
// frame loop, with the operators the scripts call, and AddTo, which ends a subscription when its
// object is destroyed.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override string ToString() => "()";
    }

    public interface IScheduler { DateTimeOffset Now { get; } }
    public static class Scheduler
    {
        sealed class Loop : IScheduler { public DateTimeOffset Now => DateTimeOffset.Now; }
        public static readonly IScheduler MainThread = new Loop();
        public static readonly IScheduler Immediate = new Loop();
        public static readonly IScheduler ThreadPool = new Loop();
        public static IScheduler MainThreadIgnoreTimeScale => MainThread;
    }

    sealed class Disposable : IDisposable
    {
        Action m_Dispose;
        public Disposable(Action dispose) { m_Dispose = dispose; }
        public void Dispose() { var d = m_Dispose; m_Dispose = null; d?.Invoke(); }
        public static readonly IDisposable Empty = new Disposable(null);
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> m_Subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { m_Subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => m_Subscribe(observer) ?? Disposable.Empty;
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> m_Next; readonly Action<Exception> m_Error; readonly Action m_Completed;
        bool m_Stopped;
        public AnonymousObserver(Action<T> next, Action<Exception> error, Action completed) { m_Next = next; m_Error = error; m_Completed = completed; }
        public void OnNext(T value) { if (!m_Stopped) m_Next?.Invoke(value); }
        public void OnError(Exception error) { if (m_Stopped) return; m_Stopped = true; if (m_Error != null) m_Error(error); else Debug.LogException(error); }
        public void OnCompleted() { if (m_Stopped) return; m_Stopped = true; m_Completed?.Invoke(); }
    }

    public class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly List<IObserver<T>> m_Observers = new List<IObserver<T>>();
        public bool HasObservers => m_Observers.Count > 0;
        public void OnNext(T value) { foreach (var o in m_Observers.ToArray()) o.OnNext(value); }
        public void OnError(Exception error) { foreach (var o in m_Observers.ToArray()) o.OnError(error); m_Observers.Clear(); }
        public void OnCompleted() { foreach (var o in m_Observers.ToArray()) o.OnCompleted(); m_Observers.Clear(); }
        public IDisposable Subscribe(IObserver<T> observer) { m_Observers.Add(observer); return new Disposable(() => m_Observers.Remove(observer)); }
        public void Dispose() => m_Observers.Clear();
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        /// <summary>Emits 0 after dueTime of game time, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Create<long>(o => Engine.Schedule((float)dueTime.TotalSeconds, 0f, () => { o.OnNext(0); o.OnCompleted(); }));
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) => Timer(dueTime);
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => Create<long>(o => { long n = 0; return Engine.Schedule((float)dueTime.TotalSeconds, (float)Math.Max(period.TotalSeconds, 1e-4), () => o.OnNext(n++)); });
        public static IObservable<long> Interval(TimeSpan period) => Timer(period, period);
        public static IObservable<long> TimerFrame(int dueFrameCount) => Timer(TimeSpan.FromSeconds(dueFrameCount * (double)Engine.DeltaTime));
        public static IObservable<T> Return<T>(T value) => Create<T>(o => { o.OnNext(value); o.OnCompleted(); return null; });
        public static IObservable<T> Return<T>(T value, IScheduler scheduler) => Return(value);
        public static IObservable<Unit> ReturnUnit() => Return(Unit.Default);
        public static IObservable<T> Throw<T>(Exception error) => Create<T>(o => { o.OnError(error); return null; });
        public static IObservable<T> Empty<T>() => Create<T>(o => { o.OnCompleted(); return null; });
        public static IObservable<T> Never<T>() => Create<T>(o => null);
        public static IObservable<T> Defer<T>(Func<IObservable<T>> factory) => Create<T>(o => factory().Subscribe(o));
        /// <summary>Runs the function on the frame loop's next frame and emits its result.</summary>
        public static IObservable<T> Start<T>(Func<T> function) => Create<T>(o => Engine.Schedule(0f, 0f, () =>
        {
            T r;
            try { r = function(); } catch (Exception e) { o.OnError(e); return; }
            o.OnNext(r); o.OnCompleted();
        }));
        public static IObservable<Unit> Start(Action action) => Start(() => { action(); return Unit.Default; });
        public static IObservable<T> Start<T>(Func<T> function, IScheduler scheduler) => Start(function);
        public static IObservable<Unit> Start(Action action, IScheduler scheduler) => Start(action);

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
            => Create<TR>(o => source.Subscribe(new AnonymousObserver<T>(x => { TR r; try { r = selector(x); } catch (Exception e) { o.OnError(e); return; } o.OnNext(r); }, o.OnError, o.OnCompleted)));
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
            => Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x => { if (predicate(x)) o.OnNext(x); }, o.OnError, o.OnCompleted)));
        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
            => Create<T>(o => { int n = 0; IDisposable d = null; d = source.Subscribe(new AnonymousObserver<T>(x => { if (n++ < count) { o.OnNext(x); if (n == count) { o.OnCompleted(); d?.Dispose(); } } }, o.OnError, o.OnCompleted)); return d; });
        public static IObservable<T> First<T>(this IObservable<T> source) => source.Take(1);
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => source;
        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source) => source;
        public static IObservable<T> ObserveOn<T>(this IObservable<T> source, IScheduler scheduler) => source;
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
            => Create<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext, e => { onError(e); o.OnError(e); }, o.OnCompleted)));
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
            => Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x => { onNext(x); o.OnNext(x); }, o.OnError, o.OnCompleted)));
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => source.Select(_ => Unit.Default);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new AnonymousObserver<T>(null, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(new AnonymousObserver<T>(onNext, onError, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => source.Subscribe(new AnonymousObserver<T>(onNext, null, onCompleted));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable { container.Add(disposable); return disposable; }
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable => disposable.AddTo(component.gameObject);
        /// <summary>Ends the subscription when the object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            if (!gameObject.TryGetComponent<Triggers.ObservableDestroyTrigger>(out var trigger)) trigger = gameObject.AddComponent<Triggers.ObservableDestroyTrigger>();
            trigger.Add(disposable);
            return disposable;
        }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> m_Items = new List<IDisposable>();
        public void Add(IDisposable item) => m_Items.Add(item);
        public void Clear() { foreach (var d in m_Items.ToArray()) d.Dispose(); m_Items.Clear(); }
        public void Dispose() => Clear();
    }
}

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly List<IDisposable> m_Disposables = new List<IDisposable>();
        internal void Add(IDisposable d) => m_Disposables.Add(d);
        void OnDestroy() { foreach (var d in m_Disposables.ToArray()) d.Dispose(); m_Disposables.Clear(); }
    }
}
