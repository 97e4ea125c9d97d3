// Stand-in for the Windows Phone runtime's Blend SDK, not the real thing: behaviors, triggers and
// actions attached to an element (OnAttached on Add), EventTrigger firing on the named event,
// and the Microsoft.Expression.Interactivity.Core pieces the code uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;

namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    public abstract class AttachableCollection<T> : Collection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(AssociatedObject, dependencyObject)) return;
            AssociatedObject = dependencyObject;
            foreach (T item in this.ToArray()) item.Attach(dependencyObject);
        }

        public void Detach()
        {
            foreach (T item in this.ToArray()) item.Detach();
            AssociatedObject = null;
        }

        protected override void InsertItem(int index, T item)
        {
            if (Contains(item)) throw new InvalidOperationException("The object is already in the collection.");
            base.InsertItem(index, item);
            if (AssociatedObject != null) item.Attach(AssociatedObject);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (item.AssociatedObject != null) item.Detach();
        }

        protected override void ClearItems()
        {
            foreach (T item in this.ToArray()) if (item.AssociatedObject != null) item.Detach();
            base.ClearItems();
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior> { }
    public sealed class TriggerCollection : AttachableCollection<TriggerBase> { }
    public class TriggerActionCollection : AttachableCollection<TriggerAction> { }

    public abstract class Behavior : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;
        private readonly Type associatedType;

        internal Behavior(Type associatedType) { this.associatedType = associatedType; }

        protected Type AssociatedType { get { return associatedType; } }
        protected DependencyObject AssociatedObject { get { return associatedObject; } }
        DependencyObject IAttachedObject.AssociatedObject { get { return associatedObject; } }

        internal override DependencyObject InheritanceParent { get { return associatedObject; } }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, associatedObject)) return;
            if (associatedObject != null) throw new InvalidOperationException("A behavior can be attached to one object only.");
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException(GetType().Name + " cannot be attached to " + dependencyObject.GetType().Name);
            associatedObject = dependencyObject;
            OnInheritanceParentChanged(null);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    public abstract class TriggerAction : DependencyObject, IAttachedObject
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(TriggerAction), new PropertyMetadata(true));
        private DependencyObject associatedObject;
        private readonly Type associatedType;

        internal TriggerAction(Type associatedType) { this.associatedType = associatedType; }

        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        protected DependencyObject AssociatedObject { get { return associatedObject; } }
        protected virtual Type AssociatedObjectTypeConstraint { get { return associatedType; } }
        DependencyObject IAttachedObject.AssociatedObject { get { return associatedObject; } }

        internal override DependencyObject InheritanceParent { get { return associatedObject; } }

        /// <summary>
        /// Unlike the Blend SDK, this stub neither checks AssociatedObjectTypeConstraint nor
        /// refuses a second object, so an action of the wrong type attaches silently and attaching
        /// elsewhere just replaces the old object.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, associatedObject)) return;
            associatedObject = dependencyObject;
            OnInheritanceParentChanged(null);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            if (IsEnabled) Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction() : base(typeof(T)) { }
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    /// <summary>
    /// Runs a command when its trigger fires: with CommandParameter when one is set, else with the
    /// trigger's argument (the event's args), the way the app's views hand selections to commands.
    /// </summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(InvokeCommandAction), null);
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction), null);

        public System.Windows.Input.ICommand Command { get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            object argument = CommandParameter ?? parameter;
            if (command != null && command.CanExecute(argument)) command.Execute(argument);
        }
    }

    public abstract class TargetedTriggerAction : TriggerAction
    {
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register("TargetObject", typeof(object), typeof(TargetedTriggerAction), null);
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register("TargetName", typeof(string), typeof(TargetedTriggerAction), null);
        private readonly Type targetType;

        internal TargetedTriggerAction(Type targetType) : base(typeof(DependencyObject)) { this.targetType = targetType; }

        public object TargetObject { get { return GetValue(TargetObjectProperty); } set { SetValue(TargetObjectProperty, value); } }
        public string TargetName { get { return (string)GetValue(TargetNameProperty); } set { SetValue(TargetNameProperty, value); } }

        protected object Target { get { return Interaction.Resolve(TargetObject, TargetName, AssociatedObject); } }

        /// <summary>
        /// Nothing in this stub calls OnTargetChanged, unlike the Blend SDK, which calls it when
        /// the resolved target changes, so overrides here never run.
        /// </summary>
        protected virtual void OnTargetChanged(object oldTarget, object newTarget) { }
    }

    public abstract class TargetedTriggerAction<T> : TargetedTriggerAction where T : class
    {
        protected TargetedTriggerAction() : base(typeof(T)) { }
        protected new T Target { get { return base.Target as T; } }
        protected virtual void OnTargetChanged(T oldTarget, T newTarget) { }
    }

    [System.Windows.Markup.ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;
        private readonly Type associatedType;
        private readonly TriggerActionCollection actions = new TriggerActionCollection();

        internal TriggerBase(Type associatedType) { this.associatedType = associatedType; }

        public TriggerActionCollection Actions { get { return actions; } }
        protected DependencyObject AssociatedObject { get { return associatedObject; } }
        protected virtual Type AssociatedObjectTypeConstraint { get { return associatedType; } }
        DependencyObject IAttachedObject.AssociatedObject { get { return associatedObject; } }

        internal override DependencyObject InheritanceParent { get { return associatedObject; } }
        internal override IEnumerable<DependencyObject> InheritanceChildren { get { return actions.Cast<DependencyObject>().ToArray(); } }

        public event EventHandler<PreviewInvokeEventArgs> PreviewInvoke;

        /// <summary>
        /// Unlike the Blend SDK, this stub does no type check against
        /// AssociatedObjectTypeConstraint and does not refuse a trigger that is already attached to
        /// another object; the second Attach simply moves it.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, associatedObject)) return;
            associatedObject = dependencyObject;
            OnInheritanceParentChanged(null);
            actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
            actions.Detach();
        }

        protected void InvokeActions(object parameter)
        {
            var h = PreviewInvoke;
            if (h != null)
            {
                var e = new PreviewInvokeEventArgs();
                h(this, e);
                if (e.Cancelling) return;
            }
            foreach (TriggerAction a in actions.ToArray()) a.CallInvoke(parameter);
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public class PreviewInvokeEventArgs : EventArgs
    {
        public bool Cancelling { get; set; }
    }

    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        protected TriggerBase() : base(typeof(T)) { }
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    public abstract class EventTriggerBase : TriggerBase
    {
        public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register("SourceObject", typeof(object), typeof(EventTriggerBase), new PropertyMetadata(OnSourceChanged));
        public static readonly DependencyProperty SourceNameProperty = DependencyProperty.Register("SourceName", typeof(string), typeof(EventTriggerBase), new PropertyMetadata(OnSourceChanged));
        private object hookedSource;
        private EventInfo hookedEvent;
        private Delegate hookedHandler;

        /// <summary>
        /// sourceTypeConstraint is dropped here, so a source of any type is hooked, unlike the
        /// Blend SDK, which checks the resolved source against it.
        /// </summary>
        internal EventTriggerBase(Type sourceTypeConstraint) : base(typeof(DependencyObject)) { }

        public object SourceObject { get { return GetValue(SourceObjectProperty); } set { SetValue(SourceObjectProperty, value); } }
        public string SourceName { get { return (string)GetValue(SourceNameProperty); } set { SetValue(SourceNameProperty, value); } }

        protected abstract string GetEventName();

        protected object Source { get { return Interaction.Resolve(SourceObject, SourceName, AssociatedObject); } }

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Rehook();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            Unhook();
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EventTriggerBase)d).Rehook();
        }

        internal void Rehook()
        {
            Unhook();
            object source = Source;
            string eventName = GetEventName();
            if (source == null || string.IsNullOrEmpty(eventName)) return;
            EventInfo ev = source.GetType().GetEvent(eventName);
            if (ev == null) throw new ArgumentException("The event '" + eventName + "' is not found on " + source.GetType().Name);
            MethodInfo invoke = ev.EventHandlerType.GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression arg = ps.Length >= 2 ? (Expression)Expression.Convert(ps[1], typeof(EventArgs)) : Expression.Constant(EventArgs.Empty);
            MethodInfo onEvent = typeof(EventTriggerBase).GetMethod("OnEventCore", BindingFlags.NonPublic | BindingFlags.Instance);
            Expression body = Expression.Call(Expression.Constant(this), onEvent, arg);
            hookedHandler = Expression.Lambda(ev.EventHandlerType, body, ps).Compile();
            ev.AddEventHandler(source, hookedHandler);
            hookedSource = source; hookedEvent = ev;
        }

        private void Unhook()
        {
            if (hookedEvent != null) hookedEvent.RemoveEventHandler(hookedSource, hookedHandler);
            hookedEvent = null; hookedSource = null; hookedHandler = null;
        }

        internal void OnEventCore(EventArgs e) { OnEvent(e); }
    }

    public abstract class EventTriggerBase<T> : EventTriggerBase where T : class
    {
        protected EventTriggerBase() : base(typeof(T)) { }
        protected new T Source { get { return base.Source as T; } }
    }

    public class EventTrigger : EventTriggerBase<object>
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger), new PropertyMetadata("Loaded", OnEventNameChanged));

        public EventTrigger() { }
        public EventTrigger(string eventName) { EventName = eventName; }

        public string EventName { get { return (string)GetValue(EventNameProperty); } set { SetValue(EventNameProperty, value); } }

        protected override string GetEventName() { return EventName; }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = (EventTrigger)d;
            if (t.AssociatedObject != null) t.Rehook();
        }
    }

    public static class Interaction
    {
        /// <summary>The object a trigger or action works on: the one given, else the element named, else the one it is attached to.</summary>
        internal static object Resolve(object given, string name, DependencyObject associated)
        {
            if (given != null) return given;
            if (string.IsNullOrEmpty(name)) return associated;
            var fe = associated as FrameworkElement;
            return fe == null ? null : fe.FindName(name);
        }

        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), null);
        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), null);

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var c = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (c == null)
            {
                c = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, c);
                c.Attach(obj);
            }
            return c;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var c = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (c == null)
            {
                c = new TriggerCollection();
                obj.SetValue(TriggersProperty, c);
                c.Attach(obj);
            }
            return c;
        }

        /// <summary>The behaviors and triggers attached to an object (they see its DataContext).</summary>
        internal static IEnumerable<DependencyObject> AttachedObjects(DependencyObject obj)
        {
            var b = obj.HasLocalValue(BehaviorsProperty) ? (BehaviorCollection)obj.GetValue(BehaviorsProperty) : null;
            var t = obj.HasLocalValue(TriggersProperty) ? (TriggerCollection)obj.GetValue(TriggersProperty) : null;
            var list = new List<DependencyObject>();
            if (b != null) list.AddRange(b);
            if (t != null) list.AddRange(t);
            return list;
        }
    }
}

