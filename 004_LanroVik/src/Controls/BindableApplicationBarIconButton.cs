/*
 * Text and IconUri are dependency properties, so they can be bound in XAML. BindableApplicationBar
 * reads them when it builds the page's bar. That bar's buttons call RaiseClick, which forwards the
 * tap to this entry's Click handlers.
 */
using System;
using System.Windows;

namespace LanroVik.Controls
{
    /// <summary>
    /// One entry of a BindableApplicationBar. Click is raised when the matching button of the page's
    /// ApplicationBar is tapped.
    /// </summary>
    public class BindableApplicationBarIconButton : FrameworkElement
    {
        /// <summary>
        /// With no metadata these properties have no change callback, so changing them does not
        /// rebuild the page's bar.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(BindableApplicationBarIconButton), null);
        public static readonly DependencyProperty IconUriProperty =
            DependencyProperty.Register("IconUri", typeof(Uri), typeof(BindableApplicationBarIconButton), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Uri IconUri
        {
            get { return (Uri)GetValue(IconUriProperty); }
            set { SetValue(IconUriProperty, value); }
        }

        public event EventHandler Click;

        /// <summary>
        /// Internal, so the Click event can be raised from within this assembly, which is how
        /// BindableApplicationBar reaches it.
        /// </summary>
        internal void RaiseClick()
        {
            // An entry with no handlers ignores the tap.
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }
}
