/*
 * Hides the current page's application bar while the attached TextBox has focus, then puts back
 * the visibility it had before. The two focus handlers share one saved flag, so GotFocus has to
 * run before LostFocus for the restore to carry the earlier state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Phone.Controls;

namespace LanroVik.Behaviors
{
    public class TextBoxAutoHideAppBarWhenGotFocusBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }

        /// <summary>
        /// Visibility captured at GotFocus; it starts false and keeps its previous value when
        /// GotFocus found no application bar.
        /// </summary>
        private bool restoreAppBarVisible = false;

        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            PhoneApplicationPage page = ((PhoneApplicationFrame)System.Windows.Application.Current.RootVisual).Content as PhoneApplicationPage;
            if (page != null && page.ApplicationBar != null)
            {
                page.ApplicationBar.IsVisible = restoreAppBarVisible;
            }
        }

        private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            PhoneApplicationPage page = ((PhoneApplicationFrame)System.Windows.Application.Current.RootVisual).Content as PhoneApplicationPage;
            if (page != null && page.ApplicationBar != null)
            {
                // Saving before hiding matters: in the other order the saved value would always be
                // false.
                restoreAppBarVisible = page.ApplicationBar.IsVisible;
                page.ApplicationBar.IsVisible = false;
            }
        }

        /// <summary>
        /// Unhooks both handlers so the behavior no longer reacts to the TextBox.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }
    }
}
