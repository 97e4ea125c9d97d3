// Stand-in for the Windows Phone runtime, not the real thing: Application, its resources and
// lifetime objects, and resource streams read from the assemblies' embedded resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;

namespace System.Windows
{
    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public class ApplicationServiceContext
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex; Handled = handled;
        }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        private static Application current;
        private readonly ResourceDictionary resources = new ResourceDictionary();
        private readonly List<object> lifetimeObjects = new List<object>();
        private UIElement rootVisual;

        public Application()
        {
            current = this;
            Host = new SilverlightHost();
            ThemeResources.AddTo(resources);
        }

        public static Application Current { get { return current; } }

        /// <summary>
        /// The setter ignores its value in this stub, so assigning a new dictionary leaves the
        /// theme dictionary in place; in Silverlight the assigned dictionary becomes
        /// Application.Resources.
        /// </summary>
        public ResourceDictionary Resources { get { return resources; } set { } }

        public SilverlightHost Host { get; private set; }

        /// <summary>The app's lifetime objects (App.xaml's ApplicationLifetimeObjects); services are started as they are added.</summary>
        public IList ApplicationLifetimeObjects { get { return new LifetimeList(this); } }

        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                rootVisual = value;
                var frame = value as Microsoft.Phone.Controls.PhoneApplicationFrame;
                if (frame != null && (frame.InNavigation || frame.Content == null)) return; // the frame loads its page itself
                var fe = value as FrameworkElement;
                if (fe != null) fe.RaiseLoadedTree();
            }
        }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        /// <summary>
        /// Nothing in this class raises Startup or Exit, so their handlers never run here; on the
        /// phone Startup follows construction of the app and Exit comes when it closes.
        /// </summary>
        public event EventHandler Startup;
        public event EventHandler Exit;

        /// <summary>Raised when the host should stop (Terminate, or Back on the first page).</summary>
        public static event EventHandler TerminateRequested;

        /// <summary>
        /// Here Terminate only raises TerminateRequested and leaves ending the process to the host;
        /// on Windows Phone 8 Application.Terminate ends the app at once.
        /// </summary>
        public void Terminate()
        {
            var h = TerminateRequested;
            if (h != null) h(this, EventArgs.Empty);
        }

        /// <summary>Offers an exception to Application.UnhandledException; true if a handler marked it handled.</summary>
        internal static bool RaiseUnhandled(Exception ex)
        {
            Application app = current;
            if (app == null || app.UnhandledException == null) return false;
            var e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            app.UnhandledException(app, e);
            return e.Handled;
        }

        internal IEnumerable<object> LifetimeObjects { get { return lifetimeObjects; } }

        private sealed class LifetimeList : Collection
        {
            private readonly Application app;
            public LifetimeList(Application app) : base(app.lifetimeObjects) { this.app = app; }
            public override int Add(object value)
            {
                int i = base.Add(value);
                var service = value as IApplicationService;
                // StopService is never called on these services in this stub, whereas the phone
                // stops each started service when the app exits.
                if (service != null) service.StartService(new ApplicationServiceContext());
                return i;
            }
        }

        private class Collection : IList
        {
            private readonly List<object> list;
            public Collection(List<object> list) { this.list = list; }
            public virtual int Add(object value) { list.Add(value); return list.Count - 1; }
            public void Clear() { list.Clear(); }
            public bool Contains(object value) { return list.Contains(value); }
            public int IndexOf(object value) { return list.IndexOf(value); }
            public void Insert(int index, object value) { list.Insert(index, value); }
            public bool IsFixedSize { get { return false; } }
            public bool IsReadOnly { get { return false; } }
            public void Remove(object value) { list.Remove(value); }
            public void RemoveAt(int index) { list.RemoveAt(index); }
            public object this[int index] { get { return list[index]; } set { list[index] = value; } }
            public void CopyTo(Array array, int index) { ((IList)list).CopyTo(array, index); }
            public int Count { get { return list.Count; } }
            public bool IsSynchronized { get { return false; } }
            public object SyncRoot { get { return list; } }
            public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        }

        /// <summary>
        /// Reads a resource of the app package. "Assembly;component/path" (with or without a leading "/")
        /// names an embedded resource of that assembly whose manifest name ends with the path, '/' read as '.';
        /// a plain relative path is looked up the same way in the loaded assemblies. Null when there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            if (uriResource == null) throw new ArgumentNullException("uriResource");
            string s = uriResource.OriginalString.TrimStart('/');
            int q = s.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) s = s.Substring(0, q);
            string assemblyName = null;
            int c = s.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (c >= 0)
            {
                assemblyName = s.Substring(0, c);
                s = s.Substring(c + ";component/".Length);
            }
            string suffix = "." + s.Replace('/', '.').Replace('\\', '.');
            foreach (Assembly a in CandidateAssemblies(assemblyName))
            {
                string[] names;
                try { names = a.GetManifestResourceNames(); }
                catch (Exception) { continue; }
                // Matching a suffix of manifest resource names stands in for the package lookup,
                // and the first ordinal match wins: "Images/a.png" gives ".Images.a.png", which
                // "X.Images.a.png" and "Y.Images.a.png" both end with, so whichever the assembly
                // lists first is returned.
                string match = names.FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal) || n == suffix.Substring(1))
                            ?? names.FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                    return new StreamResourceInfo(a.GetManifestResourceStream(match), null);
            }
            return null;
        }

        private static IEnumerable<Assembly> CandidateAssemblies(string assemblyName)
        {
            if (assemblyName != null)
            {
                Assembly found = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));
                if (found == null)
                {
                    try { found = Assembly.Load(new AssemblyName(assemblyName)); }
                    catch (Exception) { found = null; }
                }
                return found == null ? new Assembly[0] : new[] { found };
            }
            var list = new List<Assembly>();
            if (current != null) list.Add(current.GetType().Assembly);
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null) list.Add(entry);
            list.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            return list.Distinct();
        }
    }

    /// <summary>The phone theme's resources that the code reads from Application.Current.Resources.</summary>
    internal static class ThemeResources
    {
        /// <summary>
        /// The values are fixed to one dark theme with one accent colour, and each text style is an
        /// empty Style with no setters; on the phone these resources follow the user's theme and
        /// accent settings and the styles set font, size and colour.
        /// </summary>
        internal static void AddTo(ResourceDictionary d)
        {
            d["PhoneFontSizeSmall"] = 18.667;
            d["PhoneFontSizeNormal"] = 20.0;
            d["PhoneFontSizeMedium"] = 22.667;
            d["PhoneFontSizeMediumLarge"] = 25.333;
            d["PhoneFontSizeLarge"] = 32.0;
            d["PhoneFontSizeExtraLarge"] = 42.667;
            d["PhoneForegroundColor"] = Colors.White;
            d["PhoneBackgroundColor"] = Colors.Black;
            d["PhoneForegroundBrush"] = new SolidColorBrush(Colors.White);
            d["PhoneBackgroundBrush"] = new SolidColorBrush(Colors.Black);
            d["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2));
            d["PhoneSubtleBrush"] = new SolidColorBrush(Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF));
            d["PhoneSemitransparentBrush"] = new SolidColorBrush(Color.FromArgb(0xAA, 0, 0, 0));
            d["PhoneChromeBrush"] = new SolidColorBrush(Color.FromArgb(0xFF, 0x1F, 0x1F, 0x1F));
            d["PhoneDisabledBrush"] = new SolidColorBrush(Color.FromArgb(0x66, 0xFF, 0xFF, 0xFF));
            d["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            d["PhoneFontFamilySemiLight"] = new FontFamily("Segoe WP SemiLight");
            d["PhoneFontFamilySemiBold"] = new FontFamily("Segoe WP Semibold");
            d["PhoneHorizontalMargin"] = new Thickness(12, 0, 12, 0);
            d["PhoneMargin"] = new Thickness(12);
            d["PhoneTouchTargetOverhang"] = new Thickness(12);
            d["PhoneContrastForegroundBrush"] = new SolidColorBrush(Colors.Black);
            d["PhoneContrastBackgroundBrush"] = new SolidColorBrush(Colors.White);
            d["PhoneBorderBrush"] = new SolidColorBrush(Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            d["PhoneTextBoxBrush"] = new SolidColorBrush(Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            d["PhoneInactiveBrush"] = new SolidColorBrush(Color.FromArgb(0x33, 0xFF, 0xFF, 0xFF));
            d["PhoneTransparentBrush"] = new SolidColorBrush(Colors.Transparent);
            d["PhoneAccentColor"] = Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2);
            foreach (string style in new[] { "PhoneTextNormalStyle", "PhoneTextTitle1Style", "PhoneTextTitle2Style", "PhoneTextTitle3Style",
                "PhoneTextLargeStyle", "PhoneTextExtraLargeStyle", "PhoneTextGroupHeaderStyle", "PhoneTextSmallStyle",
                "PhoneTextSubtleStyle", "PhoneTextAccentStyle", "PhoneTextContrastStyle", "PhoneTextHugeStyle" })
                d[style] = new Style(typeof(System.Windows.Controls.TextBlock));
        }
    }

    public class ResourceDictionary : DependencyObject, IDictionary<object, object>, IDictionary
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        /// <summary>Null for a missing key, as on the phone.</summary>
        public object this[object key]
        {
            get { object v; return items.TryGetValue(key, out v) ? v : null; }
            set { items[key] = value; }
        }

        public void Add(object key, object value) { items.Add(key, value); }
        public bool Contains(object key) { return items.ContainsKey(key); }
        public bool ContainsKey(object key) { return items.ContainsKey(key); }
        public bool Remove(object key) { return items.Remove(key); }
        public bool TryGetValue(object key, out object value) { return items.TryGetValue(key, out value); }
        public void Clear() { items.Clear(); }
        public int Count { get { return items.Count; } }
        public ICollection<object> Keys { get { return items.Keys; } }
        public ICollection<object> Values { get { return items.Values; } }
        public bool IsReadOnly { get { return false; } }

        void ICollection<KeyValuePair<object, object>>.Add(KeyValuePair<object, object> item) { items.Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<object, object>>.Contains(KeyValuePair<object, object> item) { return ((ICollection<KeyValuePair<object, object>>)items).Contains(item); }
        void ICollection<KeyValuePair<object, object>>.CopyTo(KeyValuePair<object, object>[] array, int index) { ((ICollection<KeyValuePair<object, object>>)items).CopyTo(array, index); }
        bool ICollection<KeyValuePair<object, object>>.Remove(KeyValuePair<object, object> item) { return ((ICollection<KeyValuePair<object, object>>)items).Remove(item); }
        IEnumerator<KeyValuePair<object, object>> IEnumerable<KeyValuePair<object, object>>.GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return items.GetEnumerator(); }
        void IDictionary.Remove(object key) { items.Remove(key); }
        bool IDictionary.IsFixedSize { get { return false; } }
        ICollection IDictionary.Keys { get { return items.Keys; } }
        ICollection IDictionary.Values { get { return items.Values; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return items; } }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost() { Settings = new Settings(); }
        public Settings Settings { get; private set; }
    }

    /// <summary>
    /// These flags are only stored here and change nothing; on the phone they turn on the
    /// frame-rate counter and the redraw and cache overlays.
    /// </summary>
    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
        public bool EnableRedrawRegions { get; set; }
        public bool EnableCacheVisualization { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream; ContentType = contentType;
        }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}
