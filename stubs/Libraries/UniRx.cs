// Stand-in for UniRx, the reactive library: observables whose timers run on the engine stand-in's
// frame loop, with the operators the scripts call, and AddTo, which ends a subscription when its
// object is destroyed; and the log entries of UniRx.Diagnostics.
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
        /// <summary>
        /// All four schedulers behave alike here; in UniRx, ThreadPool runs work on the thread
        /// pool.
        /// </summary>
        public static readonly IScheduler MainThread = new Loop();
        public static readonly IScheduler Immediate = new Loop();
        public static readonly IScheduler ThreadPool = new Loop();
        /// <summary>
        /// Same as MainThread here, so it follows game time; in UniRx it ignores Time.timeScale.
        /// </summary>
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
        /// <summary>
        /// An error with no handler is logged here; in UniRx, Subscribe without onError rethrows
        /// it.
        /// </summary>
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
        /// <summary>
        /// Subscribers added after completion are still kept and get later values; a stopped UniRx
        /// Subject sends them OnCompleted or the error at once and ignores further values.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer) { m_Observers.Add(observer); return new Disposable(() => m_Observers.Remove(observer)); }
        /// <summary>
        /// Only drops the observers; a disposed UniRx Subject throws ObjectDisposedException on
        /// further use.
        /// </summary>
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
        /// <summary>
        /// UniRx counts frames; here the count becomes seconds at Engine.DeltaTime each, so 3
        /// frames at 0.02 is 0.06 seconds of game time.
        /// </summary>
        public static IObservable<long> TimerFrame(int dueFrameCount) => Timer(TimeSpan.FromSeconds(dueFrameCount * (double)Engine.DeltaTime));
        public static IObservable<T> Return<T>(T value) => Create<T>(o => { o.OnNext(value); o.OnCompleted(); return null; });
        public static IObservable<T> Return<T>(T value, IScheduler scheduler) => Return(value);
        public static IObservable<Unit> ReturnUnit() => Return(Unit.Default);
        public static IObservable<T> Throw<T>(Exception error) => Create<T>(o => { o.OnError(error); return null; });
        public static IObservable<T> Empty<T>() => Create<T>(o => { o.OnCompleted(); return null; });
        public static IObservable<T> Never<T>() => Create<T>(o => null);
        /// <summary>Calls the factory at each subscription; a factory that throws gives that error.</summary>
        public static IObservable<T> Defer<T>(Func<IObservable<T>> factory) => Create<T>(o =>
        {
            IObservable<T> source;
            try { source = factory(); } catch (Exception e) { source = Throw<T>(e); }
            return source.Subscribe(o);
        });
        /// <summary>Runs the function on the frame loop's next frame and emits its result.</summary>
        public static IObservable<T> Start<T>(Func<T> function) => Create<T>(o => Engine.Schedule(0f, 0f, () =>
        {
            T r;
            try { r = function(); } catch (Exception e) { o.OnError(e); return; }
            o.OnNext(r); o.OnCompleted();
        }));
        public static IObservable<Unit> Start(Action action) => Start(() => { action(); return Unit.Default; });
        /// <summary>Scheduler.Immediate runs the function at subscription; any other, on the next frame.</summary>
        public static IObservable<T> Start<T>(Func<T> function, IScheduler scheduler) => scheduler == Scheduler.Immediate ? Defer(() => Return(function())) : Start(function);
        public static IObservable<Unit> Start(Action action, IScheduler scheduler) => Start(() => { action(); return Unit.Default; }, scheduler);

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
            => Create<TR>(o => source.Subscribe(new AnonymousObserver<T>(x => { TR r; try { r = selector(x); } catch (Exception e) { o.OnError(e); return; } o.OnNext(r); }, o.OnError, o.OnCompleted)));
        /// <summary>
        /// A predicate that throws is not caught here; UniRx operators send such an exception to
        /// OnError.
        /// </summary>
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
            => Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x => { if (predicate(x)) o.OnNext(x); }, o.OnError, o.OnCompleted)));
        /// <summary>
        /// A count of 0 passes nothing and completes only with the source, and a negative count is
        /// not checked; UniRx returns an empty sequence for 0 and throws for a negative count.
        /// </summary>
        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
            => Create<T>(o => { int n = 0; IDisposable d = null; d = source.Subscribe(new AnonymousObserver<T>(x => { if (n++ < count) { o.OnNext(x); if (n == count) { o.OnCompleted(); d?.Dispose(); } } }, o.OnError, o.OnCompleted)); return d; });
        /// <summary>
        /// A source that completes empty just completes here; UniRx's First sends
        /// InvalidOperationException.
        /// </summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => source.Take(1);
        /// <summary>
        /// These hand the source back unchanged, so values arrive on whatever calls OnNext; UniRx
        /// moves them to the scheduler.
        /// </summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => source;
        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source) => source;
        public static IObservable<T> ObserveOn<T>(this IObservable<T> source, IScheduler scheduler) => source;
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
            => Create<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext, e => { onError(e); o.OnError(e); }, o.OnCompleted)));
        /// <summary>
        /// As in Where, an exception from onNext is not caught here, unlike UniRx.
        /// </summary>
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
            => Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x => { onNext(x); o.OnNext(x); }, o.OnError, o.OnCompleted)));
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => source.Select(_ => Unit.Default);
        /// <summary>Hides the source's identity (a subject stays a plain observable).</summary>
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Create<T>(o => source.Subscribe(o));

        /// <summary>Subscribes to each value's observable and emits their values; completes when the source and all of them have.</summary>
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
            => Create<TR>(o =>
            {
                var group = new CompositeDisposable(); int active = 1; bool stopped = false;
                void Fail(Exception e) { if (stopped) return; stopped = true; o.OnError(e); group.Dispose(); }
                void Done() { if (--active == 0 && !stopped) { stopped = true; o.OnCompleted(); } }
                group.Add(source.Subscribe(new AnonymousObserver<T>(x =>
                {
                    IObservable<TR> inner;
                    try { inner = selector(x); } catch (Exception e) { Fail(e); return; }
                    active++;
                    group.Add(inner.Subscribe(new AnonymousObserver<TR>(y => { if (!stopped) o.OnNext(y); }, Fail, Done)));
                }, Fail, Done)));
                return group;
            });
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other) => source.SelectMany(_ => other);

        /// <summary>On an error of type TException, goes on with the handler's observable; other errors pass.</summary>
        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler) where TException : Exception
            => Create<T>(o =>
            {
                IDisposable next = null;
                var first = source.Subscribe(new AnonymousObserver<T>(o.OnNext, e =>
                {
                    if (!(e is TException error)) { o.OnError(e); return; }
                    IObservable<T> handled;
                    try { handled = errorHandler(error); } catch (Exception e2) { o.OnError(e2); return; }
                    next = handled.Subscribe(o);
                }, o.OnCompleted));
                return new Disposable(() => { first.Dispose(); next?.Dispose(); });
            });
        /// <summary>On an error of type TException, calls the action and completes.</summary>
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction) where TException : Exception
            => source.Catch((TException e) => { errorAction(e); return Empty<T>(); });

        /// <summary>Errors with TimeoutException when no value or end comes within dueTime of game time (counted again after each value).</summary>
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
            => Create<T>(o =>
            {
                bool done = false; IDisposable subscription = null, timer = null;
                void Arm()
                {
                    timer?.Dispose();
                    timer = Engine.Schedule((float)dueTime.TotalSeconds, 0f, () => { if (done) return; done = true; subscription?.Dispose(); o.OnError(new TimeoutException()); });
                }
                Arm();
                subscription = source.Subscribe(new AnonymousObserver<T>(
                    x => { if (done) return; o.OnNext(x); Arm(); },
                    e => { if (done) return; done = true; timer.Dispose(); o.OnError(e); },
                    () => { if (done) return; done = true; timer.Dispose(); o.OnCompleted(); }));
                return new Disposable(() => { done = true; timer.Dispose(); subscription.Dispose(); });
            });

        /// <summary>Subscribes again after an error, retryCount subscriptions in all; the last error passes.</summary>
        public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount)
            => Create<T>(o =>
            {
                int attempts = 0; bool disposed = false; IDisposable current = null;
                void Run()
                {
                    int mine = ++attempts;
                    var d = source.Subscribe(new AnonymousObserver<T>(o.OnNext, e => { if (disposed) return; if (attempts < retryCount) Run(); else o.OnError(e); }, o.OnCompleted));
                    if (mine == attempts) current = d;
                }
                Run();
                return new Disposable(() => { disposed = true; current?.Dispose(); });
            });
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

    public sealed class SingleAssignmentDisposable : IDisposable
    {
        IDisposable m_Current;
        public bool IsDisposed { get; private set; }
        public IDisposable Disposable
        {
            get => m_Current;
            // A second assignment replaces the first here; UniRx's SingleAssignmentDisposable
            // throws InvalidOperationException.
            set { m_Current = value; if (IsDisposed) value?.Dispose(); }
        }
        public void Dispose() { IsDisposed = true; m_Current?.Dispose(); }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> m_Items = new List<IDisposable>();
        /// <summary>
        /// An item added after Dispose is kept here, not disposed at once as in UniRx, and Dispose
        /// leaves the container usable, like Clear.
        /// </summary>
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
        /// <summary>
        /// An item added after OnDestroy has run is kept and never disposed here; UniRx disposes it
        /// at once.
        /// </summary>
        internal void Add(IDisposable d) => m_Disposables.Add(d);
        void OnDestroy() { foreach (var d in m_Disposables.ToArray()) d.Dispose(); m_Disposables.Clear(); }
    }
}

