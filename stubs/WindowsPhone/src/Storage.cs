// Stand-in for the Windows Phone runtime, not the real thing: IsolatedStorageSettings kept in a JSON
// file (folder from DORVINIX_STORAGE_DIR, else under the user's local application data), the
// design-mode flag, and System.Net.HttpUtility handing on to .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Keeps application settings as an in-memory dictionary, loaded once from a JSON file in
    /// StorageFolder the first time ApplicationSettings is read, and written back only when Save is
    /// called. Save skips any value that JSON.NET fails to serialise, then writes a temporary file
    /// and copies it over the old one. Reset drops the cached instance, so the next
    /// ApplicationSettings read loads the file again. Values read back arrive as JSON types, and
    /// TryGetValue&lt;T&gt; converts them to the requested type.
    /// </summary>
    public sealed class IsolatedStorageSettings : IDictionary<string, object>, IDictionary
    {
        private static readonly object gate = new object();
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string file;

        private static readonly JsonSerializerSettings json = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.Indented,
        };

        private IsolatedStorageSettings(string file)
        {
            this.file = file;
            Load();
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (gate)
                {
                    if (applicationSettings == null)
                        applicationSettings = new IsolatedStorageSettings(Path.Combine(StorageFolder, "ApplicationSettings.json"));
                    return applicationSettings;
                }
            }
        }

        /// <summary>The folder the app's isolated storage lives in (DORVINIX_STORAGE_DIR, else local app data/DorviNix).</summary>
        public static string StorageFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("DORVINIX_STORAGE_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    dir = Path.Combine(root, "DorviNix");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Host/test hook: forget the loaded settings so the next ApplicationSettings reads the file again.</summary>
        public static void Reset()
        {
            lock (gate) applicationSettings = null;
        }

        private void Load()
        {
            try
            {
                if (!File.Exists(file)) return;
                var loaded = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file), json);
                if (loaded != null)
                    foreach (var kv in loaded) values[kv.Key] = kv.Value;
            }
            catch (Exception)
            {
                // an unreadable file counts as empty settings, as a fresh install would
            }
        }

        /// <summary>Writes the settings to the file. Values that cannot be serialised are skipped.</summary>
        public void Save()
        {
            lock (values)
            {
                var kept = new Dictionary<string, object>();
                foreach (var kv in values)
                {
                    try
                    {
                        JsonConvert.SerializeObject(kv.Value, json);
                        kept[kv.Key] = kv.Value;
                    }
                    catch (Exception)
                    {
                    }
                }
                string tmp = file + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(kept, json));
                File.Copy(tmp, file, true);
                File.Delete(tmp);
            }
        }

        public void Add(string key, object value)
        {
            lock (values) values.Add(key, value);
        }

        public bool Contains(string key)
        {
            lock (values) return values.ContainsKey(key);
        }

        public bool ContainsKey(string key) { return Contains(key); }

        public bool Remove(string key)
        {
            lock (values) return values.Remove(key);
        }

        public void Clear()
        {
            lock (values) values.Clear();
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object o;
            lock (values)
            {
                if (!values.TryGetValue(key, out o)) { value = default(T); return false; }
            }
            value = Cast<T>(o);
            return true;
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value)
        {
            lock (values) return values.TryGetValue(key, out value);
        }

        /// <summary>Values read back from the file come as JSON types; they are turned into T here.</summary>
        private static T Cast<T>(object o)
        {
            if (o == null || o is T) return (T)o;
            if (o is Newtonsoft.Json.Linq.JToken) return ((Newtonsoft.Json.Linq.JToken)o).ToObject<T>();
            Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (t.IsEnum) return (T)Enum.ToObject(t, o);
            if (o is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return (T)Convert.ChangeType(o, t, System.Globalization.CultureInfo.InvariantCulture);
            return (T)o;
        }

        public object this[string key]
        {
            get
            {
                lock (values)
                {
                    object o;
                    if (!values.TryGetValue(key, out o)) throw new KeyNotFoundException(key);
                    return o;
                }
            }
            set { lock (values) values[key] = value; }
        }

        public int Count { get { lock (values) return values.Count; } }
        public ICollection Keys { get { lock (values) return new List<string>(values.Keys); } }
        public ICollection Values { get { lock (values) return new List<object>(values.Values); } }

        ICollection<string> IDictionary<string, object>.Keys { get { lock (values) return new List<string>(values.Keys); } }
        ICollection<object> IDictionary<string, object>.Values { get { lock (values) return new List<object>(values.Values); } }
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly { get { return false; } }
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) { Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) { lock (values) return ((ICollection<KeyValuePair<string, object>>)values).Contains(item); }
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int index) { lock (values) ((ICollection<KeyValuePair<string, object>>)values).CopyTo(array, index); }
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) { lock (values) return ((ICollection<KeyValuePair<string, object>>)values).Remove(item); }
        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() { lock (values) return new List<KeyValuePair<string, object>>(values).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { lock (values) return new List<KeyValuePair<string, object>>(values).GetEnumerator(); }

        object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = value; } }
        void IDictionary.Add(object key, object value) { Add((string)key, value); }
        bool IDictionary.Contains(object key) { return Contains((string)key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { lock (values) return new Dictionary<string, object>(values).GetEnumerator(); }
        void IDictionary.Remove(object key) { Remove((string)key); }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { lock (values) ((ICollection)values).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return true; } }
        object ICollection.SyncRoot { get { return values; } }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        /// <summary>
        /// This stub always returns false; on the phone platform, it is true when the code runs
        /// inside a design tool.
        /// </summary>
        public static bool IsInDesignTool { get { return false; } }
        /// <summary>
        /// This stub always returns false and ignores the element; on the platform, it reads the
        /// element's design-mode value, which is true inside a designer.
        /// </summary>
        public static bool GetIsInDesignMode(System.Windows.DependencyObject element) { return false; }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url) { return System.Web.HttpUtility.UrlEncode(url); }
        public static string UrlDecode(string url) { return System.Web.HttpUtility.UrlDecode(url); }
        public static string HtmlEncode(string html) { return WebUtility.HtmlEncode(html); }
        public static string HtmlDecode(string html) { return WebUtility.HtmlDecode(html); }
    }
}
