/*
 * Attaches to a phone page and asks for confirmation when the Back key is pressed. On OK it
 * empties the page's back stack and lets the press go through; otherwise it cancels the press. The
 * handler is hooked up in OnAttached and unhooked in OnDetaching.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    /// <summary>
    /// Represents ExitApplicationPAgeBehavior
    /// </summary>
    public class ExitApplicationPageBehavior : Behavior<PhoneApplicationPage>
    {
        /// <summary>
        /// OnAttached
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.BackKeyPress += AssociatedObject_BackKeyPress;
        }

        private void AssociatedObject_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (MessageBox.Show("即将离开天猫？", "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Every back entry is removed first, so the Back press that is allowed has no
                // earlier page in the app to return to.
                while (AssociatedObject.NavigationService.CanGoBack) 
                { 
                    AssociatedObject.NavigationService.RemoveBackEntry(); 
                }

                e.Cancel = false;
            }
            else
            {
                // Cancelling the event keeps the user on the current page.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// OnDetaching
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            // detach all previously attached event handlers
            AssociatedObject.BackKeyPress -= AssociatedObject_BackKeyPress;
        }
    }
}
