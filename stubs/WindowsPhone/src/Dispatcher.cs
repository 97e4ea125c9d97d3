// Stand-in for the Windows Phone runtime, not the real thing: the UI thread's work queue.
// Nothing runs by itself: the host pumps the queue (RunPending / RunUntilIdle / WaitForWork).
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private Thread thread;

        /// <summary>Raised (on the pumping thread) when queued work throws; if nobody listens the exception goes to Application.UnhandledException, then to the host.</summary>
        public static event EventHandler<UnhandledExceptionEventArgs> WorkFailed;

        internal Dispatcher() { }

        /// <summary>True on the thread that pumps the queue (or before anyone pumped it, on the thread that made it).</summary>
        public bool CheckAccess()
        {
            return thread == null || thread == Thread.CurrentThread;
        }

        /// <summary>Makes the calling thread the UI thread (the host calls this once, before pumping).</summary>
        public void AttachToCurrentThread() { thread = Thread.CurrentThread; }

        public DispatcherOperation BeginInvoke(Action a)
        {
            if (a == null) throw new ArgumentNullException("a");
            Enqueue(a);
            return new DispatcherOperation();
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            if (d == null) throw new ArgumentNullException("d");
            Enqueue(() => d.DynamicInvoke(args));
            return new DispatcherOperation();
        }

        private void Enqueue(Action a)
        {
            lock (gate)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Number of work items queued now (timers not counted).</summary>
        public int PendingCount { get { lock (gate) return queue.Count; } }

        /// <summary>Runs queued work and due timers until nothing is left to run now. Returns how many items ran.</summary>
        public int RunUntilIdle()
        {
            if (thread == null) thread = Thread.CurrentThread;
            DateTime start = DateTime.UtcNow;
            int ran = 0;
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    if (queue.Count > 0) next = queue.Dequeue();
                }
                if (next == null)
                {
                    DispatcherTimer due = NextDueTimer(start);
                    if (due == null) return ran;
                    next = due.Fire;
                }
                ran++;
                Run(next);
            }
        }

        /// <summary>Same as RunUntilIdle.</summary>
        public int RunPending() { return RunUntilIdle(); }

        /// <summary>Blocks until work is queued or a timer falls due, or the timeout passes. True if there is work to run.</summary>
        public bool WaitForWork(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            lock (gate)
            {
                while (true)
                {
                    if (queue.Count > 0) return true;
                    DateTime now = DateTime.UtcNow;
                    DateTime wake = end;
                    foreach (DispatcherTimer t in timers)
                    {
                        if (t.Due <= now) return true;
                        if (t.Due < wake) wake = t.Due;
                    }
                    if (now >= end) return false;
                    TimeSpan wait = wake - now;
                    if (wait > TimeSpan.FromMilliseconds(200)) wait = TimeSpan.FromMilliseconds(200);
                    Monitor.Wait(gate, wait);
                }
            }
        }

        /// <summary>Pumps for the given time: runs work as it arrives and timers as they fall due.</summary>
        public void RunFor(TimeSpan duration)
        {
            DateTime end = DateTime.UtcNow + duration;
            RunUntilIdle();
            while (true)
            {
                TimeSpan left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) break;
                if (WaitForWork(left)) RunUntilIdle();
            }
        }

        /// <summary>Pumps until the condition holds or the timeout passes; returns the condition.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunUntilIdle();
                if (condition()) return true;
                TimeSpan left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                if (WaitForWork(left)) continue;
            }
        }

        private static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                var handler = WorkFailed;
                if (handler != null) { handler(null, new UnhandledExceptionEventArgs(ex, false)); return; }
                if (!Application.RaiseUnhandled(ex))
                    throw;
            }
        }

        internal void AddTimer(DispatcherTimer t)
        {
            lock (gate)
            {
                if (!timers.Contains(t)) timers.Add(t);
                Monitor.PulseAll(gate);
            }
        }

        internal void RemoveTimer(DispatcherTimer t)
        {
            lock (gate) timers.Remove(t);
        }

        private DispatcherTimer NextDueTimer(DateTime now)
        {
            lock (gate)
            {
                DispatcherTimer best = null;
                foreach (DispatcherTimer t in timers)
                    if (t.Due <= now && (best == null || t.Due < best.Due)) best = t;
                return best;
            }
        }
    }

    public class DispatcherOperation
    {
    }

    public class DispatcherTimer
    {
        private TimeSpan interval;
        internal DateTime Due;

        public DispatcherTimer() { }

        public event EventHandler Tick;

        public TimeSpan Interval
        {
            get { return interval; }
            set { interval = value; if (IsEnabled) Due = DateTime.UtcNow + interval; }
        }

        public bool IsEnabled { get; private set; }

        public void Start()
        {
            Due = DateTime.UtcNow + interval;
            IsEnabled = true;
            Deployment.Current.TheDispatcher.AddTimer(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            Deployment.Current.TheDispatcher.RemoveTimer(this);
        }

        internal void Fire()
        {
            // schedule the next tick before running this one, so a Stop() inside Tick wins
            Due = DateTime.UtcNow + (interval > TimeSpan.Zero ? interval : TimeSpan.FromMilliseconds(1));
            var h = Tick;
            if (h != null) h(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows
{
    using System.Windows.Threading;

    public class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();
        private readonly Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current { get { return current; } }

        internal Dispatcher TheDispatcher { get { return dispatcher; } }
    }
}