namespace UniRx.Diagnostics
{
    /// <summary>One log message with its level, time, source and optional exception.</summary>
    public class LogEntry
    {
        public string LoggerName { get; private set; }
        public LogType LogType { get; private set; }
        public string Message { get; private set; }
        public DateTime Timestamp { get; private set; }
        public UnityEngine.Object Context { get; private set; }
        public Exception Exception { get; private set; }
        public string StackTrace { get; private set; }
        public object State { get; private set; }

        public LogEntry(string loggerName, LogType logType, DateTime timestamp, string message, UnityEngine.Object context = null, Exception exception = null, string stackTrace = null, object state = null)
        {
            LoggerName = loggerName; LogType = logType; Timestamp = timestamp; Message = message;
            Context = context; Exception = exception; StackTrace = stackTrace; State = state;
        }
    }

    public static class LogEntryExtensions
    {
        /// <summary>Writes each entry to the engine's console at its level.</summary>
        public static IDisposable LogToUnityDebug(this IObservable<LogEntry> source) => source.Subscribe(x =>
        {
            if (x.Exception != null) Debug.LogException(x.Exception, x.Context);
            else if (x.LogType == LogType.Warning) Debug.LogWarning(x.Message, x.Context);
            else if (x.LogType == LogType.Log) Debug.Log(x.Message, x.Context);
            else Debug.LogError(x.Message, x.Context);
        });
    }
}
