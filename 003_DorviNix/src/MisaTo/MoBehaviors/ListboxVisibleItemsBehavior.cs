/*
 * Reports which items of a ListBox are fully on screen. Attaching hooks the list's Loaded event.
 * That handler subscribes to the hosting page's Loaded event and to the ScrollStates visual state
 * group inside the list's ScrollViewer. Both of those call GetListBoxVisibleItems, which raises
 * VisibleItemsChanged with the Content of each completely visible item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using System.Windows;
using UIExtensionMethods;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class ListboxVisibleItemsBehavior : Behavior<ListBox>
    {
        public event EventHandler<VisibleItemsChangeEventArgs> VisibleItemsChanged;
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }


        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The page is whatever the application's root frame currently shows. If that content
            // is not a PhoneApplicationPage, only the scroll hook is set up.
            var page = (Application.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage;
            if (null != page)
            {
                page.Loaded += (s,e1) =>
                {
                    this.GetListBoxVisibleItems();
                };

            }

            var scrollViewer = this.AssociatedObject.FindSimpleVisualChild<ScrollViewer>(0);
            if (null != scrollViewer)
            {
                var border = scrollViewer.GetVisualChild(0);
                if (null != border)
                {
                    // Recomputation waits for the "NotScrolling" state, so it runs once after a
                    // scroll stops rather than during it. Each nested null check skips the hook
                    // without error if that template part is missing.
                    var group = border.GetVisualStateGroup("ScrollStates");
                    if (null != group)
                    {
                        group.CurrentStateChanged += (s, args) =>
                        {
                            if (args.NewState.Name == "NotScrolling")
                            {
                                this.GetListBoxVisibleItems();
                            }
                        };
                    }
                }
            }
        }


        private void GetListBoxVisibleItems()
        {
           List<ListBoxItem> visibleItems = null;
           List<ListBoxItem> partVisibleItems = null;
           List<ListBoxItem> completeVisibleItems = null;

            
            this.AssociatedObject.GetVisualDescendents<ListBoxItem>(true).GetVisibleItems(this.AssociatedObject, Orientation.Vertical, out visibleItems, out completeVisibleItems, out partVisibleItems);

            // Only completely visible items are reported; the full and partly visible lists are
            // dropped. The event's sender is the ListBox, and its list holds each ListBoxItem's
            // Content in the order received.
            if (null != completeVisibleItems)
            {

                List<object> li = new List<object>();
                foreach (ListBoxItem myitem in completeVisibleItems)
                {
                    li.Add(myitem.Content);
                }
                if (VisibleItemsChanged != null)
                {
                    VisibleItemsChanged(this.AssociatedObject, new VisibleItemsChangeEventArgs { VisibleItems =li  });
                }

            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
        }
    }

    public  class VisibleItemsChangeEventArgs:EventArgs
    {
        /// <summary>
        /// 当前窗口中完全转入的元素
        /// </summary>
        public  List<object> VisibleItems { get; set; }

    }
}
