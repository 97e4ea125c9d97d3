/*
 * Attaches to a TextBox and, when Enter is pressed, gives focus to the page shown in the root
 * PhoneApplicationFrame, moving focus off the text box. The key handler is added in OnAttached and
 * removed in OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class EnterKeyHideKeyBoardTextBoxBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += new KeyEventHandler(AssociatedObject_KeyDown);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // RootVisual is cast straight to PhoneApplicationFrame; if the frame's content
                // isn't a PhoneApplicationPage, the page is null and Enter does nothing.
                PhoneApplicationPage page = ((PhoneApplicationFrame)App.Current.RootVisual).Content as PhoneApplicationPage;
                if (page != null)
                {
                    page.Focus();
                }
            }
        }
    }
}
