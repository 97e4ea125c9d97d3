using System;
using System.Windows.Threading;
using Microsoft.Phone.Info;

namespace LanroVik.Core
{
    /// <summary>
    /// Reads the app's memory use on a timer and has TBApp raise MemoryWarningEvent whenever a
    /// reading is above nine tenths of the limit the phone allows the app.
    /// </summary>
    public static class MemoryDiagnosticsHelper
    {
        const double warningShareOfLimit = 0.9;

        private static DispatcherTimer timer;

        /// <summary>
        /// Calling it again keeps the one timer and restarts it with the new interval.
        /// </summary>
        public static void StartCheckMemory(TimeSpan interval)
        {
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Tick += timer_Tick;
            }
            timer.Interval = interval;
            timer.Start();
        }

        static void timer_Tick(object sender, EventArgs e)
        {
            MemoryCheckpoint checkpoint = new MemoryCheckpoint(DateTime.Now.ToString("HH:mm:ss"), DeviceStatus.ApplicationCurrentMemoryUsage);
            TBLog.WriteLine("MemoryDiagnosticsHelper " + checkpoint.Text + " memory usage = " + checkpoint.MemoryUsage);
            if (checkpoint.MemoryUsage > DeviceStatus.ApplicationMemoryUsageLimit * warningShareOfLimit)
            {
                TBApp.GetInstance().RaiseMemoryWarningEvent();
            }
        }
    }
}
