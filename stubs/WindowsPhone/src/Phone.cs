// Stand-in for the Windows Phone runtime, not the real thing: the app's lifetime service, the
// application bar, device information, the phone tasks and message boxes. What would appear on the
// phone's screen is announced to the host through PhoneDialogs, which also supplies the user's answer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>Something the phone shows the user (message box, composer, saved picture, web page).</summary>
    public sealed class PhoneDialogEventArgs : EventArgs
    {
        internal PhoneDialogEventArgs(string kind, string caption, string text, IList<string> buttons)
        {
            Kind = kind; Caption = caption; Text = text; Buttons = buttons ?? new string[0];
        }
        /// <summary>"MessageBox", "Guide.MessageBox", "EmailComposeTask", "SmsComposeTask", "MediaLibrary.SavePicture".</summary>
        public string Kind { get; private set; }
        public string Caption { get; private set; }
        public string Text { get; private set; }
        public IList<string> Buttons { get; private set; }
        /// <summary>Index of the chosen button; null means dismissed with Back. Preset from the host's queued answer.</summary>
        public int? Answer { get; set; }
        public override string ToString()
        {
            return Kind + ": " + (string.IsNullOrEmpty(Caption) ? "" : "[" + Caption + "] ") + Text + (Buttons.Count > 0 ? " {" + string.Join("|", Buttons) + "}" : "");
        }
    }

    /// <summary>Host hooks: what the phone would show, and how the user answers it (the first button unless told).</summary>
    public static class PhoneDialogs
    {
        private static readonly Queue<int?> answers = new Queue<int?>();

        /// <summary>Raised for every message box, composer or similar screen; a handler may set Answer.</summary>
        public static event EventHandler<PhoneDialogEventArgs> Shown;

        /// <summary>The answer to the next message box: a button index (0 = OK, 1 = Cancel) or null for Back.</summary>
        public static void EnqueueAnswer(int? buttonIndex) { lock (answers) answers.Enqueue(buttonIndex); }

        public static void EnqueueAnswer(MessageBoxResult result) { EnqueueAnswer(result == MessageBoxResult.Cancel ? (int?)1 : 0); }

        public static void ClearAnswers() { lock (answers) answers.Clear(); }

        /// <summary>Every screen shown so far, oldest first (host and tests may clear it).</summary>
        public static readonly List<PhoneDialogEventArgs> History = new List<PhoneDialogEventArgs>();

        internal static int? Show(string kind, string caption, string text, IList<string> buttons)
        {
            var e = new PhoneDialogEventArgs(kind, caption, text, buttons);
            if (buttons != null && buttons.Count > 0)
            {
                lock (answers) e.Answer = answers.Count > 0 ? answers.Dequeue() : 0;
                // An answer past the box's buttons (Cancel on a box with one) dismisses it, as Back does.
                if (e.Answer.HasValue && e.Answer.Value >= buttons.Count) e.Answer = null;
            }
            lock (History) History.Add(e);
            var h = Shown;
            if (h != null) h(null, e);
            return e.Answer;
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>
        /// No box appears and nothing blocks here: the answer comes from the PhoneDialogs queue, or
        /// button 0 when the queue is empty. The Silverlight MessageBox instead waits modally until
        /// the user taps a button.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var buttons = button == MessageBoxButton.OKCancel ? new[] { "ok", "cancel" } : new[] { "ok" };
            int? answer = PhoneDialogs.Show("MessageBox", caption, messageBoxText, buttons);
            if (answer == 0) return MessageBoxResult.OK;
            return button == MessageBoxButton.OKCancel ? MessageBoxResult.Cancel : MessageBoxResult.None;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    using Microsoft.Phone.Controls;

    public enum IdleDetectionMode { Enabled, Disabled }
    public enum ApplicationBarMode { Default, Minimized }

    public sealed class LaunchingEventArgs : EventArgs { }
    public sealed class ClosingEventArgs : EventArgs { }
    public sealed class DeactivatedEventArgs : EventArgs
    {
        public DeactivatedEventArgs() { }
        /// <summary>
        /// This is always ApplicationAction in this stub, whatever ended the run. On the phone it
        /// reports the actual cause of deactivation.
        /// </summary>
        public DeactivationReason Reason { get { return DeactivationReason.ApplicationAction; } }
    }
    public enum DeactivationReason { ApplicationAction, PowerSavingModeOn, ResourcesUnavailable, UserAction }
    public sealed class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved) { IsApplicationInstancePreserved = isApplicationInstancePreserved; }
        public bool IsApplicationInstancePreserved { get; private set; }
    }

    /// <summary>The app's lifetime. Host entry points: Launch, Deactivate, Activate(preserved), Close.</summary>
    public class PhoneApplicationService : IApplicationService
    {
        private static PhoneApplicationService current;
        private static PhoneApplicationFrame left;
        private readonly Dictionary<string, object> state;

        public PhoneApplicationService()
        {
            // a new instance of the app (after tombstoning) finds the State the phone kept
            state = current == null ? new Dictionary<string, object>() : current.state;
            current = this;
            UserIdleDetectionMode = IdleDetectionMode.Enabled;
            ApplicationIdleDetectionMode = IdleDetectionMode.Enabled;
        }

        public static PhoneApplicationService Current { get { return current; } }

        /// <summary>Kept across deactivation and tombstoning, emptied on a new launch.</summary>
        public IDictionary<string, object> State { get { return state; } }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public TimeSpan ApplicationIdleTimeout { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<EventArgs> RunningInBackground;

        void IApplicationService.StartService(ApplicationServiceContext context) { }
        void IApplicationService.StopService() { }

        /// <summary>Host: the app is started from its tile.</summary>
        public void Launch()
        {
            state.Clear();
            var h = Launching;
            if (h != null) h(this, new LaunchingEventArgs());
        }

        /// <summary>Host: the user leaves the app (Start key, a task). The page hears OnNavigatedFrom first.</summary>
        public void Deactivate()
        {
            left = Frame;
            if (left != null) left.LeaveForDeactivation();
            var h = Deactivated;
            if (h != null) h(this, new DeactivatedEventArgs());
            System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Save();
        }

        /// <summary>
        /// Host: the user returns. Tombstoned (preserved = false) means the process was gone: the host has made a new
        /// App, whose frame (the root visual unless given) takes the journal of the frame that was left, every page
        /// made anew from its Uri with its State.
        /// </summary>
        public void Activate(bool preserved, PhoneApplicationFrame frame = null)
        {
            var h = Activated;
            if (h != null) h(this, new ActivatedEventArgs(preserved));
            if (frame == null) frame = Frame;
            if (frame != null && left != null) frame.ReturnFromActivation(preserved, left);
        }

        /// <summary>Host: the app closes (Back on the first page). Settings are saved after Closing.</summary>
        public void Close()
        {
            var h = Closing;
            if (h != null) h(this, new ClosingEventArgs());
            System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Save();
        }

        private static PhoneApplicationFrame Frame
        {
            get { return Application.Current == null ? null : Application.Current.RootVisual as PhoneApplicationFrame; }
        }
    }

    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }
        string Text { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBarIconButton : IApplicationBarMenuItem
    {
        Uri IconUri { get; set; }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        double Opacity { get; set; }
        ApplicationBarMode Mode { get; set; }
        System.Windows.Media.Color BackgroundColor { get; set; }
        System.Windows.Media.Color ForegroundColor { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
        event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;
    }

    public class ApplicationBarStateChangedEventArgs : EventArgs
    {
        public bool IsMenuVisible { get; internal set; }
    }

    [System.Windows.Markup.ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true; IsMenuEnabled = true; Opacity = 1;
            Buttons = new ArrayList(); MenuItems = new ArrayList();
        }
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public double Opacity { get; set; }
        public ApplicationBarMode Mode { get; set; }
        public System.Windows.Media.Color BackgroundColor { get; set; }
        public System.Windows.Media.Color ForegroundColor { get; set; }
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
        public double DefaultSize { get { return 72; } }
        public double MiniSize { get { return 30; } }
        /// <summary>
        /// This is never raised in this stub, because the menu is never opened. On the phone it
        /// fires as the user opens or closes the bar's menu.
        /// </summary>
        public event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }
        public ApplicationBarMenuItem(string text) : this() { Text = text; }
        public bool IsEnabled { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        /// <summary>Host: the user taps it (nothing happens while disabled).</summary>
        public void PerformClick()
        {
            if (!IsEnabled) return;
            var h = Click;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
    {
        public ApplicationBarIconButton() { }
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
        public Uri IconUri { get; set; }
    }

    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), new PropertyMetadata(true));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.RegisterAttached("Opacity", typeof(double), typeof(SystemTray), new PropertyMetadata(1.0));
        public static bool IsVisible { get; set; }
        public static double Opacity { get; set; }
        public static bool GetIsVisible(DependencyObject element) { return (bool)element.GetValue(IsVisibleProperty); }
        public static void SetIsVisible(DependencyObject element, bool value) { element.SetValue(IsVisibleProperty, value); }
        public static double GetOpacity(DependencyObject element) { return (double)element.GetValue(OpacityProperty); }
        public static void SetOpacity(DependencyObject element, double value) { element.SetValue(OpacityProperty, value); }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            object value;
            if (!TryGetValue(propertyName, out value))
                throw new ArgumentOutOfRangeException("propertyName", propertyName);
            return value;
        }

        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            propertyValue = null;
            switch (propertyName)
            {
                // The bytes come from the host's machine and user names (see DeviceId), not from a
                // handset's hardware id.
                case "DeviceUniqueId": propertyValue = DeviceId.Bytes; return true;
                case "DeviceManufacturer": propertyValue = "DorviNix"; return true;
                case "DeviceName": propertyValue = DeviceStatus.DeviceName; return true;
                case "DeviceFirmwareVersion": propertyValue = DeviceStatus.DeviceFirmwareVersion; return true;
                case "DeviceHardwareVersion": propertyValue = DeviceStatus.DeviceHardwareVersion; return true;
                case "DeviceTotalMemory": propertyValue = DeviceStatus.DeviceTotalMemory; return true;
                case "ApplicationCurrentMemoryUsage": propertyValue = DeviceStatus.ApplicationCurrentMemoryUsage; return true;
                case "ApplicationPeakMemoryUsage": propertyValue = DeviceStatus.ApplicationPeakMemoryUsage; return true;
                case "ApplicationWorkingSetLimit": propertyValue = DeviceStatus.ApplicationMemoryUsageLimit; return true;
                default: return false;
            }
        }
    }

    public static class UserExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            object value;
            if (!TryGetValue(propertyName, out value)) throw new ArgumentOutOfRangeException("propertyName", propertyName);
            return value;
        }

        /// <summary>"ANID": the anonymous user id, "A=" and 32 hex digits first.</summary>
        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            propertyValue = null;
            if (propertyName != "ANID") return false;
            // This stub builds the ANID from the same host-derived bytes with fixed trailing
            // fields. The phone instead returns an id tied to the user's account.
            propertyValue = "A=" + BitConverter.ToString(DeviceId.Bytes, 0, 16).Replace("-", "") + "&E=f4e&W=1";
            return true;
        }
    }

    public static class DeviceStatus
    {
        private static long peak;

        /// <summary>
        /// The name, manufacturer, firmware, hardware, memory limits, keyboard and power source are
        /// constants here. The phone reports its own hardware and state.
        /// </summary>
        public static string DeviceName { get { return "DorviNix Emulator"; } }
        public static string DeviceManufacturer { get { return "DorviNix"; } }
        public static string DeviceFirmwareVersion { get { return "8.0.10211.204"; } }
        public static string DeviceHardwareVersion { get { return "1.0.0.0"; } }
        public static long DeviceTotalMemory { get { return 1024L * 1024 * 1024; } }
        public static long ApplicationMemoryUsageLimit { get { return 300L * 1024 * 1024; } }
        public static bool IsKeyboardPresent { get { return false; } }
        public static bool IsKeyboardDeployed { get { return false; } }
        public static PowerSource PowerSource { get { return PowerSource.External; } }

        public static long ApplicationCurrentMemoryUsage
        {
            get
            {
                // This counts only the managed heap that GC.GetTotalMemory sees. The phone reports
                // the whole memory use of the app's process.
                long now = GC.GetTotalMemory(false);
                if (now > Interlocked.Read(ref peak)) Interlocked.Exchange(ref peak, now);
                return now;
            }
        }

        public static long ApplicationPeakMemoryUsage
        {
            // The peak covers only readings taken through ApplicationCurrentMemoryUsage, so memory
            // held briefly between two reads never reaches it. The phone tracks the real peak.
            get { long now = ApplicationCurrentMemoryUsage; return Math.Max(now, Interlocked.Read(ref peak)); }
        }
    }

    public enum PowerSource { Battery, External }

    /// <summary>A stable 20-byte device id for this machine and user.</summary>
    internal static class DeviceId
    {
        private static byte[] bytes;
        internal static byte[] Bytes
        {
            get
            {
                if (bytes == null)
                    using (var sha = SHA1.Create())
                        bytes = sha.ComputeHash(Encoding.UTF8.GetBytes("DorviNix:" + Environment.MachineName + ":" + Environment.UserName));
                return (byte[])bytes.Clone();
            }
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public abstract class ChooserBase<T> where T : EventArgs
    {
        public event EventHandler<T> Completed;
        /// <summary>
        /// Show does nothing here and Completed is never raised, so a chooser never returns a
        /// result. On the phone, Show opens the chooser and Completed reports its outcome.
        /// </summary>
        public virtual void Show() { }
    }

    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// This and the other tasks below are only recorded through PhoneDialogs, and the app stays
        /// active. On the phone, launching a task opens another experience and deactivates the app.
        /// </summary>
        public void Show()
        {
            PhoneDialogs.Show("EmailComposeTask", Subject, "to " + To + (string.IsNullOrEmpty(Body) ? "" : ": " + Body), null);
        }
    }

    public sealed class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            PhoneDialogs.Show("SmsComposeTask", To, Body, null);
        }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { PhoneDialogs.Show("WebBrowserTask", null, Uri == null ? "" : Uri.OriginalString, null); }
    }

    public sealed class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
        public void Show() { PhoneDialogs.Show("PhoneCallTask", DisplayName, PhoneNumber, null); }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { PhoneDialogs.Show("MarketplaceReviewTask", null, "", null); }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Alert, Error, Warning }

    /// <summary>The asynchronous message box: the callback runs from the dispatcher queue.</summary>
    public static class Guide
    {
        public static bool IsVisible { get; private set; }

        /// <summary>
        /// Here the answer is taken before this returns, so Guide.IsVisible is true only during the
        /// call. The real Guide returns at once while the box stays on screen until the user
        /// answers.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            var list = buttons == null ? new List<string>() : buttons.ToList();
            var result = new GuideResult(state);
            IsVisible = true;
            result.Answer = PhoneDialogs.Show("Guide.MessageBox", title, text, list);
            IsVisible = false;
            result.Complete();
            if (callback != null)
                Deployment.Current.Dispatcher.BeginInvoke(() => callback(result));
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((GuideResult)result).Answer;
        }

        private sealed class GuideResult : IAsyncResult
        {
            private readonly ManualResetEvent done = new ManualResetEvent(false);
            public GuideResult(object state) { AsyncState = state; }
            public int? Answer;
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return done; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; private set; }
            public void Complete() { IsCompleted = true; done.Set(); }
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Picture
    {
        internal Picture(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>Saved pictures go to the "MediaLibrary" folder of the app's storage folder.</summary>
    public sealed class MediaLibrary : IDisposable
    {
        public Picture SavePicture(string name, Stream source)
        {
            var ms = new MemoryStream();
            source.CopyTo(ms);
            return SavePicture(name, ms.ToArray());
        }

        /// <summary>
        /// This writes a file under the app's storage folder instead of adding the picture to the
        /// phone's picture library.
        /// </summary>
        public Picture SavePicture(string name, byte[] imageBuffer)
        {
            string dir = Path.Combine(System.IO.IsolatedStorage.IsolatedStorageSettings.StorageFolder, "MediaLibrary");
            Directory.CreateDirectory(dir);
            string safe = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            File.WriteAllBytes(Path.Combine(dir, safe), imageBuffer);
            PhoneDialogs.Show("MediaLibrary.SavePicture", null, name + " (" + imageBuffer.Length + " bytes)", null);
            return new Picture(name);
        }

        public void Dispose() { }
    }
}
