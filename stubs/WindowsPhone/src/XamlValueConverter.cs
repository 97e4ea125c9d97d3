// Stand-in for the Windows Phone runtime, not the real thing: turns XAML literal attribute values
// (and values of the wrong type given to a property) into the property's type.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Markup
{
    public static class XamlValueConverter
    {
        /// <summary>Converts a XAML literal to the given type (used by the generated InitializeComponent).</summary>
        public static object Convert(string text, Type type)
        {
            object result = FromString(text, type);
            if (result == DependencyProperty.UnsetValue)
                throw new FormatException("Cannot convert '" + text + "' to " + type.Name);
            return result;
        }

        /// <summary>Generic shape for the generated code: (T)Convert.</summary>
        public static T Convert<T>(string text) { return (T)Convert(text, typeof(T)); }

        /// <summary>Returns value as the given type, converting when needed; on failure throws or returns UnsetValue.</summary>
        public static object Coerce(object value, Type type, bool throwOnFail)
        {
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (value == DependencyProperty.UnsetValue || type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) return Coerce(value, under, throwOnFail);
            object result = DependencyProperty.UnsetValue;
            try
            {
                if (value is string) result = FromString((string)value, type);
                else if (type == typeof(string)) result = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                else if (type.IsEnum && value is IConvertible) result = Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
                else if (type.IsPrimitive && value is IConvertible) result = System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                else if (type == typeof(decimal) && value is IConvertible) result = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                else if (typeof(Brush).IsAssignableFrom(type) && value is Color) result = new SolidColorBrush((Color)value);
                else if (typeof(ImageSource).IsAssignableFrom(type) && value is Uri) result = new BitmapImage((Uri)value);
                else if (type == typeof(Duration) && value is TimeSpan) result = new Duration((TimeSpan)value);
            }
            catch (Exception)
            {
                result = DependencyProperty.UnsetValue;
            }
            if (result == DependencyProperty.UnsetValue && throwOnFail)
                throw new ArgumentException("Value of type " + value.GetType().FullName + " does not fit a property of type " + type.FullName);
            return result;
        }

        private static object FromString(string s, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return s;
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) return string.IsNullOrEmpty(s) || s == "{x:Null}" ? null : FromString(s, under);
            string t = s.Trim();
            try
            {
                if (type.IsEnum) return Enum.Parse(type, t, true);
                if (type == typeof(bool)) return bool.Parse(t);
                if (type == typeof(double)) return t == "Auto" ? double.NaN : double.Parse(t, inv);
                if (type == typeof(float)) return float.Parse(t, inv);
                if (type == typeof(decimal)) return decimal.Parse(t, inv);
                if (type.IsPrimitive) return System.Convert.ChangeType(t, type, inv);
                if (type == typeof(Uri)) return new Uri(t, UriKind.RelativeOrAbsolute);
                if (type == typeof(TimeSpan)) return TimeSpan.Parse(t, inv);
                if (type == typeof(Duration))
                    return t == "Automatic" ? Duration.Automatic : t == "Forever" ? Duration.Forever : new Duration(TimeSpan.Parse(t, inv));
                if (type == typeof(Thickness))
                {
                    double[] n = Numbers(t);
                    if (n.Length == 1) return new Thickness(n[0]);
                    if (n.Length == 2) return new Thickness(n[0], n[1], n[0], n[1]);
                    return new Thickness(n[0], n[1], n[2], n[3]);
                }
                if (type == typeof(CornerRadius))
                {
                    double[] n = Numbers(t);
                    return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]);
                }
                if (type == typeof(GridLength))
                {
                    if (string.Equals(t, "Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
                    if (t.EndsWith("*"))
                        return new GridLength(t.Length == 1 ? 1 : double.Parse(t.Substring(0, t.Length - 1), inv), GridUnitType.Star);
                    return new GridLength(double.Parse(t, inv));
                }
                if (type == typeof(Point)) { double[] n = Numbers(t); return new Point(n[0], n[1]); }
                if (type == typeof(Size)) { double[] n = Numbers(t); return new Size(n[0], n[1]); }
                if (type == typeof(Rect)) { double[] n = Numbers(t); return new Rect(n[0], n[1], n[2], n[3]); }
                if (type == typeof(Color)) return ParseColor(t);
                if (type == typeof(Brush) || type == typeof(SolidColorBrush)) return new SolidColorBrush(ParseColor(t));
                if (type == typeof(ImageSource) || type == typeof(BitmapSource) || type == typeof(BitmapImage))
                    return new BitmapImage(new Uri(t, UriKind.RelativeOrAbsolute));
                if (type == typeof(PropertyPath)) return new PropertyPath(t);
                if (type == typeof(FontFamily)) return new FontFamily(t);
                if (type == typeof(FontWeight)) return Named(typeof(FontWeights), t);
                if (type == typeof(FontStyle)) return Named(typeof(FontStyles), t);
                if (type == typeof(FontStretch)) return Named(typeof(FontStretches), t);
                if (type == typeof(Type)) return Type.GetType(t);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
            // last resorts: a static member of that name, a string constructor, a Parse method
            object named = Named(type, t);
            if (named != DependencyProperty.UnsetValue) return named;
            ConstructorInfo ctor = type.GetConstructor(new[] { typeof(string) });
            if (ctor != null) return ctor.Invoke(new object[] { s });
            MethodInfo parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null) return parse.Invoke(null, new object[] { s });
            return DependencyProperty.UnsetValue;
        }

        private static object Named(Type holder, string name)
        {
            PropertyInfo p = holder.GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p != null) return p.GetValue(null, null);
            FieldInfo f = holder.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null) return f.GetValue(null);
            return DependencyProperty.UnsetValue;
        }

        private static double[] Numbers(string s)
        {
            string[] parts = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var result = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                result[i] = double.Parse(parts[i], CultureInfo.InvariantCulture);
            return result;
        }

        internal static Color ParseColor(string s)
        {
            if (s.StartsWith("#"))
            {
                string h = s.Substring(1);
                if (h.Length == 3) h = "F" + h;
                if (h.Length == 4) h = new string(new[] { h[0], h[0], h[1], h[1], h[2], h[2], h[3], h[3] });
                if (h.Length == 6) h = "FF" + h;
                uint v = uint.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            object named = Named(typeof(Colors), s);
            if (named is Color) return (Color)named;
            throw new FormatException("Unknown color " + s);
        }
    }
}

