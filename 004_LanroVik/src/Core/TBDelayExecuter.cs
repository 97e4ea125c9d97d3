using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace LanroVik.Core
{
    /// <summary>
    /// Runs an action once on the dispatcher after a delay. CancelPerform drops every pending run
    /// of the same action instance, so callers keep the instance they passed to Perform.
    /// </summary>
    public static class TBDelayExecuter
    {
        private static List<KeyValuePair<Action, DispatcherTimer>> pending = new List<KeyValuePair<Action, DispatcherTimer>>();

        public static void Perform(Action action, int delayInMillisecond)
        {
            DispatcherTimer timer = new DispatcherTimer();
            KeyValuePair<Action, DispatcherTimer> entry = new KeyValuePair<Action, DispatcherTimer>(action, timer);
            timer.Interval = TimeSpan.FromMilliseconds(delayInMillisecond);
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                pending.Remove(entry);
                action();
            };
            pending.Add(entry);
            timer.Start();
        }

        public static void CancelPerform(Action action)
        {
            foreach (KeyValuePair<Action, DispatcherTimer> entry in pending.FindAll(p => p.Key == action))
            {
                entry.Value.Stop();
                pending.Remove(entry);
            }
        }
    }
}
