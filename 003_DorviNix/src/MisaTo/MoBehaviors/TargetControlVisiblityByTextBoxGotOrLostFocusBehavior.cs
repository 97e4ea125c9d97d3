/*
 * Shows or collapses a named control on the current phone page, depending on whether the attached
 * TextBox has focus and holds text. Each of the three event handlers looks the target up again,
 * through the root frame's current page and FindName, so the lookup follows page changes and
 * TargetName changes. GotFocus and LostFocus set two flags that TextChanged reads. Text makes the
 * target visible only while the box is focused, empty text always collapses it, and losing focus
 * always collapses it.
 */
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Phone.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    /// <summary>
    /// 目标控件（TargetName）的显示输出控制
    /// </summary>
    public class TargetControlVisiblityByTextBoxGotOrLostFocusBehavior : Behavior<TextBox>
    {
        #region TargetName

        /// <summary>
        /// Name of the element to control, resolved with FindName on the current page at each
        /// event; an element that is not a Control is ignored.
        /// </summary>
        public string TargetName
        {
            get { return (string)GetValue(TargetNameProperty); }
            set { SetValue(TargetNameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TargetName.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.Register("TargetName", typeof(string), typeof(TargetControlVisiblityByTextBoxGotOrLostFocusBehavior), new PropertyMetadata(null));

        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();

            // On focus the target follows the current text at once: refocusing a box that still
            // holds "abc" shows the target, and an empty box collapses it.
            AssociatedObject.GotFocus += (s,e)=> 
            {
                this.isLostFocus = false;
                this.isGotFocus = true;
                var rootFrame = Application.Current.RootVisual as PhoneApplicationFrame;//获取 root frame
                var page = rootFrame.Content as PhoneApplicationPage;//获取当前页面 page
                if (page != null)
                {
                    var control = page.FindName(TargetName) as System.Windows.Controls.Control;
                    if (control != null)
                    {
                        if (!string.IsNullOrEmpty(AssociatedObject.Text))
                        {
                            control.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            control.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            };

            AssociatedObject.TextChanged += (s, e) =>
            {
                var rootFrame = Application.Current.RootVisual as PhoneApplicationFrame;//获取 root frame
                var page = rootFrame.Content as PhoneApplicationPage;//获取当前页面 page
                if (page != null)
                {
                    var control = page.FindName(TargetName) as System.Windows.Controls.Control;
                    if (control != null)
                    {
                        if (!string.IsNullOrEmpty(AssociatedObject.Text))
                        {
                            // Text alone does not show the target. Before the first GotFocus both
                            // flags are false, so text set while the box is unfocused leaves the
                            // target's visibility as it was.
                            if (!this.isLostFocus && this.isGotFocus)
                            {
                                if (control.Visibility != Visibility.Visible)
                                {
                                    control.Visibility = System.Windows.Visibility.Visible;
                                }
                            }
                        }
                        else
                        {
                            control.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            };

            // Losing focus collapses the target whatever the text, and the flags switch so that
            // later TextChanged events cannot show it until focus returns.
            AssociatedObject.LostFocus += (s, e) =>
            {
                this.isLostFocus = true;
                this.isGotFocus = false;
                var rootFrame = Application.Current.RootVisual as PhoneApplicationFrame;//获取 root frame
                var page = rootFrame.Content as PhoneApplicationPage;//获取当前页面 page
                if (page != null)
                {
                    var control = page.FindName(TargetName) as System.Windows.Controls.Control;
                    if (control != null)
                    {
                            control.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            };
        }

        /// <summary>
        /// The focus handlers always set these two opposite to each other, so together they record
        /// whether the box currently has focus.
        /// </summary>
        private bool isLostFocus = false;
        private bool isGotFocus = false;
    }
}