namespace System.Windows.Markup
{
    using System.Windows.Data;

    /// <summary>Names the property that an element's XAML children fill.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>What the code made by the XAML step calls at run time.</summary>
    public static class XamlRuntime
    {
        /// <summary>Makes an x:Name findable with FindName from anywhere in the page or control.</summary>
        public static void RegisterName(FrameworkElement scope, string name, object element)
        {
            scope.RegisterNameCore(name, element);
            var fe = element as FrameworkElement;
            if (fe != null && !ReferenceEquals(fe, scope) && string.IsNullOrEmpty(fe.Name)) fe.Name = name;
        }

        /// <summary>{StaticResource key}: the resources of the element and its ancestors, then the application's.</summary>
        public static object FindResource(object scope, object key)
        {
            var fe = scope as FrameworkElement;
            if (fe != null)
            {
                object v = fe.FindResourceCore(key);
                if (v != null || ContainsUpTree(fe, key)) return v;
            }
            var app = scope as Application ?? Application.Current;
            if (app != null && app.Resources.Contains(key)) return app.Resources[key];
            throw new XamlParseException("Cannot find a resource with the key '" + key + "'.");
        }

        private static bool ContainsUpTree(FrameworkElement fe, object key)
        {
            for (FrameworkElement e = fe; e != null; e = e.Parent as FrameworkElement)
                if (e.Resources.Contains(key)) return true;
            return false;
        }

        public static void SetBinding(DependencyObject target, DependencyProperty dp, Binding binding)
        {
            BindingOperations.SetBinding(target, dp, binding);
        }

        /// <summary>A dependency property by the name it was registered under.</summary>
        public static DependencyProperty Property(Type owner, string name)
        {
            DependencyProperty dp = DependencyProperty.Find(owner, name);
            if (dp == null) throw new XamlParseException("'" + owner.Name + "' has no dependency property '" + name + "'.");
            return dp;
        }

        public static object Convert(string text, Type type) { return XamlValueConverter.Convert(text, type); }
    }
}
