// Stand-in for the Windows Phone runtime, not the real thing: {Binding} — a dotted path that follows
// INotifyPropertyChanged and dependency-property changes, OneWay/TwoWay, converters, Source,
// ElementName, RelativeSource Self, and the inherited DataContext.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }
    public enum UpdateSourceTrigger { Default = 0, PropertyChanged = 1, Explicit = 3, LostFocus = 4 }
    public enum RelativeSourceMode { TemplatedParent = 1, Self = 2 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class RelativeSource
    {
        public RelativeSource() { }
        public RelativeSource(RelativeSourceMode mode) { Mode = mode; }
        public RelativeSourceMode Mode { get; set; }
    }

    public class Binding
    {
        public Binding() { Mode = BindingMode.OneWay; }
        public Binding(string path) : this() { Path = new PropertyPath(path); }

        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public object Source { get; set; }
        public string ElementName { get; set; }
        public RelativeSource RelativeSource { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public CultureInfo ConverterCulture { get; set; }
        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
        /// <summary>
        /// The validation flags are stored but BindingExpression never reads them, so no validation
        /// error is ever reported; in Silverlight, ValidatesOnExceptions turns an exception thrown
        /// while updating the source into a validation error on the target.
        /// </summary>
        public bool NotifyOnValidationError { get; set; }
        public bool ValidatesOnExceptions { get; set; }
        public bool ValidatesOnDataErrors { get; set; }
        public bool ValidatesOnNotifyDataErrors { get; set; }
    }

    public abstract class BindingExpressionBase
    {
    }

    public static class BindingOperations
    {
        public static BindingExpressionBase SetBinding(DependencyObject target, DependencyProperty dp, Binding binding)
        {
            if (target == null) throw new ArgumentNullException("target");
            if (dp == null) throw new ArgumentNullException("dp");
            if (binding == null) throw new ArgumentNullException("binding");
            var expr = new BindingExpression(target, dp, binding);
            target.SetBindingExpression(dp, expr);
            expr.Attach();
            return expr;
        }
    }

    public class BindingExpression : BindingExpressionBase
    {
        private readonly DependencyObject target;
        private readonly DependencyProperty targetProperty;
        private readonly Binding binding;
        private readonly string[] steps;
        private readonly List<Action> unhooks = new List<Action>();
        private object leafOwner;
        private string leafName;
        private object dataItem;
        private bool attached;
        private bool pushing;

        internal BindingExpression(DependencyObject target, DependencyProperty targetProperty, Binding binding)
        {
            this.target = target; this.targetProperty = targetProperty; this.binding = binding;
            steps = SplitPath(binding.Path == null ? null : binding.Path.Path);
        }

        public Binding ParentBinding { get { return binding; } }
        public object DataItem { get { return dataItem; } }

        /// <summary>Writes the target's value to the source now.</summary>
        public void UpdateSource()
        {
            if (attached) PushToSource();
        }

        internal void Attach()
        {
            attached = true;
            target.AddWatcher(FrameworkElement.DataContextProperty, OnContextChanged);
            Refresh();
        }

        internal void Detach()
        {
            attached = false;
            target.RemoveWatcher(FrameworkElement.DataContextProperty, OnContextChanged);
            Unhook();
        }

        internal void OnTreeChanged()
        {
            if (attached && (binding.ElementName != null)) Refresh();
        }

        internal void OnTargetChanged()
        {
            // Every target change is pushed unless the trigger is Explicit, LostFocus included;
            // Silverlight's Default trigger for TextBox.Text waits for the box to lose focus, so
            // here each change to Text reaches the source at once.
            if (attached && binding.Mode == BindingMode.TwoWay && binding.UpdateSourceTrigger != UpdateSourceTrigger.Explicit)
                PushToSource();
        }

        private void OnContextChanged()
        {
            if (attached && binding.Source == null && binding.ElementName == null && binding.RelativeSource == null)
                Refresh();
        }

        private object ResolveSource(out bool found)
        {
            found = true;
            if (binding.Source != null) return binding.Source;
            if (binding.RelativeSource != null)
            {
                if (binding.RelativeSource.Mode == RelativeSourceMode.Self) return target;
                // TemplatedParent is not resolved in this stub: the binding counts as not found
                // and the target gets FallbackValue or UnsetValue, where Silverlight binds to the
                // control whose template holds the target.
                found = false;
                return null;
            }
            if (binding.ElementName != null)
            {
                object owner = target;
                var fe = ElementNameScope(target);
                object el = fe == null ? null : fe.FindName(binding.ElementName);
                found = el != null;
                return el;
            }
            if (targetProperty == FrameworkElement.DataContextProperty)
            {
                // a DataContext binding reads the parent's context
                var fe = target as FrameworkElement;
                DependencyObject p = fe != null ? fe.Parent : target.InheritanceParent;
                return p == null ? null : p.GetValue(FrameworkElement.DataContextProperty);
            }
            return target.GetValue(FrameworkElement.DataContextProperty);
        }

        private static FrameworkElement ElementNameScope(DependencyObject d)
        {
            for (DependencyObject o = d; o != null; o = o.InheritanceParent)
            {
                var fe = o as FrameworkElement;
                if (fe != null) return fe;
            }
            return null;
        }

        private void Unhook()
        {
            foreach (Action a in unhooks) a();
            unhooks.Clear();
            leafOwner = null; leafName = null;
        }

        /// <summary>Re-reads the path from the source, re-subscribing to each step, and sets the target.</summary>
        private void Refresh()
        {
            if (!attached) return;
            Unhook();
            bool found;
            object current = ResolveSource(out found);
            dataItem = current;
            bool ok = found;
            if (binding.Mode != BindingMode.OneTime)
            {
                // ElementName sources and DataContext bindings also follow their own changes
            }
            for (int i = 0; i < steps.Length && ok; i++)
            {
                if (current == null) { ok = false; break; }
                object owner = current;
                string step = steps[i];
                if (binding.Mode != BindingMode.OneTime) Hook(owner, step);
                if (i == steps.Length - 1) { leafOwner = owner; leafName = step; }
                if (!TryRead(owner, step, out current)) ok = false;
            }
            if (pushing) return;
            object value;
            if (!ok)
                value = binding.FallbackValue ?? DependencyProperty.UnsetValue;
            else
            {
                value = current;
                if (binding.Converter != null)
                    value = binding.Converter.Convert(value, targetProperty.PropertyType, binding.ConverterParameter, binding.ConverterCulture ?? CultureInfo.CurrentCulture);
                if (value == null && binding.TargetNullValue != null) value = binding.TargetNullValue;
                if (binding.StringFormat != null && value != null && value != DependencyProperty.UnsetValue)
                {
                    string f = binding.StringFormat;
                    value = f.Contains("{0") ? string.Format(CultureInfo.CurrentCulture, f, value) : string.Format(CultureInfo.CurrentCulture, "{0:" + f + "}", value);
                }
            }
            if (value != DependencyProperty.UnsetValue && value != null && !targetProperty.PropertyType.IsInstanceOfType(value))
                value = Markup.XamlValueConverter.Coerce(value, targetProperty.PropertyType, false);
            target.SetValueFromBinding(targetProperty, value);
        }

        private void Hook(object owner, string step)
        {
            var d = owner as DependencyObject;
            DependencyProperty dp = d == null || step.StartsWith("[") ? null : DependencyProperty.Find(d.GetType(), step);
            if (dp != null)
            {
                Action onChange = Refresh;
                d.AddWatcher(dp, onChange);
                unhooks.Add(() => d.RemoveWatcher(dp, onChange));
                return;
            }
            var npc = owner as INotifyPropertyChanged;
            if (npc != null)
            {
                string name = step.StartsWith("[") ? "Item[]" : step;
                PropertyChangedEventHandler h = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || (name == "Item[]" && e.PropertyName.StartsWith("Item")))
                        Refresh();
                };
                npc.PropertyChanged += h;
                unhooks.Add(() => npc.PropertyChanged -= h);
            }
        }

        private static bool TryRead(object owner, string step, out object value)
        {
            value = null;
            if (step.StartsWith("["))
            {
                string key = step.Substring(1, step.Length - 2);
                var list = owner as IList;
                int index;
                if (list != null && int.TryParse(key, out index))
                {
                    if (index < 0 || index >= list.Count) return false;
                    value = list[index];
                    return true;
                }
                var dict = owner as IDictionary;
                if (dict != null) { value = dict.Contains(key) ? dict[key] : null; return true; }
                PropertyInfo indexer = owner.GetType().GetProperty("Item", new[] { typeof(string) });
                if (indexer != null) { value = indexer.GetValue(owner, new object[] { key }); return true; }
                return false;
            }
            var d = owner as DependencyObject;
            if (d != null)
            {
                DependencyProperty dp = DependencyProperty.Find(d.GetType(), step);
                if (dp != null) { value = d.GetValue(dp); return true; }
            }
            PropertyInfo p = FindProperty(owner.GetType(), step);
            if (p == null || !p.CanRead) return false;
            value = p.GetValue(owner, null);
            return true;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        private void PushToSource()
        {
            if (leafOwner == null || leafName == null) return;
            object value = target.GetValue(targetProperty);
            pushing = true;
            try
            {
                var d = leafOwner as DependencyObject;
                DependencyProperty dp = d == null ? null : DependencyProperty.Find(d.GetType(), leafName);
                Type sourceType = dp != null ? dp.PropertyType : null;
                PropertyInfo p = null;
                if (dp == null)
                {
                    p = FindProperty(leafOwner.GetType(), leafName);
                    if (p == null || !p.CanWrite) return;
                    sourceType = p.PropertyType;
                }
                if (binding.Converter != null)
                    value = binding.Converter.ConvertBack(value, sourceType, binding.ConverterParameter, binding.ConverterCulture ?? CultureInfo.CurrentCulture);
                value = Markup.XamlValueConverter.Coerce(value, sourceType, false);
                if (value == DependencyProperty.UnsetValue) return;
                if (dp != null) d.SetValue(dp, value);
                else p.SetValue(leafOwner, value, null);
            }
            finally
            {
                pushing = false;
            }
        }

        private static string[] SplitPath(string path)
        {
            var list = new List<string>();
            if (string.IsNullOrEmpty(path) || path.Trim() == ".") return list.ToArray();
            var sb = new System.Text.StringBuilder();
            int paren = 0;
            foreach (char c in path.Trim())
            {
                if (c == '(') { paren++; continue; }
                if (c == ')') { paren--; continue; }
                if (c == '.' && paren == 0) { Flush(sb, list); continue; }
                if (c == '[') { Flush(sb, list); sb.Append(c); continue; }
                sb.Append(c);
                if (c == ']') Flush(sb, list);
            }
            Flush(sb, list);
            for (int i = 0; i < list.Count; i++)
            {
                // attached form "Owner.Prop" inside parentheses ends up as its last part
                string s = list[i];
                int dot = s.LastIndexOf('.');
                // An attached step such as "(Grid.Row)" is cut to "Row" and then read by that bare
                // name from the element's own type through DependencyProperty.Find or a CLR
                // property; Silverlight resolves it through the owner type named in the
                // parentheses.
                if (dot >= 0 && !s.StartsWith("[")) list[i] = s.Substring(dot + 1);
            }
            return list.ToArray();
        }

        private static void Flush(System.Text.StringBuilder sb, List<string> list)
        {
            if (sb.Length > 0) list.Add(sb.ToString().Trim());
            sb.Clear();
        }
    }
}
