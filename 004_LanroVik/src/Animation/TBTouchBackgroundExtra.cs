/*
 * Attached TouchBackground property that shows a pressed brush on a Border or StackPanel. Setting
 * the property saves the element's current Background and hooks mouse handlers. A left-button
 * press swaps in the TouchBackground brush, and leaving the element puts the saved brush back. The
 * saved brush lives per element in a private attached property, so several elements can share the
 * behavior without overwriting each other.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace LanroVik.Animation
{
    public class TBTouchBackgroundExtra
    {
        public static readonly DependencyProperty TouchBackgroundProperty = DependencyProperty.RegisterAttached("TouchBackground", typeof(Brush), typeof(TBTouchBackgroundExtra), new PropertyMetadata(TouchBackgroundPropertyChangedCallback));
        /// <summary>
        /// One static slot for all elements holds the Background of whichever element last had the
        /// property set. MouseLeave restores each element's own saved brush instead.
        /// </summary>
        private static Brush brush = null;
        private static readonly DependencyProperty SavedBackgroundProperty = DependencyProperty.RegisterAttached("SavedBackground", typeof(Brush), typeof(TBTouchBackgroundExtra), new PropertyMetadata(null));

        public static Brush GetTouchBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(TouchBackgroundProperty);
        }

        public static void SetTouchBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(TouchBackgroundProperty, value);
        }

        /// <summary>
        /// Only exact Border or StackPanel types are hooked, because the types are compared for
        /// equality. A subclass of either, or any other element, gets the value stored but no
        /// behavior. The saved Background is the one present at the moment the property is set.
        /// </summary>
        private static void TouchBackgroundPropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Type type = obj.GetType();
            if (type == typeof(Border))
            {
                Border element = obj as Border;
                brush = element.Background;
                element.SetValue(SavedBackgroundProperty, element.Background);
                element.MouseLeave += touchBackgroundElement_MouseLeave;
                element.MouseLeftButtonDown += touchBackgroundElement_MouseLeftButtonDown;
            }
            else if (type == typeof(StackPanel))
            {
                StackPanel element = obj as StackPanel;
                brush = element.Background;
                element.SetValue(SavedBackgroundProperty, element.Background);
                element.MouseLeave += touchBackgroundElement_MouseLeave;
                element.MouseLeftButtonDown += touchBackgroundElement_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Handlers are attached only to Border and StackPanel, so a sender that is not a Border is
        /// treated as a StackPanel.
        /// </summary>
        private static void touchBackgroundElement_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                border.Background = GetTouchBackground(border);
                return;
            }
            StackPanel element = sender as StackPanel;
            element.Background = GetTouchBackground(element);
        }

        private static void touchBackgroundElement_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                Brush savedBorder = (Brush)border.GetValue(SavedBackgroundProperty);
                // A null saved brush comes from an element that had no Background when the
                // property was set, and it leaves the pressed brush in place after the mouse
                // leaves.
                if (savedBorder != null)
                {
                    border.Background = savedBorder;
                }
                return;
            }
            StackPanel element = sender as StackPanel;
            Brush savedPanel = (Brush)element.GetValue(SavedBackgroundProperty);
            if (savedPanel != null)
            {
                element.Background = savedPanel;
            }
        }
    }
}
