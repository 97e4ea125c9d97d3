// Stand-in for the Windows Phone runtime, not the real thing: input event arguments. There is no
// touch screen or keyboard here; the host raises these events through PhoneInput.
using System;

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18, Delete = 19,
        D0 = 20, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 30, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Unknown = 255
    }

    public enum ModifierKeys { None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8 }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs() { }
        public KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; set; }
        public int PlatformKeyCode { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        public MouseEventArgs() { }
        public MouseEventArgs(Point position) { Position = position; }
        internal Point Position { get; set; }
        /// <summary>
        /// relativeTo is ignored here and the stored position comes back unchanged, unlike the
        /// runtime's GetPosition, which gives the point in the coordinates of the element passed.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) { return Position; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public MouseButtonEventArgs() { }
        public MouseButtonEventArgs(Point position) : base(position) { }
        public bool Handled { get; set; }
        /// <summary>
        /// ClickCount is fixed at 1 in this stub, so double clicks never show as 2, unlike the
        /// runtime, which counts the clicks.
        /// </summary>
        public int ClickCount { get { return 1; } }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public GestureEventArgs() { }
        public bool Handled { get; set; }
        /// <summary>
        /// This stub always gives (0,0), whatever element is passed, unlike the runtime, which
        /// gives where the gesture happened relative to relativeTo.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) { return new Point(); }
    }

    public sealed class ManipulationDelta
    {
        public Point Translation { get; set; }
        public Point Scale { get; set; }
    }

    public sealed class ManipulationVelocities
    {
        public Point LinearVelocity { get; set; }
    }

    public sealed class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public UIElement ManipulationContainer { get; set; }
        public Point ManipulationOrigin { get; set; }
        public bool Handled { get; set; }
        /// <summary>
        /// Complete does nothing here, unlike the runtime, where it ends the manipulation so that
        /// no further delta or inertia events follow.
        /// </summary>
        public void Complete() { }
    }

    public sealed class ManipulationDeltaEventArgs : RoutedEventArgs
    {
        public ManipulationDeltaEventArgs() { CumulativeManipulation = new ManipulationDelta(); DeltaManipulation = new ManipulationDelta(); }
        public UIElement ManipulationContainer { get; set; }
        public Point ManipulationOrigin { get; set; }
        public ManipulationDelta CumulativeManipulation { get; set; }
        public ManipulationDelta DeltaManipulation { get; set; }
        public bool Handled { get; set; }
        public void Complete() { }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public ManipulationCompletedEventArgs() { TotalManipulation = new ManipulationDelta(); FinalVelocities = new ManipulationVelocities(); }
        public UIElement ManipulationContainer { get; set; }
        public Point ManipulationOrigin { get; set; }
        public ManipulationDelta TotalManipulation { get; set; }
        public ManipulationVelocities FinalVelocities { get; set; }
        public bool IsInertial { get; set; }
        public bool Handled { get; set; }
    }

    public sealed class InputScope
    {
        public InputScope() { Names = new System.Collections.Generic.List<InputScopeName>(); }
        public System.Collections.Generic.List<InputScopeName> Names { get; private set; }
    }

    public sealed class InputScopeName
    {
        public InputScopeName() { }
        public InputScopeName(InputScopeNameValue nameValue) { NameValue = nameValue; }
        public InputScopeNameValue NameValue { get; set; }
    }

    public enum InputScopeNameValue { Default = 0, Url = 1, EmailSmtpAddress = 5, Number = 29, TelephoneNumber = 32, Search = 50, Text = 49, Password = 31, Digits = 28, EmailNameOrAddress = 45 }
}
