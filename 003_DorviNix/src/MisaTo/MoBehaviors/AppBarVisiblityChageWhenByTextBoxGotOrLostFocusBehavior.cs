/*
 * Hides the current page's application bar while the attached TextBox has focus, and shows it
 * again when focus leaves. Both handlers find the page through the application's root frame, so
 * they act on whatever page is shown when the focus event fires. When TargetName is empty, the bar
 * toggles unconditionally. When it is set, the bar toggles only if an element of that name on the
 * page is a visible Control. TargetName is read at event time, so changing it after attach takes
 * effect on the next focus change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class AppBarVisiblityChageWhenByTextBoxGotOrLostFocusBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Defaults to null, which takes the unconditional branch in both handlers, just as an
        /// empty string does.
        /// </summary>
        public static readonly DependencyProperty TargetNameProperty
            = DependencyProperty.Register(
            "TargetName", typeof(string)
            , typeof(AppBarVisiblityChageWhenByTextBoxGotOrLostFocusBehavior), new PropertyMetadata(null));

        public string TargetName
        {
            set { SetValue(TargetNameProperty, value); }
            get
            {
                return GetValue(TargetNameProperty) as string;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.GotFocus +=
                (s, e) =>
                    {
                        // The cast throws if RootVisual is not a PhoneApplicationFrame; a frame
                        // whose content is not a PhoneApplicationPage yields null, and the handler
                        // then does nothing.
                        var page = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as PhoneApplicationPage;
                        if (page != null)
                        {
                            if (string.IsNullOrEmpty(TargetName))
                            {
                                if (page.ApplicationBar.IsVisible)
                                {
                                    page.ApplicationBar.IsVisible = false;
                                }
                            }
                            else
                            {
                                // A missing name, or an element that is not a Control, leaves the
                                // bar unchanged; the named control's Visibility gates the change,
                                // not the TextBox's.
                                var control = page.FindName(TargetName) as Control;
                                if (control != null
                                    && control.Visibility == Visibility.Visible
                                    && page.ApplicationBar.IsVisible)
                                {
                                    page.ApplicationBar.IsVisible = false;
                                }
                            }
                        }
                    };
            AssociatedObject.LostFocus +=
                (s, e) =>
                    {
                        var page = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as PhoneApplicationPage;
                        if (page != null)
                        {
                            if (string.IsNullOrEmpty(TargetName))
                            {
                                if (!page.ApplicationBar.IsVisible)
                                {
                                    page.ApplicationBar.IsVisible = true;
                                }
                            }
                            else
                            {
                                var control = page.FindName(TargetName) as Control;
                                // Uses the same gate as the focus handler, so if the target
                                // becomes hidden between the two events, the bar stays hidden
                                // after focus leaves.
                                if (control != null
                                    && control.Visibility == Visibility.Visible
                                    && !page.ApplicationBar.IsVisible)
                                {
                                    page.ApplicationBar.IsVisible = true;
                                }
                            }
                        }
                    };
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
