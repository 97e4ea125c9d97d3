/*
 * Switches which of two list boxes is visible, an ascending one or a descending one, each time the
 * attached button is clicked. The two list names are dependency properties on the behavior. On
 * click, the handler takes the page shown in the root frame and finds the user control named
 * pivot_searchAuction inside it. It then looks up both lists by those names and flips their
 * visibility so that one is shown and the other is collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class SearchListPriceOrderTapButtonBehavior : Behavior<Button>
    {
        /// <summary>
        /// Name of the list looked up inside pivot_searchAuction. The lookup happens at click time,
        /// so the name can change after the behavior is attached.
        /// </summary>
        public static readonly DependencyProperty AscListBoxNameProperty =
            DependencyProperty.Register("AscListBoxName", typeof(string), typeof(SearchListPriceOrderTapButtonBehavior), new PropertyMetadata(null));

        public String AscListBoxName
        {
            get { return GetValue(AscListBoxNameProperty) as string; }
            set { SetValue(AscListBoxNameProperty, value); }
        }

        public static readonly DependencyProperty DescListBoxNameProerty =
          DependencyProperty.Register("DescListBoxName", typeof(string), typeof(SearchListPriceOrderTapButtonBehavior), new PropertyMetadata(null));

        public String DescListBoxName
        {
            get { return GetValue(DescListBoxNameProerty) as string; }
            set { SetValue(DescListBoxNameProerty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Click += delegate(object s, RoutedEventArgs e)
            {
                // The root visual is cast directly to PhoneApplicationFrame, while the page is
                // taken with as, so frame content that is not a PhoneApplicationPage skips the
                // toggle.
                Microsoft.Phone.Controls.PhoneApplicationPage page = ((Microsoft.Phone.Controls.PhoneApplicationFrame)Application.Current.RootVisual).Content as Microsoft.Phone.Controls.PhoneApplicationPage;

                if (page != null)
                {
                    UserControl view = page.FindName("pivot_searchAuction") as UserControl;
                    ListBox ascList = view.FindName(AscListBoxName) as ListBox;
                    ListBox descList = view.FindName(DescListBoxName) as ListBox;
                    // Both names must resolve to list boxes; if either lookup fails, visibility is
                    // left as it is.
                    if (ascList != null && descList != null)
                    {
                        // Only the ascending list's state decides the direction. If ascending is
                        // visible, descending becomes visible. Any other state, including both
                        // collapsed, ends with ascending shown, so exactly one list is visible
                        // after every click.
                        if (ascList.Visibility == Visibility.Visible)
                        {
                            ascList.Visibility = Visibility.Collapsed;
                            descList.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ascList.Visibility = Visibility.Visible;
                            descList.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            };
        }
    }
}
