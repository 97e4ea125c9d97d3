/*
 * Forwards the phone application's lifecycle callbacks into one shared instance. For each stage it
 * does its own housekeeping and then re-raises the stage as one of five events that other code can
 * hook. Launching and Activated each start a new server timestamp fetch. Deactivated, Closing and
 * UnhandledException close the image pool and the log before raising their event, so handlers run
 * after that teardown. The diagnostics flag ties the app to NetworkDiagnosticsHelper: the overlay
 * starts only on Activated while the flag is set, and it stops on Deactivated or as soon as the
 * flag is cleared.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.communication;

namespace GalroVo
{
    /// <summary>
    /// SDK的前置构件
    /// 应用开发人员需要在应用启动的5大回调函数作如下声明
    /// NOTE： TaoSDK要求必须实现5大回调函数
    /// 
    /// private void Application_Launching(object sender, LaunchingEventArgs e)
    /// {
    ///     GalroVoApp.GetInstance().Application_Launching(sender, e);
    /// }
    /// 
    /// private void Application_Closing(object sender, ClosingEventArgs e)
    /// {
    ///     GalroVoApp.GetInstance().Application_Closing(sender, e);
    /// }
    /// 
    /// private void Application_Activated(object sender, ActivatedEventArgs e)
    /// {
    ///     GalroVoApp.GetInstance().Application_Activated(sender, e);
    /// }
    /// 
    /// private void Application_Deactivated(object sender, DeactivatedEventArgs e)
    /// {
    ///     GalroVoApp.GetInstance().Application_Deactivated(sender, e);
    /// }
    /// 
    /// private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
    /// {
    /// GalroVoApp.GetInstance().Application_UnhandledException(sender, e);
    /// }
    /// 
    /// </summary>
    public class GalroVoApp
    {
        /// <summary>
        /// Backing field for the lazily created shared instance. GetInstance creates it on the
        /// first call and returns the same object afterwards. The public constructor still allows
        /// separate instances, and each of those has its own events.
        /// </summary>
        private static GalroVoApp _GalroVoApp;
        public GalroVoApp()
        {
        }
        public static GalroVoApp GetInstance()
        {
            if (_GalroVoApp == null)
                _GalroVoApp = new GalroVoApp();
            return _GalroVoApp;
        }

        /// <summary>
        /// Turning the flag on does not open the overlay at once; it takes effect on the next
        /// Application_Activated. Turning it off stops the overlay immediately.
        /// </summary>
        private bool showNetworkDiagnostics;
        public bool ShowNetworkDiagnostics
        {
            get { return showNetworkDiagnostics; }
            set
            {
                // Assigning the current value again does nothing, so a repeated false does not
                // call Stop a second time.
                if (value != showNetworkDiagnostics)
                {
                    showNetworkDiagnostics = value;

                    if (!showNetworkDiagnostics)
                    {
                        NetworkDiagnosticsHelper.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Selects which of the five events RaiseAppEvent fires; only the member names are used in
        /// this class.
        /// </summary>
        public enum AppStatusType
        {
            Launching = 0,
            Activated = 1,
            Deactivated = 2,
            Closing = 3,
            UnhandledException = 4
        }

        private EventHandler<TBEventArgs> appLaunchingEvent;
        public event EventHandler<TBEventArgs> AppLaunchingEvent
        {
            add
            {
                // A delegate that is already in the invocation list is not added again, so
                // subscribing the same handler twice still gives one call per event. Removal is
                // plain delegate removal. The other four events below follow the same pattern.
                if (appLaunchingEvent == null || !appLaunchingEvent.GetInvocationList().Contains(value))
                {
                    appLaunchingEvent += value;
                }
            }
            remove { appLaunchingEvent -= value; }
        }

        private EventHandler<TBEventArgs> appActivatedEvent;
        public event EventHandler<TBEventArgs> AppActivatedEvent
        {
            add
            {
                if (appActivatedEvent == null || !appActivatedEvent.GetInvocationList().Contains(value))
                {
                    appActivatedEvent += value;
                }
            }
            remove { appActivatedEvent -= value; }
        }

        private EventHandler<TBEventArgs> appDeactivatedEvent;
        public event EventHandler<TBEventArgs> AppDeactivatedEvent
        {
            add
            {
                if (appDeactivatedEvent == null || !appDeactivatedEvent.GetInvocationList().Contains(value))
                {
                    appDeactivatedEvent += value;
                }
            }
            remove { appDeactivatedEvent -= value; }
        }

        private EventHandler<TBEventArgs> appClosingEvent;
        public event EventHandler<TBEventArgs> AppClosingEvent
        {
            add
            {
                if (appClosingEvent == null || !appClosingEvent.GetInvocationList().Contains(value))
                {
                    appClosingEvent += value;
                }
            }
            remove { appClosingEvent -= value; }
        }

        private EventHandler<TBEventArgs> appUnhandledExceptionEvent;
        public event EventHandler<TBEventArgs> AppUnhandledExceptionEvent
        {
            add
            {
                if (appUnhandledExceptionEvent == null || !appUnhandledExceptionEvent.GetInvocationList().Contains(value))
                {
                    appUnhandledExceptionEvent += value;
                }
            }
            remove { appUnhandledExceptionEvent -= value; }
        }

        /// <summary>
        /// Invokes only the handler list that matches the stage, with this instance as sender, and
        /// does nothing when no handler is attached. Every caller in this class omits the second
        /// argument, so handlers always receive null event args.
        /// </summary>
        protected virtual void RaiseAppEvent(AppStatusType appStatus, TBEventArgs e = null)
        {
            switch (appStatus)
            {

                case AppStatusType.Launching:
                    if (appLaunchingEvent != null)
                    {
                        appLaunchingEvent(this, e);
                    }
                    break;
                case AppStatusType.Activated:
                    if (appActivatedEvent != null)
                    {
                        appActivatedEvent(this, e);
                    }
                    break;
                case AppStatusType.Deactivated:
                    if (appDeactivatedEvent != null)
                    {
                        appDeactivatedEvent(this, e);
                    }
                    break;
                case AppStatusType.Closing:
                    if (appClosingEvent != null)
                    {
                        appClosingEvent(this, e);
                    }
                    break;
                case AppStatusType.UnhandledException:
                    if (appUnhandledExceptionEvent != null)
                    {
                        appUnhandledExceptionEvent(this, e);
                    }
                    break;
            }
        }

        /// <summary>
        /// APP启动：
        /// 新建APP或是APP从结束状态，重新启动的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Application_Launching(object sender, Microsoft.Phone.Shell.LaunchingEventArgs e)
        {
            // Subscribers are notified before the timestamp fetch starts.
            RaiseAppEvent(AppStatusType.Launching);
            
            //从服务器获得时间戳
            TimeStampGetter tstamp = new TimeStampGetter();
            tstamp.FetchData(null);

            // 网络状态发生改变的时候，自动重新获取 Timestamp
            NetworkHelper.GetInstance().NetworkChangeSyncEvent += delegate(object o1, NetworkEventArgs e1)
            {
                //刷新 时间戳
                TimeStampGetter tstamp1 = new TimeStampGetter();
                tstamp1.FetchData(null);
            };
           
        }
        /// <summary>
        /// APP激活
        /// APP从后台任务切换到前台的时候，会触发这个事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Application_Activated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e)
        {
            // Set before subscribers are notified, so any logging done by Activated handlers
            // already uses it.
            LogMgr.AlwaysAppend = true;
            RaiseAppEvent(AppStatusType.Activated);

            //刷新 时间戳
            TimeStampGetter tstamp = new TimeStampGetter();
            tstamp.FetchData(null);

            // Rebuilds the overlay that Application_Deactivated tore down, but only while
            // diagnostics are requested.
            if (showNetworkDiagnostics)
            {
                NetworkDiagnosticsHelper.Start();
            }
            
        }
        /// <summary>
        /// APP停用
        /// APP切换到后台的时候，会触发这个事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Application_Deactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e)
        {
            // Stops the overlay whatever the flag says, so each activation builds it again from
            // scratch.
            NetworkDiagnosticsHelper.Stop();
            ImagePool.GetImagePoolInstance(null).Deactivated();
            // The log file name is saved before the log is closed, and Deactivated subscribers run
            // after both steps.
            LogMgr.SaveFileName();
            LogMgr.Close();
            RaiseAppEvent(AppStatusType.Deactivated);
                        
            
        }
        /// <summary>
        /// APP关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Application_Closing(object sender, Microsoft.Phone.Shell.ClosingEventArgs e)
        {
            // Same teardown as the unhandled-exception path below, without saving the log file
            // name; the event is raised last.
            ImagePool.GetImagePoolInstance(null).Close();
            LogMgr.Close();
            RaiseAppEvent(AppStatusType.Closing);
        }

        public void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            ImagePool.GetImagePoolInstance(null).Close();
            LogMgr.Close();
            RaiseAppEvent(AppStatusType.UnhandledException);
        }
    }
}
