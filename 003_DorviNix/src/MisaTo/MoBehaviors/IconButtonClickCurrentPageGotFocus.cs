/*
 * When the bound application bar icon button is clicked, gives focus to the PhoneApplicationPage
 * shown in the root frame, so whichever control had focus loses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using LanroVik.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class IconButtonClickCurrentPageGotFocus : Behavior<BindableApplicationBarIconButton>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Click += (s, e) =>
            {
                // Frame content that isn't a PhoneApplicationPage gives null here, and the click
                // then changes nothing.
                PhoneApplicationPage page = ((PhoneApplicationFrame)App.Current.RootVisual).Content as PhoneApplicationPage;
                if (page != null)
                {
                    page.Focus();
                }
            };
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
