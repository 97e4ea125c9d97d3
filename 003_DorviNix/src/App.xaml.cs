using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SybeRo;
using GalroVo;
using LanroVik;
using DorviNix.ViewModels;



namespace DorviNix {
	public partial class App : Application {
		private TBApp tbApp;
		private GalroVoApp galroVoApp;
		private bool phoneApplicationInitialized;

		/// <summary>
		/// Provides easy access to the root frame of the Phone Application.
		/// </summary>
		/// <returns>The root frame of the Phone Application.</returns>
		public PhoneApplicationFrame RootFrame { get; private set; }

		/// <summary>
		/// Constructor for the Application object.
		/// </summary>
		public App() {
			// Global handler for uncaught exceptions. 
			UnhandledException += Application_UnhandledException;

			// Standard Silverlight initialization
			InitializeComponent();
			// App Initialize
			InitializePhoneApplication();

			// Show graphics profiling information while debugging.
			if (Debugger.IsAttached) {
				// Display the current frame rate counters.
				Application.Current.Host.Settings.EnableFrameRateCounter = true;

				// Prevent the screen from turning off while under the debugger by disabling
				// the application's idle detection.
				// Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
				// and consume battery power when the user is not using the phone.
				PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
			}

			// 初始化TaoSDK
			com.norvalia.common.BaseConfigRes.SetAppKeySecret("YOUR_APP_KEY", "YOUR_APP_SECRET");
			// The key, secret and Ttid are set before GalroVoApp is constructed below.
			com.norvalia.common.BaseConfigRes.Ttid = "YOUR_TTID";

			// 初始化 LanroVik
			this.tbApp = LanroVik.TBApp.GetInstance();
			// PageLocator is registered before any lifecycle event is forwarded to LanroVik.
			LanroVik.TBApp.GetInstance().PageLocator = new PageLocator();

			// 初始TaoSDK
			this.galroVoApp = new GalroVoApp();
		}

		// 应用程序的启动(例如，从“开始”菜单启动)时执行的代码
		// 此代码在重新激活应用程序时不执行
		private void Application_Launching(object sender, LaunchingEventArgs e) {
			// Every lifecycle handler forwards to TBApp first and then to GalroVoApp. Keep that
			// order the same across all four handlers.
			this.tbApp.Application_Launching(sender, e);
			this.galroVoApp.Application_Launching(sender, e);
		}

		// 应用程序激活(被置于前台)时执行的代码
		// 此代码在第一次启动应用程序时不执行
		private void Application_Activated(object sender, ActivatedEventArgs e) {
			this.tbApp.Application_Activated(sender, e);
			this.galroVoApp.Application_Activated(sender, e);
		}

		// 应用程序停用(发送到后台)时执行的代码
		// 此代码在应用程序关闭时不执行
		private void Application_Deactivated(object sender, DeactivatedEventArgs e) {
			this.tbApp.Application_Deactivated(sender, e);
			this.galroVoApp.Application_Deactivated(sender, e);
			// Search history and likes are also saved on deactivation, since a deactivated app may
			// be tombstoned and never get Closing.
			AuctionSearchHistoryModel.SavesearchHistoryListToFile();
			MylikeModel.SaveMylikeListToFile();
		}

		// 应用程序关闭(例如，用户点击“后退”)时执行的代码
		// 此代码在应用程序停用时不执行
		private void Application_Closing(object sender, ClosingEventArgs e) {
			this.tbApp.Application_Closing(sender, e);
			this.galroVoApp.Application_Closing(sender, e);
			AuctionSearchHistoryModel.SavesearchHistoryListToFile();
			MylikeModel.SaveMylikeListToFile();
		}

		// 导航失败时执行的代码
		private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e) {
			// Only a debugger session reacts to this failure.
			if (Debugger.IsAttached) {
				// A navigation has failed; break into the debugger
				Debugger.Break();
			}
		}

		// 出现未处理的异常时执行的代码
		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
			// e.Handled stays false, so without a debugger the runtime's default handling still
			// applies.
			if (Debugger.IsAttached) {
				// An unhandled exception has occurred; break into the debugger
				Debugger.Break();
			}
		}

		// 初始化 RootFrame 与导航处理；只执行一次。
		private void InitializePhoneApplication() {
			if (phoneApplicationInitialized)
				return;

			RootFrame = new PhoneApplicationFrame();
			RootFrame.Navigated += CompleteInitializePhoneApplication;
			RootFrame.NavigationFailed += RootFrame_NavigationFailed;

			phoneApplicationInitialized = true;
		}

		// 执行初始化 RootFrame 的代码，然后启动根可视对象。
		private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e) {
			// Set the root visual to allow the application to render.
			if (RootVisual != RootFrame) {
				// The frame becomes the root visual only after its first navigation, so it renders
				// with a page. The handler then removes itself so later navigations skip this.
				RootVisual = RootFrame;
			}

			// Remove this handler, since it is no longer needed.
			RootFrame.Navigated -= CompleteInitializePhoneApplication;
		}
	}
}
