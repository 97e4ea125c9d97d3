/*
 * Dims a FrameworkElement while it is pressed, through an attached TouchOpacity property. Setting
 * the property hooks the element's left-button-down and mouse-leave events. The press handler then
 * applies the stored TouchOpacity as the element's Opacity, and the leave handler sets Opacity
 * back to fully opaque. Objects that are not FrameworkElements get no handlers.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LanroVik.Animation
{
    public class TBTouchOpacityExtra
    {
        /// <summary>
        /// Full opacity, used both as the property's default and as the value written back on mouse
        /// leave.
        /// </summary>
        private const double brightopacity = 1;

        public static readonly DependencyProperty TouchOpacityProperty = DependencyProperty.RegisterAttached(
            "TouchOpacity", typeof(double), typeof(TBTouchOpacityExtra), new PropertyMetadata(brightopacity, new PropertyChangedCallback(TouchOpacityPropertyChangedCallback)));


        public static double GetTouchOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(TouchOpacityProperty);
        }

        public static void SetTouchOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(TouchOpacityProperty, value);
        }

        private static void TouchOpacityPropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var FWElement = obj as FrameworkElement;
            if (FWElement != null)
            {
                FWElement.MouseLeftButtonDown += touchElement_MouseLeftButtonDown;
                FWElement.MouseLeave += touchElement_MouseLeave;
            }
        }

        static void touchElement_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement fw = sender as FrameworkElement;
            // Writes 1 no matter what opacity the element had before it was pressed.
            fw.Opacity = brightopacity;
        }

        static void touchElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fw = sender as FrameworkElement;
            // Reads this element's own TouchOpacity, so each element can dim to a different level.
            fw.Opacity = GetTouchOpacity(fw);
        }
    }
}
