// Stand-in for the Windows Phone runtime, not the real thing: page navigation. The frame makes the
// page for a Uri from its XAML class, keeps page instances in the journal, and raises the steps in
// the phone's order: Navigating, OnNavigatingFrom, OnNavigatedFrom, Content, Navigated,
// OnNavigatedTo, Loaded. Navigations run from the dispatcher queue, as on the phone.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh, Reset }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri) { Content = content; Uri = uri; }
        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode, bool initiator) : this(content, uri)
        {
            NavigationMode = mode; IsNavigationInitiator = initiator;
        }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
        public bool IsNavigationInitiator { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode, bool initiator)
        {
            // IsCancelable is always true in this stub, even for the navigation raised when the
            // app is deactivated, which LeaveForDeactivation builds with this constructor. On the
            // phone, navigations that leave the app cannot be cancelled.
            Uri = uri; NavigationMode = mode; IsNavigationInitiator = initiator; IsCancelable = true;
        }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
        public bool IsCancelable { get; private set; }
        public bool IsNavigationInitiator { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception error) { Uri = uri; Exception = error; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public sealed class JournalEntryRemovedEventArgs : EventArgs
    {
        internal JournalEntryRemovedEventArgs(JournalEntry entry) { Entry = entry; }
        public JournalEntry Entry { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
    public delegate void NavigationStoppedEventHandler(object sender, NavigationEventArgs e);
    public delegate void FragmentNavigationEventHandler(object sender, FragmentNavigationEventArgs e);

    public sealed class FragmentNavigationEventArgs : EventArgs
    {
        public string Fragment { get; internal set; }
    }

    /// <summary>One page of the back stack: its Uri and the page instance kept for Back.</summary>
    public sealed class JournalEntry : DependencyObject
    {
        internal JournalEntry(Uri source, Page page, IDictionary<string, object> state)
        {
            Source = source; Page = page; State = state;
        }
        public Uri Source { get; private set; }
        internal Page Page { get; set; }
        /// <summary>The page's State dictionary, kept across tombstoning.</summary>
        internal IDictionary<string, object> State { get; set; }
    }

    /// <summary>The query string of the Uri the page was navigated to.</summary>
    public sealed class NavigationContext
    {
        internal NavigationContext(Uri uri)
        {
            var q = new Dictionary<string, string>();
            string s = uri == null ? "" : uri.OriginalString;
            int i = s.IndexOf('?');
            if (i >= 0)
            {
                foreach (string part in s.Substring(i + 1).Split('&'))
                {
                    if (part.Length == 0) continue;
                    int eq = part.IndexOf('=');
                    string k = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                    string v = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' '));
                    q[k] = v;
                }
            }
            QueryString = q;
        }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    /// <summary>The frame's navigation, as the page sees it.</summary>
    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool CanGoBack { get { return frame.CanGoBack; } }
        public bool CanGoForward { get { return false; } }
        public Uri CurrentSource { get { return frame.CurrentSource; } }
        public Uri Source { get { return frame.Source; } set { frame.Navigate(value); } }
        public IEnumerable<JournalEntry> BackStack { get { return frame.BackStack; } }

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
        public event NavigationStoppedEventHandler NavigationStopped;
        /// <summary>
        /// This stub never raises FragmentNavigation. A Uri with a "#" fragment has the fragment
        /// cut off by PageRegistry.Normalize and is handled as a full navigation that creates a new
        /// page. On the phone, fragment navigation raises this event.
        /// </summary>
        public event FragmentNavigationEventHandler FragmentNavigation;
        public event EventHandler<JournalEntryRemovedEventArgs> JournalEntryRemoved;

        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
        public void GoForward() { throw new InvalidOperationException("There is no forward navigation on the phone."); }
        public void StopLoading() { frame.StopLoading(); }
        public JournalEntry RemoveBackEntry() { return frame.RemoveBackEntry(); }

        internal void RaiseNavigating(NavigatingCancelEventArgs e) { var h = Navigating; if (h != null) h(frame, e); }
        internal void RaiseNavigated(NavigationEventArgs e) { var h = Navigated; if (h != null) h(frame, e); }
        internal void RaiseNavigationFailed(NavigationFailedEventArgs e) { var h = NavigationFailed; if (h != null) h(frame, e); }
        internal void RaiseNavigationStopped(NavigationEventArgs e) { var h = NavigationStopped; if (h != null) h(frame, e); }
        internal void RaiseJournalEntryRemoved(JournalEntryRemovedEventArgs e) { var h = JournalEntryRemoved; if (h != null) h(frame, e); }
    }

    /// <summary>
    /// Page classes by their XAML path relative to the project root ("/Views/LoginView.xaml"). The XAML
    /// step registers every generated page; other Uris fall back to a class whose full name ends with the path.
    /// </summary>
    public static class PageRegistry
    {
        private static readonly Dictionary<string, Type> pages = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string xamlPath, Type pageType)
        {
            lock (pages) pages[Normalize(xamlPath)] = pageType;
        }

        /// <summary>"/Views/X.xaml?a=1", "Views/X.xaml", "/Asm;component/Views/X.xaml" all give "/Views/X.xaml".</summary>
        public static string Normalize(string uri)
        {
            string s = uri ?? "";
            int q = s.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) s = s.Substring(0, q);
            int c = s.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (c >= 0) s = s.Substring(c + ";component".Length);
            if (!s.StartsWith("/")) s = "/" + s;
            return s;
        }

        public static Type Resolve(Uri uri)
        {
            string path = Normalize(uri.OriginalString);
            Type t;
            lock (pages)
            {
                if (pages.TryGetValue(path, out t)) return t;
                // registered relative to a folder above the pages' root (e.g. "/src/Views/X.xaml")
                foreach (var kv in pages)
                    if (kv.Key.EndsWith(path, StringComparison.OrdinalIgnoreCase)) return kv.Value;
            }
            if (!path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) return null;
            string suffix = "." + path.Substring(1, path.Length - 6).Replace('/', '.');
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                foreach (Type type in types)
                    if (typeof(Page).IsAssignableFrom(type) && ("." + type.FullName).EndsWith(suffix, StringComparison.Ordinal))
                        return type;
            }
            return null;
        }

        public static IDictionary<string, Type> All { get { lock (pages) return new Dictionary<string, Type>(pages); } }
    }
}

