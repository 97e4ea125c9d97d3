using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using System.ComponentModel;

using LanroVik.Navigation;
using LanroVik.Core;

namespace LanroVik
{
    /**
     * 1. 获得App的生存周期事件，根据具体情况调用其它相应的类库，如TBTombstoneHelper：保存和恢复页面栈。
     * 2. 启动内存maonitor线程
     */
    public class TBApp
    {
        /// <summary>
        /// Raised with null event arguments, so handlers must not read them.
        /// </summary>
        public event RoutedEventHandler MemoryWarningEvent;

        internal void RaiseMemoryWarningEvent()
        {
            TBLog.WriteLine("TBApp RaiseMemoryWarningEvent!");
            if (MemoryWarningEvent != null)
            {
                MemoryWarningEvent(this, null);
            }
        }



        private static TBApp _tbApp;

        private bool _ShowMemoryDiagnostics;

        /// <summary>
        /// Builds the single instance on the first call and returns that same one afterwards. The
        /// constructor is private, so this is the only way to get an instance.
        /// </summary>
        public static TBApp GetInstance()
        {
            if (_tbApp == null)
            {
                _tbApp = new TBApp();
            }
            return _tbApp;
        }

        /// <summary>
        /// Diagnostics start off. The memory check begins with the first GetInstance call, not when
        /// the app launches.
        /// </summary>
        private TBApp()
        {
            _ShowMemoryDiagnostics = false;

            // On a design surface, no memory check is started, so the designer never runs the
            // timer.
            if (InDesigner)
            {
                return;
            }

            // Start checking memory usage every five seconds while the app is running
            MemoryDiagnosticsHelper.StartCheckMemory(TimeSpan.FromMilliseconds(5000));          
        }

        /// <summary>
        /// True when hosted in a design tool rather than running on the phone.
        /// </summary>
        public bool InDesigner
        {
            get { return DesignerProperties.IsInDesignTool; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show memory diagnostics.
        /// </summary>
        /// <value>
        /// <c>true</c> if show memory diagnostics; otherwise, <c>false</c>.
        /// </value>
        public bool ShowMemoryDiagnostics
        {
            get { return _ShowMemoryDiagnostics; }
            set
            {
                // Only update if there is a change
                if (value != _ShowMemoryDiagnostics)
                {
                    _ShowMemoryDiagnostics = value;
                }
            }
        }

        private IPageLocator pageLocator;

        public IPageLocator PageLocator
        {
            get { return pageLocator; }
            set
            {
                // Registration into PageMapping runs only when a different locator is assigned.
                // Assigning the same one again does not register twice, and assigning null clears
                // it without registering.
                if (value != pageLocator)
                {
                    pageLocator = value;
                    if (pageLocator != null)
                    {
                        pageLocator.RegisterAll(PageMapping.GetInstance());
                    }
                }
            }
        }

        #region Phone Application LifeCycle

        /// <summary>
        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        /// </summary>
        public void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 有两种情况需要启动页面：
        // 1. APP在前台运行  如果e.IsApplicationInstancePreserved=true 则说明APP没有被切换出去
        // 2. APP被Tombston  由Tombstone事件来处理
        /// <summary>
        /// Code to execute when the application is activated (brought to foreground)
        /// This code will not execute when the application is first launched
        /// </summary>
        public void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Test if instance is created already
            // Ensures that the state is not restored when "Resuming" an application
            if (e.IsApplicationInstancePreserved)
            {
                // A preserved instance still holds its live pages in memory, so restoring them
                // from saved state would stack duplicates.
                return;
            }

            // Restore the saved page state
            TBTombstoneHelper.RestoreTombstonePageStack();
            // Runs after the restore so it works on the page stack that was just rebuilt.
            TBTombstoneHelper.TombstoneAllPagesInStack();
        }

        /// <summary>
        /// Code to execute when the application is deactivated (sent to background)
        /// This code will not execute when the application is closing
        /// </summary>
        public void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Save the active pages
            TBTombstoneHelper.SaveTombstonePageStack();

        }

        /// <summary>
        /// Code to execute when the application is closing (eg, user hit Back)
        /// This code will not execute when the application is deactivated
        /// </summary>
        public void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        #endregion
    }
}
