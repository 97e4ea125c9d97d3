// Stand-in for the Windows Phone runtime, not the real thing: storyboards and visual states.
// Nothing moves: Begin puts each animation's end value on its target and raises Completed from
// the dispatcher queue; GoToState records the state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace System.Windows.Media.Animation
{
    public enum EasingMode { EaseOut, EaseIn, EaseInOut }
    public enum FillBehavior { HoldEnd, Stop }
    public enum ClockState { Active, Filling, Stopped }

    public interface IEasingFunction { double Ease(double normalizedTime); }

    public abstract class EasingFunctionBase : DependencyObject, IEasingFunction
    {
        public EasingMode EasingMode { get; set; }
        /// <summary>
        /// Ease returns the time unchanged for every subclass, so EasingMode, Exponent, Amplitude
        /// and Power have no effect. The runtime's easing functions apply their curves; for
        /// example, CubicEase with EaseIn turns 0.5 into 0.125.
        /// </summary>
        public double Ease(double normalizedTime) { return normalizedTime; }
    }

    public sealed class CubicEase : EasingFunctionBase { }
    public sealed class QuadraticEase : EasingFunctionBase { }
    public sealed class SineEase : EasingFunctionBase { }
    public sealed class ExponentialEase : EasingFunctionBase { public double Exponent { get; set; } }
    public sealed class BackEase : EasingFunctionBase { public double Amplitude { get; set; } }
    public sealed class CircleEase : EasingFunctionBase { }
    public sealed class QuarticEase : EasingFunctionBase { }
    public sealed class PowerEase : EasingFunctionBase { public double Power { get; set; } }

    public abstract class Timeline : DependencyObject
    {
        protected Timeline() { Duration = Duration.Automatic; FillBehavior = FillBehavior.HoldEnd; SpeedRatio = 1; }
        public Duration Duration { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public TimeSpan? BeginTime { get; set; }
        public bool AutoReverse { get; set; }
        public double SpeedRatio { get; set; }
        /// <summary>
        /// A timeline that never sets RepeatBehavior holds the default struct, which equals Forever
        /// here. In the runtime the default is a single iteration.
        /// </summary>
        public RepeatBehavior RepeatBehavior { get; set; }
        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            var h = Completed;
            if (h != null) h(this, EventArgs.Empty);
        }

        internal Storyboard Owner { get; set; }
        internal virtual void ApplyEnd() { }
        internal virtual void ApplyStart() { }
    }

    public struct RepeatBehavior
    {
        public RepeatBehavior(double count) : this() { Count = count; HasCount = true; }
        public double Count { get; private set; }
        public bool HasCount { get; private set; }
        public static RepeatBehavior Forever { get { return new RepeatBehavior(); } }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
        private readonly Storyboard owner;
        internal TimelineCollection(Storyboard owner) { this.owner = owner; }
        protected override void InsertItem(int index, Timeline item)
        {
            base.InsertItem(index, item);
            item.Owner = owner;
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public double? By { get; set; }
        public IEasingFunction EasingFunction { get; set; }
        internal override void ApplyStart() { if (From.HasValue) Storyboard.SetAnimated(this, From.Value); }
        internal override void ApplyEnd()
        {
            if (To.HasValue) Storyboard.SetAnimated(this, To.Value);
            else if (By.HasValue && From.HasValue) Storyboard.SetAnimated(this, From.Value + By.Value);
        }
    }

    public sealed class ColorAnimation : Timeline
    {
        public Color? From { get; set; }
        public Color? To { get; set; }
        public IEasingFunction EasingFunction { get; set; }
        internal override void ApplyEnd() { if (To.HasValue) Storyboard.SetAnimated(this, To.Value); }
    }

    public sealed class PointAnimation : Timeline
    {
        public Point? From { get; set; }
        public Point? To { get; set; }
        internal override void ApplyEnd() { if (To.HasValue) Storyboard.SetAnimated(this, To.Value); }
    }

    public sealed class DiscreteObjectKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public object Value { get; set; }
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) { return new KeyTime { TimeSpan = timeSpan }; }
        public static implicit operator KeyTime(TimeSpan timeSpan) { return FromTimeSpan(timeSpan); }
    }

    [System.Windows.Markup.ContentProperty("KeyFrames")]
    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public ObjectAnimationUsingKeyFrames() { KeyFrames = new List<DiscreteObjectKeyFrame>(); }
        public List<DiscreteObjectKeyFrame> KeyFrames { get; private set; }
        internal override void ApplyEnd()
        {
            DiscreteObjectKeyFrame last = KeyFrames.OrderBy(k => k.KeyTime.TimeSpan).LastOrDefault();
            if (last != null) Storyboard.SetAnimated(this, last.Value);
        }
    }

    [System.Windows.Markup.ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        private static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(DependencyObject), typeof(Storyboard), null);
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), null);
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), null);
        private readonly TimelineCollection children;

        public Storyboard() { children = new TimelineCollection(this); }
        private int generation;

        public TimelineCollection Children { get { return children; } }

        public ClockState State { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.SetValue(TargetProperty, target); }
        public static DependencyObject GetTarget(Timeline timeline) { return (DependencyObject)timeline.GetValue(TargetProperty); }
        public static void SetTargetName(Timeline element, string name) { element.SetValue(TargetNameProperty, name); }
        public static string GetTargetName(Timeline element) { return (string)element.GetValue(TargetNameProperty); }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.SetValue(TargetPropertyProperty, path); }
        public static PropertyPath GetTargetProperty(Timeline element) { return (PropertyPath)element.GetValue(TargetPropertyProperty); }

        /// <summary>Where a Storyboard with TargetName looks names up (set by the XAML step / VisualStateManager).</summary>
        internal FrameworkElement NameScope { get; set; }

        /// <summary>
        /// Duration, BeginTime, SpeedRatio, AutoReverse and RepeatBehavior are ignored. The runtime
        /// moves values over time; here From values are set at once and end values once the
        /// dispatcher runs the queued callback.
        /// </summary>
        public void Begin()
        {
            State = ClockState.Active;
            int run = ++generation;
            foreach (Timeline t in children.ToArray()) { t.ApplyStart(); }
            // the animations "run" until the queue gets to them
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (run != generation || State != ClockState.Active) return;
                // With FillBehavior Stop, the end values stay on their targets and only State
                // changes. The runtime returns the properties to their base values.
                foreach (Timeline t in children.ToArray()) { t.ApplyEnd(); t.RaiseCompleted(); }
                State = FillBehavior == FillBehavior.HoldEnd ? ClockState.Filling : ClockState.Stopped;
                RaiseCompleted();
            });
        }

        /// <summary>
        /// Values already set stay in place. The runtime's Stop removes the animation's values, so
        /// the properties go back to their base values.
        /// </summary>
        public void Stop() { generation++; State = ClockState.Stopped; }
        /// <summary>
        /// Pause and Resume do nothing here, unlike the runtime, where they freeze and continue the
        /// clock. A Begin callback still queued after Pause still sets end values and raises
        /// Completed.
        /// </summary>
        public void Pause() { }
        public void Resume() { }
        public void SkipToFill()
        {
            generation++;
            foreach (Timeline t in children.ToArray()) t.ApplyEnd();
            State = ClockState.Filling;
        }
        /// <summary>
        /// Seek ignores its offset, and GetCurrentTime always gives zero, unlike the runtime's
        /// clock position.
        /// </summary>
        public void Seek(TimeSpan offset) { }
        public ClockState GetCurrentState() { return State; }
        public TimeSpan GetCurrentTime() { return TimeSpan.Zero; }

        internal static void SetAnimated(Timeline t, object value)
        {
            DependencyObject target = GetTarget(t);
            PropertyPath path = GetTargetProperty(t);
            if (path == null) return;
            if (target == null)
            {
                string name = GetTargetName(t);
                Storyboard owner = t.Owner;
                if (name != null && owner != null && owner.NameScope != null)
                    target = owner.NameScope.FindName(name) as DependencyObject;
            }
            if (target == null) return;
            DependencyProperty dp = path.DependencyProperty;
            string[] steps = (path.Path ?? "").Replace("(", "").Replace(")", "").Split('.');
            if (dp == null)
            {
                // "(UIElement.RenderTransform).(CompositeTransform.TranslateY)" style paths: walk all but the last step
                DependencyObject d = target;
                for (int i = 0; i < steps.Length - 1 && d != null; i++)
                {
                    DependencyProperty step = DependencyProperty.Find(d.GetType(), steps[i]);
                    if (step == null) continue; // a type qualifier such as "UIElement" in "(UIElement.RenderTransform)"
                    d = d.GetValue(step) as DependencyObject;
                }
                if (d == null) return;
                target = d;
                dp = DependencyProperty.Find(d.GetType(), steps[steps.Length - 1]);
            }
            if (dp != null && dp.OwnerType.IsInstanceOfType(target) || dp != null && dp.IsAttached)
            {
                try { target.SetValue(dp, value); }
                catch (ArgumentException) { }
            }
        }

    }

    [System.Windows.Markup.ContentProperty("Storyboard")]
    public sealed class BeginStoryboard : System.Windows.TriggerAction
    {
        public Storyboard Storyboard { get; set; }
    }
}

