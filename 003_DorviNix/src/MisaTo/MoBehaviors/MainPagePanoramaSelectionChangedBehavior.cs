/*
 * Switches the main page's refresh and login buttons as the panorama changes item: items 0 to 2
 * show refresh and hide login, item 3 shows login and hides refresh, and both cases hide logout.
 * It reaches the view model through the application's root frame, so the frame's current content
 * must be a TMBaseView whose DataContext is a MainPageViewModel.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using LanroVik.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class MainPagePanoramaSelectionChangedBehavior : Behavior<Panorama>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectionChanged += (s, e) =>
            {
                var currentPage = (System.Windows.Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Content as TMBaseView;

                // Any other index, such as 4 or -1 with nothing selected, matches no case and
                // leaves the three visibilities as they were.
                switch ((s as Microsoft.Phone.Controls.Panorama).SelectedIndex)
                {
                    case 0:
                    case 1:
                    case 2:
                        (currentPage.DataContext as ViewModels.MainPageViewModel).RefreshButtonVisibility = System.Windows.Visibility.Visible;
                        (currentPage.DataContext as ViewModels.MainPageViewModel).LoginButtonVisibility = System.Windows.Visibility.Collapsed;
                        (currentPage.DataContext as ViewModels.MainPageViewModel).LogoutButtonVisibility = System.Windows.Visibility.Collapsed;
                        break;
                    case 3:
                        (currentPage.DataContext as ViewModels.MainPageViewModel).RefreshButtonVisibility = System.Windows.Visibility.Collapsed;
                        (currentPage.DataContext as ViewModels.MainPageViewModel).LoginButtonVisibility = System.Windows.Visibility.Visible;
                        (currentPage.DataContext as ViewModels.MainPageViewModel).LogoutButtonVisibility = System.Windows.Visibility.Collapsed;
                        break;
                }
            };
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
