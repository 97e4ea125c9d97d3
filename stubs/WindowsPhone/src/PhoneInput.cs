// Stand-in for the Windows Phone runtime, not the real thing: there is no touch screen or keyboard
// here, so the host (and tests) drive the user's taps, typing, keys and selections through PhoneInput.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Shell;
using Gestures = Microsoft.Phone.Controls;

namespace System.Windows
{
    public static class PhoneInput
    {
        /// <summary>
        /// A tap: on a button it presses and clicks it (Click, then Command); an app-bar button or menu item
        /// is clicked; any other element gets MouseLeftButtonDown, MouseLeftButtonUp and Tap, which bubbles
        /// up the tree (a list item it passes selects itself, as does a pivot item whose header it passes),
        /// before a button's click. Disabled or hidden elements ignore it. Returns false when nothing took the tap.
        /// </summary>
        public static bool Tap(object target)
        {
            var item = target as ApplicationBarMenuItem;
            if (item != null)
            {
                if (!item.IsEnabled) return false;
                item.PerformClick();
                return true;
            }
            var el = target as UIElement;
            if (el == null || el.Visibility != Visibility.Visible || !el.IsHitTestVisible) return false;
            var control = el as Control;
            if (control != null && !control.IsEnabled) return false;
            el.RaiseManipulationStarted(new ManipulationStartedEventArgs { OriginalSource = el, ManipulationContainer = el });
            el.RaiseMouseLeftButtonDown(new MouseButtonEventArgs { OriginalSource = el });
            el.RaiseMouseLeftButtonUp(new MouseButtonEventArgs { OriginalSource = el });
            el.RaiseManipulationCompleted(new ManipulationCompletedEventArgs { OriginalSource = el, ManipulationContainer = el });
            var gesture = new GestureEventArgs { OriginalSource = el };
            for (UIElement e = el; e != null && !gesture.Handled; e = VisualTreeHelper.GetParent(e) as UIElement) e.RaiseTap(gesture);
            var button = el as ButtonBase;
            if (button != null) button.PerformClick();
            return true;
        }

        /// <summary>Typing into a text or password box: it gets the focus, then its text is replaced.</summary>
        public static void Type(Control box, string text)
        {
            box.Focus();
            var tb = box as TextBox;
            if (tb != null) { tb.Text = text; tb.SelectionStart = (text ?? "").Length; return; }
            var pb = box as PasswordBox;
            if (pb != null) { pb.Password = text; return; }
            throw new ArgumentException(box.GetType().Name + " takes no typing");
        }

        /// <summary>A key on the on-screen keyboard (e.g. Key.Enter) sent to the element: KeyDown, then KeyUp.</summary>
        public static void PressKey(UIElement element, Key key)
        {
            element.RaiseKeyDown(new KeyEventArgs(key) { OriginalSource = element });
            element.RaiseKeyUp(new KeyEventArgs(key) { OriginalSource = element });
        }

        public static void Focus(Control control) { control.Focus(); }

        /// <summary>The focused control loses the focus (the keyboard closes).</summary>
        public static void Unfocus() { FocusManager.ClearFocus(); }

        /// <summary>Picks the item at index in a list, pivot or panorama (-1 clears the selection).</summary>
        public static void Select(Selector selector, int index) { selector.SelectedIndex = index; }

        /// <summary>
        /// A user's scroll of a list to its end: its ScrollViewer scrolls there and comes to rest
        /// (the "ScrollStates" group goes to Scrolling, then NotScrolling).
        /// </summary>
        public static void ScrollToEnd(Control list)
        {
            list.ApplyTemplate();
            ScrollViewer viewer = list.TemplateScrollViewer;
            if (viewer == null) return;
            VisualStateManager.GoToState(viewer, "Scrolling", true);
            viewer.ScrollToVerticalOffset(viewer.ScrollableHeight);
            VisualStateManager.GoToState(viewer, "NotScrolling", true);
        }

