// Stand-in for the Windows Phone runtime, not the real thing: the dependency-property store
// (values, metadata defaults, change callbacks, attached properties, inherited values) the code relies on.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property; OldValue = oldValue; NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class DependencyProperty
    {
        public static readonly object UnsetValue = new UnsetValueMarker();
        private sealed class UnsetValueMarker { public override string ToString() { return "{DependencyProperty.UnsetValue}"; } }

        private static readonly object gate = new object();
        private static readonly Dictionary<Type, Dictionary<string, DependencyProperty>> registry = new Dictionary<Type, Dictionary<string, DependencyProperty>>();

        private readonly PropertyMetadata metadata;
        private readonly object defaultValue;

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            Name = name; PropertyType = propertyType; OwnerType = ownerType; IsAttached = attached;
            this.metadata = metadata ?? new PropertyMetadata(null);
            defaultValue = XamlValueConverter.Coerce(this.metadata.DefaultValue, propertyType, false);
            if (defaultValue == null && propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
                defaultValue = Activator.CreateInstance(propertyType);
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }
        internal bool IsAttached { get; private set; }
        /// <summary>Inherited down the element tree (DataContext).</summary>
        internal bool Inherits { get; set; }
        internal PropertyChangedCallback Callback { get { return metadata.PropertyChangedCallback; } }
        internal object DefaultValue { get { return defaultValue; } }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Add(new DependencyProperty(name, propertyType, ownerType, typeMetadata, false));
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(new DependencyProperty(name, propertyType, ownerType, defaultMetadata, true));
        }

        public PropertyMetadata GetMetadata(Type forType) { return metadata; }

        private static DependencyProperty Add(DependencyProperty dp)
        {
            lock (gate)
            {
                Dictionary<string, DependencyProperty> byName;
                if (!registry.TryGetValue(dp.OwnerType, out byName))
                    registry[dp.OwnerType] = byName = new Dictionary<string, DependencyProperty>();
                byName[dp.Name] = dp;
            }
            return dp;
        }

        /// <summary>The property registered under this name by the type or one of its bases, or null.</summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                lock (gate)
                {
                    Dictionary<string, DependencyProperty> byName;
                    DependencyProperty dp;
                    if (registry.TryGetValue(t, out byName) && byName.TryGetValue(name, out dp))
                        return dp;
                }
            }
            return null;
        }

        public override string ToString() { return OwnerType.Name + "." + Name; }
    }

    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> local = new Dictionary<DependencyProperty, object>();
        private Dictionary<DependencyProperty, BindingExpression> bindings;
        private Dictionary<DependencyProperty, List<Action>> watchers;
        private DependencyProperty settingFromBinding;

        public Dispatcher Dispatcher { get { return Deployment.Current.TheDispatcher; } }

        /// <summary>
        /// Until the host pumps or attaches the shared dispatcher, this stub answers true on any
        /// calling thread, unlike the phone, where only the UI thread gets true.
        /// </summary>
        public bool CheckAccess() { return Dispatcher.CheckAccess(); }

        /// <summary>Where inherited values (DataContext) come from: the logical parent.</summary>
        internal virtual DependencyObject InheritanceParent { get { return null; } }

        /// <summary>The children an inherited value flows to.</summary>
        internal virtual IEnumerable<DependencyObject> InheritanceChildren { get { yield break; } }

        /// <summary>
        /// Reads here, like the writes in SetValue and ClearValue, never check the calling thread;
        /// on the phone, reading or writing a DependencyObject off its UI thread throws
        /// UnauthorizedAccessException.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            object value;
            if (local.TryGetValue(dp, out value))
                return value;
            if (dp.Inherits)
            {
                DependencyObject parent = InheritanceParent;
                if (parent != null)
                    return parent.GetValue(dp);
            }
            return dp.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            if (bindings != null && bindings.ContainsKey(dp))
                return bindings[dp];
            return local.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        internal bool HasLocalValue(DependencyProperty dp) { return local.ContainsKey(dp); }

        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            BindingExpression expr = null;
            if (bindings != null && settingFromBinding != dp && bindings.TryGetValue(dp, out expr))
            {
                if (expr.ParentBinding.Mode != BindingMode.TwoWay)
                {
                    // a local value replaces a one-way binding
                    bindings.Remove(dp);
                    expr.Detach();
                    expr = null;
                }
            }
            if (value == DependencyProperty.UnsetValue)
            {
                ClearLocal(dp);
                return;
            }
            SetLocal(dp, XamlValueConverter.Coerce(value, dp.PropertyType, true));
            if (expr != null)
                expr.OnTargetChanged();
        }

        public void ClearValue(DependencyProperty dp)
        {
            BindingExpression expr;
            if (bindings != null && bindings.TryGetValue(dp, out expr))
            {
                bindings.Remove(dp);
                expr.Detach();
            }
            ClearLocal(dp);
        }

        private void SetLocal(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            local[dp] = value;
            if (!ValueEquals(old, value))
                RaisePropertyChanged(dp, old, value);
        }

        private void ClearLocal(DependencyProperty dp)
        {
            if (!local.ContainsKey(dp)) return;
            object old = GetValue(dp);
            local.Remove(dp);
            object now = GetValue(dp);
            if (!ValueEquals(old, now))
                RaisePropertyChanged(dp, old, now);
        }

        private static bool ValueEquals(object a, object b)
        {
            if (a == null || b == null) return a == b;
            if (a.GetType().IsValueType || a is string) return a.Equals(b);
            return ReferenceEquals(a, b);
        }

        internal void RaisePropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            var e = new DependencyPropertyChangedEventArgs(dp, oldValue, newValue);
            OnPropertyChangedCore(e);
            if (dp.Callback != null)
                dp.Callback(this, e);
            List<Action> list;
            if (watchers != null && watchers.TryGetValue(dp, out list))
                foreach (Action a in list.ToArray())
                    a();
            if (dp.Inherits)
                foreach (DependencyObject child in InheritanceChildren)
                    child.OnInheritedValueChanged(dp, oldValue, newValue);
        }

        /// <summary>Hook for subclasses of the stand-in (DataContextChanged, control reactions).</summary>
        internal virtual void OnPropertyChangedCore(DependencyPropertyChangedEventArgs e) { }

        internal void OnInheritedValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (local.ContainsKey(dp)) return;
            if (!ValueEquals(oldValue, newValue))
                RaisePropertyChanged(dp, oldValue, newValue);
        }

        /// <summary>Tells the children that the inherited values may have changed (new parent).</summary>
        internal void OnInheritanceParentChanged(DependencyObject oldParent)
        {
            DependencyProperty dc = FrameworkElement.DataContextProperty;
            if (local.ContainsKey(dc)) return;
            object old = oldParent != null ? oldParent.GetValue(dc) : dc.DefaultValue;
            object now = GetValue(dc);
            if (!ValueEquals(old, now))
                RaisePropertyChanged(dc, old, now);
        }

        internal void AddWatcher(DependencyProperty dp, Action handler)
        {
            if (watchers == null) watchers = new Dictionary<DependencyProperty, List<Action>>();
            List<Action> list;
            if (!watchers.TryGetValue(dp, out list)) watchers[dp] = list = new List<Action>();
            list.Add(handler);
        }

        internal void RemoveWatcher(DependencyProperty dp, Action handler)
        {
            List<Action> list;
            if (watchers != null && watchers.TryGetValue(dp, out list))
                list.Remove(handler);
        }

        internal void SetBindingExpression(DependencyProperty dp, BindingExpression expr)
        {
            if (bindings == null) bindings = new Dictionary<DependencyProperty, BindingExpression>();
            BindingExpression old;
            if (bindings.TryGetValue(dp, out old))
                old.Detach();
            bindings[dp] = expr;
        }

        internal BindingExpression GetBindingExpressionCore(DependencyProperty dp)
        {
            BindingExpression expr;
            return bindings != null && bindings.TryGetValue(dp, out expr) ? expr : null;
        }

        internal IEnumerable<BindingExpression> AllBindings
        {
            get { return bindings == null ? new BindingExpression[0] : new List<BindingExpression>(bindings.Values).ToArray(); }
        }

        /// <summary>Sets the target value of a binding without breaking the binding.</summary>
        internal void SetValueFromBinding(DependencyProperty dp, object value)
        {
            DependencyProperty before = settingFromBinding;
            settingFromBinding = dp;
            try
            {
                if (value == DependencyProperty.UnsetValue) ClearLocal(dp);
                else SetLocal(dp, XamlValueConverter.Coerce(value, dp.PropertyType, false));
            }
            finally { settingFromBinding = before; }
        }

        internal bool IsSettingFromBinding(DependencyProperty dp) { return settingFromBinding == dp; }
    }
}
