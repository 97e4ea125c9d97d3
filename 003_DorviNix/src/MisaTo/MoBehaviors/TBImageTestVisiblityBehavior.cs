/*
 * Sets a TBImage's ImageUrl lazily, only when the image has no Source yet, is judged visible on
 * the current page, and a URL was bound. The check runs when the image loads and again whenever
 * the named list box's scroll content enters the "NotScrolling" state. Images scrolled into view
 * are therefore filled in once scrolling stops. The page and scroll state group found on load are
 * kept in two fields. The subscription is dropped on unload or detach, so a later load can
 * subscribe again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using LanroVik.Controls;
using UIExtensionMethods;
using Microsoft.Phone.Controls;


namespace DorviNix.MisaTo.MoBehaviors
{
    public class TBImageTestVisiblityBehavior : System.Windows.Interactivity.Behavior<TBImage>
    {
        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(TBImageTestVisiblityBehavior), new PropertyMetadata(null));

        public string ListBoxName
        {
            get { return (string)GetValue(ListBoxNameProperty); }
            set { SetValue(ListBoxNameProperty, value); }
        }

        public static readonly DependencyProperty ListBoxNameProperty =
            DependencyProperty.Register("ListBoxName", typeof(string), typeof(TBImageTestVisiblityBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The page and group from the last successful load; they are set together and cleared
        /// together by DetachScrollStates, and the handler needs the page to rerun the visibility
        /// test.
        /// </summary>
        private VisualStateGroup subscribedStateGroup;
        private PhoneApplicationPage subscribedPage;

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.DetachScrollStates();
        }

        private void ScrollStateGroup_CurrentStateChanged(object sender, VisualStateChangedEventArgs args)
        {
            // Only the end of a scroll triggers a check; every other state change is ignored, as
            // is any change that arrives after the page was cleared.
            if (args.NewState.Name == "NotScrolling" && null != this.subscribedPage)
                this.VisibleImage(this.subscribedPage);
        }

        /// <summary>
        /// Unhooks the handler if a group is held and clears both fields; with nothing held it only
        /// resets fields that are already null.
        /// </summary>
        private void DetachScrollStates()
        {
            if (null != this.subscribedStateGroup)
                this.subscribedStateGroup.CurrentStateChanged -= ScrollStateGroup_CurrentStateChanged;
            this.subscribedStateGroup = null;
            this.subscribedPage = null;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            PhoneApplicationPage currentPage;
            // The root visual is taken to be a PhoneApplicationFrame; when its content is not a
            // page, no check or subscription happens.
            if ((Application.Current.RootVisual as PhoneApplicationFrame).Content is PhoneApplicationPage)
            {
                currentPage = (Application.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage;
                if (null != currentPage)
                {
                    // The first check runs at once, before any subscription, so images already in
                    // view at load get their URL without waiting for a scroll.
                    this.VisibleImage(currentPage);

                    // ListBoxName must name a ListBox on this page; the search goes from the list
                    // box to its first Grid child, then to the element named "ScrollViewer", then
                    // to its first visual child, which carries the "ScrollStates" group.
                    ListBox listBox = currentPage.FindName(this.ListBoxName as string) as ListBox;
                    Grid grid = listBox.FindSimpleVisualChild<Grid>();
                    ScrollViewer sv = grid.FindName("ScrollViewer") as ScrollViewer;
                    if (null != sv)
                    {
                        FrameworkElement scrollContent = sv.GetVisualChild(0);
                        if (null != scrollContent)
                        {
                            VisualStateGroup scrollStateGroup = scrollContent.GetVisualStateGroup("ScrollStates");
                            if (null != scrollStateGroup)
                            {
                                // Any earlier subscription is removed first, so loading the same
                                // image again does not attach the handler twice.
                                this.DetachScrollStates();
                                this.subscribedPage = currentPage;
                                this.subscribedStateGroup = scrollStateGroup;
                                scrollStateGroup.CurrentStateChanged += ScrollStateGroup_CurrentStateChanged;
                            }
                        }
                    }
                }
            }
        }

        public void VisibleImage(PhoneApplicationPage currentPage)
        {
            // An image that already has a Source is left alone, so the URL is only ever assigned
            // while Source is null.
            if (null == this.AssociatedObject.Source)
            {
                // Visibility is tested against the page along the vertical axis, which matches a
                // vertically scrolling list.
                bool isVisibility = this.AssociatedObject.TestVisibility(currentPage, Orientation.Vertical);
                if (isVisibility && !string.IsNullOrEmpty(this.ImageUrl as string))
                {
                    this.AssociatedObject.ImageUrl = this.ImageUrl;
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            // Detaching also drops the scroll subscription, so the state group keeps no handler
            // pointing at this behavior.
            this.DetachScrollStates();
        }
    }
 
}