        /// <summary>
        /// A drag on a list past its top (or bottom) end, then the release: the list's ScrollViewer
        /// pushes its content along with the drag (the content's CompositeTransform, as the phone's
        /// compression does), the drag goes to the ScrollViewer's gesture listener, and the content
        /// springs back.
        /// </summary>
        public static void DragPastEnd(Control list, bool top)
        {
            list.ApplyTemplate();
            ScrollViewer viewer = list.TemplateScrollViewer;
            if (viewer == null) throw new ArgumentException(list.GetType().Name + " has no ScrollViewer to drag");
            var content = (UIElement)viewer.Content;
            var transform = content.RenderTransform as CompositeTransform;
            if (transform == null) content.RenderTransform = transform = new CompositeTransform();
            viewer.ScrollToVerticalOffset(top ? 0 : viewer.ScrollableHeight);
            double change = top ? 200 : -200 - viewer.ScrollableHeight;
            Gestures.GestureListener listener = Gestures.GestureService.GetGestureListener(viewer);
            listener.RaiseDragStarted(new Gestures.DragStartedGestureEventArgs(Orientation.Vertical));
            transform.TranslateY = change;
            listener.RaiseDragDelta(new Gestures.DragDeltaGestureEventArgs(Orientation.Vertical, 0, change));
            listener.RaiseDragCompleted(new Gestures.DragCompletedGestureEventArgs(Orientation.Vertical, 0, change));
            transform.TranslateY = 0;
        }

        public static void MouseEnter(UIElement el, Point p) { el.RaiseMouseEnter(new MouseEventArgs(p) { OriginalSource = el }); }
        public static void MouseMove(UIElement el, Point p) { el.RaiseMouseMove(new MouseEventArgs(p) { OriginalSource = el }); }
        public static void MouseLeave(UIElement el, Point p) { el.RaiseMouseLeave(new MouseEventArgs(p) { OriginalSource = el }); }

        /// <summary>The text an element shows: its own text, content or message, and its visible children's, joined by " | ".</summary>
        public static string TextOf(object element)
        {
            var parts = new List<string>();
            Collect(element, parts, 0);
            return string.Join(" | ", parts.Where(s => !string.IsNullOrEmpty(s)));
        }

        private static void Collect(object o, List<string> parts, int depth)
        {
            if (o == null || depth > 30 || depth > 0 && o is UIElement && ((UIElement)o).Visibility != Visibility.Visible) return;
            if (o is string) { parts.Add((string)o); return; }
            var tb = o as TextBlock;
            if (tb != null) { parts.Add(tb.Text); return; }
            var box = o as TextBox;
            if (box != null)
            {
                parts.Add(box.Text);
                // A hint a box's template shows while it is empty (its states hide it on focus).
                DependencyProperty hint = DependencyProperty.Find(box.GetType(), "HintContent");
                if (hint != null && string.IsNullOrEmpty(box.Text) && VisualStateManager.GetLastRequestedState(box) != "HideHintContent") Collect(box.GetValue(hint), parts, depth + 1);
                return;
            }
            var d = o as DependencyObject;
            if (d != null)
            {
                DependencyProperty message = DependencyProperty.Find(d.GetType(), "Message");
                if (message != null) Collect(d.GetValue(message), parts, depth + 1);
                DependencyProperty title = DependencyProperty.Find(d.GetType(), "Title");
                if (title != null && !(d is Page)) Collect(d.GetValue(title), parts, depth + 1);
            }
            var cc = o as ContentControl;
            if (cc != null && cc.ContentTemplate == null && !(cc.Content is UIElement)) { Collect(cc.Content == null ? null : cc.Content.ToString(), parts, depth + 1); }
            var cp = o as ContentPresenter;
            if (cp != null && cp.ContentTemplate == null && !(cp.Content is UIElement)) { Collect(cp.Content == null ? null : cp.Content.ToString(), parts, depth + 1); }
            var fe = o as FrameworkElement;
            if (fe != null)
                foreach (UIElement child in fe.LogicalChildren) Collect(child, parts, depth + 1);
        }
    }
}