namespace Microsoft.Phone.Controls
{
    using Microsoft.Phone.Shell;

    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public PageOrientation Orientation { get; internal set; }
    }

    public class PhoneApplicationPage : Page
    {
        public static readonly DependencyProperty ApplicationBarProperty = DependencyProperty.Register("ApplicationBar", typeof(IApplicationBar), typeof(PhoneApplicationPage), null);
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(PageOrientation), typeof(PhoneApplicationPage), new PropertyMetadata(PageOrientation.PortraitUp));
        public static readonly DependencyProperty SupportedOrientationsProperty = DependencyProperty.Register("SupportedOrientations", typeof(SupportedPageOrientation), typeof(PhoneApplicationPage), new PropertyMetadata(SupportedPageOrientation.Portrait));
        private IDictionary<string, object> state = new Dictionary<string, object>();

        public IApplicationBar ApplicationBar { get { return (IApplicationBar)GetValue(ApplicationBarProperty); } set { SetValue(ApplicationBarProperty, value); } }
        public PageOrientation Orientation { get { return (PageOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public SupportedPageOrientation SupportedOrientations { get { return (SupportedPageOrientation)GetValue(SupportedOrientationsProperty); } set { SetValue(SupportedOrientationsProperty, value); } }

        /// <summary>Kept for the page across deactivation and tombstoning.</summary>
        public IDictionary<string, object> State { get { return state; } }

        internal void SetState(IDictionary<string, object> s) { state = s ?? new Dictionary<string, object>(); }

        public event EventHandler<CancelEventArgs> BackKeyPress;
        /// <summary>
        /// This stub never raises OrientationChanged and never calls OnOrientationChanged. On the
        /// phone, both happen when the device is rotated to an orientation the page supports.
        /// </summary>
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        protected virtual void OnRemovedFromJournal(JournalEntryRemovedEventArgs e) { }
        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e) { }

        internal void CallBackKeyPress(CancelEventArgs e)
        {
            var h = BackKeyPress;
            if (h != null) h(this, e);
            OnBackKeyPress(e);
        }

        internal void CallOnRemovedFromJournal(JournalEntryRemovedEventArgs e) { OnRemovedFromJournal(e); }
    }

    /// <summary>The app's root frame. Host entry points: Navigate, GoBack, PressBackKey; BackStack is newest first.</summary>
    public class PhoneApplicationFrame : Frame
    {
        private readonly List<JournalEntry> journal = new List<JournalEntry>(); // oldest first
        private readonly NavigationService service;
        private Action pending;
        private bool inNavigation;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
        }

        public Uri CurrentSource { get; private set; }
        public Uri Source { get { return CurrentSource; } set { Navigate(value); } }
        public bool CanGoBack { get { return journal.Count > 0; } }
        public bool CanGoForward { get { return false; } }
        /// <summary>
        /// This stub always returns PortraitUp. The real frame reports the current orientation of
        /// the device.
        /// </summary>
        public PageOrientation Orientation { get { return PageOrientation.PortraitUp; } }

        /// <summary>Newest first.</summary>
        public IEnumerable<JournalEntry> BackStack
        {
            get { var copy = journal.ToList(); copy.Reverse(); return copy; }
        }

        public event EventHandler<JournalEntryRemovedEventArgs> JournalEntryRemoved;
        /// <summary>
        /// This stub never raises Obscured or Unobscured. On the phone, they are raised when the
        /// lock screen or an incoming call covers the app, and when it is uncovered again.
        /// </summary>
        public event EventHandler<ObscuredEventArgs> Obscured;
        public event EventHandler Unobscured;

        internal NavigationService Service { get { return service; } }

        internal override bool LoadsChildrenOnAdopt { get { return false; } }

        /// <summary>Host hook: true while the last requested navigation has not run yet.</summary>
        public bool IsNavigationPending { get { return pending != null; } }

        /// <summary>Starts a navigation to a new page; it completes when the dispatcher runs it.</summary>
        public bool Navigate(Uri source)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (!Begin(source, NavigationMode.New)) return false;
            Schedule(() => NavigateNow(source));
            return true;
        }

        /// <summary>Starts going back to the newest journal entry; it completes when the dispatcher runs it.</summary>
        public void GoBack()
        {
            if (journal.Count == 0) throw new InvalidOperationException("Cannot go back: the back stack is empty.");
            JournalEntry target = journal[journal.Count - 1];
            if (!Begin(target.Source, NavigationMode.Back)) return;
            Schedule(GoBackNow);
        }

        public void GoForward() { throw new InvalidOperationException("There is no forward navigation on the phone."); }

        public void StopLoading()
        {
            if (pending == null) return;
            pending = null;
            var e = new NavigationEventArgs(null, CurrentSource, NavigationMode.New, true);
            service.RaiseNavigationStopped(e);
        }

        /// <summary>Removes the newest journal entry and tells its page.</summary>
        public JournalEntry RemoveBackEntry()
        {
            if (journal.Count == 0) throw new InvalidOperationException("The back stack is empty.");
            JournalEntry entry = journal[journal.Count - 1];
            journal.RemoveAt(journal.Count - 1);
            RaiseRemoved(entry);
            return entry;
        }

        /// <summary>
        /// Host hook for the hardware Back key: raises the page's BackKeyPress / OnBackKeyPress and goes
        /// back unless cancelled. Returns false when Back would leave the app (no page to go back to).
        /// </summary>
        public bool PressBackKey()
        {
            var page = Content as PhoneApplicationPage;
            var e = new CancelEventArgs();
            if (page != null) page.CallBackKeyPress(e);
            if (e.Cancel) return true;
            if (!CanGoBack) return false;
            GoBack();
            return true;
        }

        private void RaiseRemoved(JournalEntry entry)
        {
            var args = new JournalEntryRemovedEventArgs(entry);
            var page = entry.Page as PhoneApplicationPage;
            if (page != null) page.CallOnRemovedFromJournal(args);
            var h = JournalEntryRemoved;
            if (h != null) h(this, args);
            service.RaiseJournalEntryRemoved(args);
        }

        private void Schedule(Action step)
        {
            pending = step;
            Dispatcher.BeginInvoke(() =>
            {
                if (pending != step) return; // superseded or stopped
                pending = null;
                step();
            });
        }

        /// <summary>Steps 1: Navigating, then the current page's OnNavigatingFrom. False if cancelled.</summary>
        private bool Begin(Uri uri, NavigationMode mode)
        {
            var e = new NavigatingCancelEventArgs(uri, mode, true);
            RaiseNavigating(e);
            service.RaiseNavigating(e);
            if (e.Cancel) return false;
            var page = Content as Page;
            if (page != null) page.CallOnNavigatingFrom(e);
            return !e.Cancel;
        }

        private void NavigateNow(Uri uri)
        {
            Page next;
            try
            {
                Type type = PageRegistry.Resolve(uri);
                if (type == null) throw new InvalidOperationException("No XAML page is registered for " + uri.OriginalString);
                next = (Page)Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                Fail(uri, ex);
                return;
            }
            var old = Content as Page;
            if (old != null)
            {
                old.CallOnNavigatedFrom(new NavigationEventArgs(next, uri, NavigationMode.New, true));
                var oldPhone = old as PhoneApplicationPage;
                journal.Add(new JournalEntry(CurrentSource, old, oldPhone == null ? null : oldPhone.State));
            }
            Show(next, uri, NavigationMode.New);
        }

        private void GoBackNow()
        {
            if (journal.Count == 0) return;
            JournalEntry entry = journal[journal.Count - 1];
            Page prev = entry.Page;
            if (prev == null)
            {
                // the app was tombstoned: a new instance of the page, with its saved State
                try
                {
                    Type type = PageRegistry.Resolve(entry.Source);
                    prev = (Page)Activator.CreateInstance(type);
                    var pp = prev as PhoneApplicationPage;
                    if (pp != null) pp.SetState(entry.State);
                }
                catch (Exception ex)
                {
                    if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                    Fail(entry.Source, ex);
                    return;
                }
            }
            var old = Content as Page;
            Uri oldUri = CurrentSource;
            if (old != null) old.CallOnNavigatedFrom(new NavigationEventArgs(prev, entry.Source, NavigationMode.Back, true));
            journal.RemoveAt(journal.Count - 1);
            Show(prev, entry.Source, NavigationMode.Back);
            if (old != null)
            {
                var removed = new JournalEntry(oldUri, old, null);
                var oldPhone = old as PhoneApplicationPage;
                if (oldPhone != null) oldPhone.CallOnRemovedFromJournal(new JournalEntryRemovedEventArgs(removed));
            }
        }

        /// <summary>Steps 4-6: Content, Navigated, OnNavigatedTo, Loaded.</summary>
        private void Show(Page page, Uri uri, NavigationMode mode)
        {
            inNavigation = true;
            try
            {
                page.NavigationService = service;
                page.NavigationContext = new NavigationContext(uri);
                CurrentSource = uri;
                Content = page;
                var e = new NavigationEventArgs(page, uri, mode, true);
                RaiseNavigated(e);
                service.RaiseNavigated(e);
                page.CallOnNavigatedTo(e);
            }
            finally
            {
                inNavigation = false;
            }
            if (Application.Current != null && ReferenceEquals(Application.Current.RootVisual, this))
            {
                if (!IsLoaded) RaiseLoadedTree();
                else page.RaiseLoadedTree();
            }
        }

        private void Fail(Uri uri, Exception ex)
        {
            var e = new NavigationFailedEventArgs(uri, ex);
            service.RaiseNavigationFailed(e);
            if (!RaiseNavigationFailed(e) && !e.Handled)
                throw new InvalidOperationException("Navigation to " + uri.OriginalString + " failed: " + ex.Message, ex);
        }

        internal bool InNavigation { get { return inNavigation; } }

        // --- deactivation and activation, driven by PhoneApplicationService ---

        internal void LeaveForDeactivation()
        {
            var page = Content as Page;
            if (page == null) return;
            var external = new Uri("app://external/");
            var e = new NavigatingCancelEventArgs(external, NavigationMode.New, false);
            page.CallOnNavigatingFrom(e);
            page.CallOnNavigatedFrom(new NavigationEventArgs(null, external, NavigationMode.New, false));
        }

        internal void ReturnFromActivation(bool preserved, PhoneApplicationFrame left)
        {
            var page = left.Content as Page;
            Uri source = left.CurrentSource;
            if (page == null || source == null) return;
            if (!preserved)
            {
                // the process was gone: this frame takes the journal of the frame that was left, and every page
                // is made anew from its Uri, keeping its State
                List<JournalEntry> kept = left.journal.Select(entry => new JournalEntry(entry.Source, null, entry.State)).ToList();
                journal.Clear();
                journal.AddRange(kept);
                var old = page as PhoneApplicationPage;
                IDictionary<string, object> state = old == null ? null : old.State;
                Content = null;
                RaiseUnloadedTree();
                Type type = PageRegistry.Resolve(source);
                page = (Page)Activator.CreateInstance(type);
                var pp = page as PhoneApplicationPage;
                if (pp != null) pp.SetState(state);
                Show(page, source, NavigationMode.Back);
                return;
            }
            page.NavigationContext = new NavigationContext(source);
            var args = new NavigationEventArgs(page, source, NavigationMode.Back, false);
            page.CallOnNavigatedTo(args);
        }

        /// <summary>Host hook for tests: forgets pages and journal (a fresh start of the app).</summary>
        public void ResetJournal()
        {
            journal.Clear();
            pending = null;
        }
    }

    public class ObscuredEventArgs : EventArgs
    {
        public bool IsLocked { get; internal set; }
    }
}