namespace System.Windows
{
    using System.Windows.Media.Animation;

    /// <summary>The framework's own trigger action base (BeginStoryboard).</summary>
    public abstract class TriggerAction : DependencyObject
    {
    }

    public sealed class TriggerActionCollection : Collection<TriggerAction>
    {
        public TriggerActionCollection() { }
    }

    [System.Windows.Markup.ContentProperty("Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    public sealed class VisualTransition : DependencyObject
    {
        public string From { get; set; }
        public string To { get; set; }
        public Duration GeneratedDuration { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    public sealed class VisualStateChangedEventArgs : EventArgs
    {
        internal VisualStateChangedEventArgs(VisualState oldState, VisualState newState, Control control)
        {
            OldState = oldState; NewState = newState; Control = control;
        }
        public VisualState OldState { get; private set; }
        public VisualState NewState { get; private set; }
        public Control Control { get; private set; }
    }

    [System.Windows.Markup.ContentProperty("States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        public VisualStateGroup()
        {
            States = new List<VisualState>();
            Transitions = new List<VisualTransition>();
        }
        public string Name { get; set; }
        public IList States { get; private set; }
        public IList Transitions { get; private set; }
        public VisualState CurrentState { get; internal set; }

        public event EventHandler<VisualStateChangedEventArgs> CurrentStateChanging;
        public event EventHandler<VisualStateChangedEventArgs> CurrentStateChanged;

        internal void Change(VisualState state, Control control, FrameworkElement scope)
        {
            VisualState old = CurrentState;
            var e = new VisualStateChangedEventArgs(old, state, control);
            var h1 = CurrentStateChanging; if (h1 != null) h1(this, e);
            CurrentState = state;
            if (state.Storyboard != null)
            {
                state.Storyboard.NameScope = scope;
                // The state's storyboard jumps straight to its end values, and Transitions are not
                // used. Unlike the runtime, the previous state's storyboard is not stopped, so
                // values it set stay unless the new state sets them again.
                state.Storyboard.SkipToFill();
            }
            var h2 = CurrentStateChanged; if (h2 != null) h2(this, e);
        }
    }

    /// <summary>GoToState finds the state in the groups of the control (or its content root) and records it.</summary>
    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);
        private static readonly Dictionary<Control, string> lastStates = new Dictionary<Control, string>();

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var list = (IList)obj.GetValue(VisualStateGroupsProperty);
            if (list == null)
            {
                list = new List<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, list);
            }
            return list;
        }

        /// <summary>
        /// useTransitions is ignored; every change applies at once through SkipToFill.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            if (control == null) throw new ArgumentNullException("control");
            lock (lastStates) lastStates[control] = stateName;
            foreach (FrameworkElement holder in Holders(control))
            {
                var groups = (IList)holder.GetValue(VisualStateGroupsProperty);
                if (groups == null) continue;
                foreach (VisualStateGroup g in groups.OfType<VisualStateGroup>())
                {
                    VisualState s = g.States.OfType<VisualState>().FirstOrDefault(x => x.Name == stateName);
                    if (s == null) continue;
                    if (!ReferenceEquals(g.CurrentState, s)) g.Change(s, control, control);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Host hook: the last state asked for on a control, or null.</summary>
        public static string GetLastRequestedState(Control control)
        {
            string s;
            lock (lastStates) return lastStates.TryGetValue(control, out s) ? s : null;
        }

        private static IEnumerable<FrameworkElement> Holders(Control control)
        {
            yield return control;
            var uc = control as UserControl;
            if (uc != null && uc.Content is FrameworkElement) yield return (FrameworkElement)uc.Content;
            var cc = control as ContentControl;
            if (cc != null && cc.Content is FrameworkElement) yield return (FrameworkElement)cc.Content;
        }
    }
}

namespace System.Windows.Markup
{
    using System.Xml.Linq;

    /// <summary>Loads loose XAML at run time: only a root element whose type is known is made (no content).</summary>
    public static class XamlReader
    {
        /// <summary>
        /// The runtime builds the whole element tree with its attributes and children. This stub
        /// creates only the root element and copies only a TextBlock's Text attribute.
        /// </summary>
        public static object Load(string xaml)
        {
            XElement root = XElement.Parse(xaml);
            string ns = root.Name.NamespaceName;
            string name = root.Name.LocalName;
            Type t = null;
            if (ns.StartsWith("clr-namespace:"))
            {
                string clr = ns.Substring("clr-namespace:".Length);
                int semi = clr.IndexOf(';');
                if (semi >= 0) clr = clr.Substring(0, semi);
                t = FindType(clr + "." + name);
            }
            else
            {
                foreach (string n in new[] { "System.Windows.Controls", "System.Windows", "System.Windows.Controls.Primitives", "System.Windows.Media", "System.Windows.Documents" })
                    if ((t = FindType(n + "." + name)) != null) break;
            }
            if (t == null) throw new XamlParseException("Unknown element " + root.Name);
            object o = Activator.CreateInstance(t);
            var text = root.Attribute("Text");
            var tb = o as Controls.TextBlock;
            if (tb != null && text != null) tb.Text = text.Value;
            return o;
        }

        private static Type FindType(string fullName)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(fullName);
                if (t != null) return t;
            }
            return null;
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }
}
