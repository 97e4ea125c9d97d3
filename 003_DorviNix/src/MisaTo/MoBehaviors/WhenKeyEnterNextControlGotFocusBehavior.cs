/*
 * Moves keyboard focus to another control when Enter is pressed in the control this behavior is
 * attached to. The target is found by the name in NextControlName, inside the page the root frame
 * is showing when the key is pressed, not when the behavior attaches. OnAttached hooks the KeyDown
 * handler and OnDetaching removes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;


namespace DorviNix.MisaTo.MoBehaviors
{
    public class WhenKeyEnterNextControlGotFocusBehavior : Behavior<Control>
    {
        /// <summary>
        /// A dependency property, so the target name can be set or bound in XAML; no default
        /// metadata is given.
        /// </summary>
        public static readonly DependencyProperty NextControlNameProperty = DependencyProperty.Register("NextControlName", typeof(string), typeof(WhenKeyEnterNextControlGotFocusBehavior), null);
        public string NextControlName
        {
            get { return GetValue(NextControlNameProperty) as string; }
            set { SetValue(NextControlNameProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) //php에서는 엔터에 해당하는 값이 13으로 되어 있음. 하지만 WP에서는 Enter-key는 3
            {
                var phoneApp = Application.Current.RootVisual as PhoneApplicationFrame;
                if (phoneApp != null)
                {
                    var page = phoneApp.Content as PhoneApplicationPage;
                    if (page != null)
                    {
                        // If no element has that name, or the element is not a Control, the result
                        // is null and the key press does nothing.
                        var c = page.FindName(NextControlName) as Control;
                        if (c != null)
                        {
                            c.Focus();
                        }
                    }
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }
    }
}