namespace Microsoft.Expression.Interactivity
{
    /// <summary>Placeholder so that the namespace exists (the code imports it; nothing in it is used).</summary>
    public static class NamespacePlaceholder { }
}

namespace Microsoft.Expression.Interactivity.Core
{
    using System.Windows;
    using System.Windows.Interactivity;

    public sealed class ActionCommand : ICommand
    {
        private readonly Action<object> action;
        public ActionCommand(Action action) { this.action = o => action(); }
        public ActionCommand(Action<object> objectAction) { action = objectAction; }
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) { return true; }
        public void Execute(object parameter) { action(parameter); }
    }

    /// <summary>Fires its actions whenever the value of Binding changes.</summary>
    public class PropertyChangedTrigger : TriggerBase<DependencyObject>
    {
        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register("Binding", typeof(object), typeof(PropertyChangedTrigger), new PropertyMetadata(OnBindingChanged));

        public object Binding { get { return GetValue(BindingProperty); } set { SetValue(BindingProperty, value); } }

        protected virtual void EvaluateBindingChange(object args)
        {
            InvokeActions(args);
        }

        protected override void OnAttached() { base.OnAttached(); }
        protected override void OnDetaching() { base.OnDetaching(); }

        private static void OnBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyChangedTrigger)d).EvaluateBindingChange(e);
        }
    }

    public enum ComparisonConditionType { Equal, NotEqual, LessThan, LessThanOrEqual, GreaterThan, GreaterThanOrEqual }

    public class DataTrigger : PropertyChangedTrigger
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(DataTrigger), new PropertyMetadata(OnValueChanged));
        public object Value { get { return GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public ComparisonConditionType Comparison { get; set; }

        protected override void EvaluateBindingChange(object args)
        {
            if (Matches()) InvokeActions(args);
        }

        private bool Matches()
        {
            object left = Binding, right = Value;
            if (left != null && right != null && left.GetType() != right.GetType())
                right = System.Windows.Markup.XamlValueConverter.Coerce(right, left.GetType(), false);
            bool eq = Equals(left, right);
            if (Comparison == ComparisonConditionType.Equal) return eq;
            if (Comparison == ComparisonConditionType.NotEqual) return !eq;
            var c = left as IComparable;
            if (c == null || right == null) return false;
            int r = c.CompareTo(right);
            switch (Comparison)
            {
                case ComparisonConditionType.LessThan: return r < 0;
                case ComparisonConditionType.LessThanOrEqual: return r <= 0;
                case ComparisonConditionType.GreaterThan: return r > 0;
                default: return r >= 0;
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataTrigger)d).EvaluateBindingChange(e);
        }
    }

    /// <summary>Navigates the root frame to TargetPage.</summary>
    public class NavigateToPageAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty TargetPageProperty = DependencyProperty.Register("TargetPage", typeof(string), typeof(NavigateToPageAction), null);
        public string TargetPage { get { return (string)GetValue(TargetPageProperty); } set { SetValue(TargetPageProperty, value); } }

        protected override void Invoke(object parameter)
        {
            var frame = Application.Current == null ? null : Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame;
            if (frame != null && !string.IsNullOrEmpty(TargetPage))
                frame.Navigate(new Uri(TargetPage, UriKind.RelativeOrAbsolute));
        }
    }

    /// <summary>
    /// This stub only changes state when the target itself is a Control and does nothing otherwise,
    /// unlike the Blend SDK, which looks up from the associated element for the nearest element
    /// that defines visual states.
    /// </summary>
    public class GoToStateAction : TargetedTriggerAction<FrameworkElement>
    {
        public string StateName { get; set; }
        public bool UseTransitions { get; set; }
        protected override void Invoke(object parameter)
        {
            var c = Target as System.Windows.Controls.Control;
            if (c != null && StateName != null) VisualStateManager.GoToState(c, StateName, UseTransitions);
        }
    }

    public class ChangePropertyAction : TargetedTriggerAction<object>
    {
        public string PropertyName { get; set; }
        public object Value { get; set; }
        protected override void Invoke(object parameter)
        {
            object t = Target;
            if (t == null || PropertyName == null) return;
            PropertyInfo p = t.GetType().GetProperty(PropertyName);
            // A PropertyName that matches no public property is ignored here, unlike the Blend
            // SDK, which throws an ArgumentException naming the missing property.
            if (p != null) p.SetValue(t, System.Windows.Markup.XamlValueConverter.Coerce(Value, p.PropertyType, true), null);
        }
    }
}
