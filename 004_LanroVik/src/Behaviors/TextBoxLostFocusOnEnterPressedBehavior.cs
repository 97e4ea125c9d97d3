/*
 * Makes pressing Enter in a TextBox commit its text and leave the box. On KeyDown with Enter it
 * first pushes the Text binding to its source, then gives focus to the page shown in the
 * application's root frame. The handler is hooked in OnAttached and unhooked in OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace LanroVik.Behaviors
{
    public class TextBoxLostFocusOnEnterPressedBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }

        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                //强行更新输入框绑定的属性值
                var bindingexpression =
                this.AssociatedObject.GetBindingExpression(TextBox.TextProperty);

                if (bindingexpression != null)
                {
                    // The value is pushed explicitly, so the source changes on Enter itself rather
                    // than waiting for the focus change; a box with no Text binding skips this
                    // step.
                    bindingexpression.UpdateSource();
                }

                //强行焦点转移
                var phoneApplicationPage =
                 ((PhoneApplicationFrame)Application.Current.RootVisual).Content
                 as PhoneApplicationPage;

                // The cast throws if the root visual is not a PhoneApplicationFrame; if its
                // Content is not a PhoneApplicationPage, focus stays where it is.
                if (phoneApplicationPage != null)
                {
                    phoneApplicationPage.Focus();
                }
            }
        }
    }
}
