/*
 * A list box that loads data page by page through a TBPageListBoxModel set as its ItemsSource. On
 * a new ItemsSource the control copies PageSize, AutoLoadMore and UsingMoreInfoItem into the model
 * and subscribes to its status events. Reaching the bottom, or tapping after a failed load, asks
 * the model to mark that more data is needed. The model answers with status changes, and the
 * control then calls FetchMore or AddListItemData, but only while the list is not scrolling.
 * Requests held back during scrolling run again when the scrolling state changes. A special
 * more-info item at the end gets its own template and cannot be selected or hit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

using LanroVik.Core;
using LanroVik.Behaviors;
using LanroVik.Controls;
using LanroVik.ViewModels;

namespace LanroVik.Controls
{
    public class TBPageListBox : TBListBox
    {
        public TBPageListBox()
        {            
            this.SelectionChanged += new SelectionChangedEventHandler(TBPageListBox_SelectionChanged);
            this.FlickedToBottomEvent += new RoutedEventHandler(TBPageListBox_FlickedToBottomEvent);
            this.ScrolledToBottomEvent += new RoutedEventHandler(TBPageListBox_ScrolledToBottomEvent);
        }

        void TBPageListBox_FlickedToBottomEvent(object sender, RoutedEventArgs e)
        {
            // A flick to the bottom requests data only when AutoLoadMore is off; with it on, the
            // scrolled-to-bottom handler below does so instead, so one gesture does not request
            // twice.
            if (this.AutoLoadMore)
            {
                return;
            }
            LanroVik.Core.TBLog.WriteLine("TBPageListBox----------------------------------need to load more");
            SetNeedToFetchMore();
        }

        void TBPageListBox_ScrolledToBottomEvent(object sender, RoutedEventArgs e)
        {
            if (this.AutoLoadMore)
            {
                SetNeedToFetchMore();
            }
        }

        /// <summary>
        /// Keeps the more-info item from staying selected. Clearing SelectedItem raises
        /// SelectionChanged again, but SelectedItem is then null, so the check fails and the
        /// handler stops there.
        /// </summary>
        void TBPageListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ItemsSource != null)
            {
                TBPageListBoxModel tempModel = this.ItemsSource as TBPageListBoxModel;
                if (tempModel != null)
                {
                    TBPageListBox tempListBox = (sender as TBPageListBox);
                    TBPageListItemData tempListItemData = tempListBox.SelectedItem as TBPageListItemData;
                    if (tempListItemData != null &&
                        tempModel.MoreInfoItem == tempListItemData)
                    {                        
                        this.SelectedItem = null;
                    }
                }
            }
        }

        #region PageSize Property
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// Defaults to 12 items per page; 0 or less throws. A change is pushed to the model only
        /// when ItemsSource is already a TBPageListBoxModel, and otherwise OnItemsSourceChange
        /// copies it later.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register(
                "PageSize",
                typeof(int),
                typeof(TBPageListBox),
                new PropertyMetadata(12, OnPageSizePropertyChanged));

        private static void OnPageSizePropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            TBPageListBox target = theTarget as TBPageListBox;            

            if(theDependencyPropertyChangedEventArgs.NewValue != null)
            {
                if ((int)theDependencyPropertyChangedEventArgs.NewValue <= 0)
                {
                    throw new Exception("TBPageListBox Set PageSize with invalid value");
                }

                if (target.ItemsSource != null)
                {
                    TBPageListBoxModel tempModel = target.ItemsSource as TBPageListBoxModel;

                    if (tempModel != null)
                    {
                        tempModel.PageSize = (int)theDependencyPropertyChangedEventArgs.NewValue;
                    }
                }
            }
        }
        #endregion

        #region UsingMoreInfoItem Property
        public bool UsingMoreInfoItem
        {
            get { return (bool)GetValue(UsingMoreInfoItemProperty); }
            set { SetValue(UsingMoreInfoItemProperty, value); }
        }

        /// <summary>
        /// Defaults to true. Turning it off also turns off every request path in this control,
        /// since SetNeedToFetchMore, WaitToFetchMore and WaitToAddListItems all check it first.
        /// </summary>
        public static readonly DependencyProperty UsingMoreInfoItemProperty =
            DependencyProperty.Register(
                "UsingMoreInfoItem",
                typeof(bool),
                typeof(TBPageListBox),
                new PropertyMetadata(true, OnUsingMoreInfoItemPropertyChanged));

        private static void OnUsingMoreInfoItemPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            TBPageListBox target = theTarget as TBPageListBox;

            if (target.ItemsSource != null)
            {
                TBPageListBoxModel tempModel = target.ItemsSource as TBPageListBoxModel;

                if (tempModel != null)
                {
                    tempModel.UsingMoreInfoItem = (bool)theDependencyPropertyChangedEventArgs.NewValue;                    
                }
            }
        }
        #endregion


        #region AutoLoadMore Property
        public bool AutoLoadMore
        {
            get { return (bool)GetValue(AutoLoadMoreProperty); }
            set { SetValue(AutoLoadMoreProperty, value); }
        }

        /// <summary>
        /// Defaults to true, which chooses scrolled-to-bottom over flicked-to-bottom as the trigger
        /// for loading more.
        /// </summary>
        public static readonly DependencyProperty AutoLoadMoreProperty =
            DependencyProperty.Register(
                "AutoLoadMore",
                typeof(bool),
                typeof(TBPageListBox),
                new PropertyMetadata(true, OnAutoLoadMorePropertyChanged));

        private static void OnAutoLoadMorePropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            TBPageListBox target = theTarget as TBPageListBox;            

            if (target.ItemsSource != null)
            {
                TBPageListBoxModel tempModel = target.ItemsSource as TBPageListBoxModel;

                if (tempModel != null)
                {
                    tempModel.AutoLoadMore = (bool)theDependencyPropertyChangedEventArgs.NewValue;
                }
            }
        }
        #endregion

        #region MoreInfoItemTemplate Property
        public DataTemplate MoreInfoItemTemplate
        {
            get { return (DataTemplate)GetValue(MoreInfoItemTemplateProperty); }
            set { SetValue(MoreInfoItemTemplateProperty, value); }
        }

        public static readonly DependencyProperty MoreInfoItemTemplateProperty =
            DependencyProperty.Register(
                "MoreInfoItemTemplate",
                typeof(DataTemplate),
                typeof(TBPageListBox),
                null);
        #endregion
        /// <summary>
        /// The more-info item is styled only when UsingMoreInfoItem is on and a template is set. It
        /// gets MoreInfoItemTemplate and ignores hit testing; other data items have hit testing set
        /// back to true, which matters if a container last prepared for the more-info item is
        /// prepared again for a normal item.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (this.UsingMoreInfoItem &&
                this.MoreInfoItemTemplate != null)
            {
                ListBoxItem tempContainer = element as ListBoxItem;

                if (item != null &&
                    item is LanroVik.ViewModels.TBPageListItemData)
                {
                    bool tempIsMoreInfo = (item as LanroVik.ViewModels.TBPageListItemData).isMoreInfoItem;
                    if (tempIsMoreInfo)
                    {
                        tempContainer.ContentTemplate = MoreInfoItemTemplate;
                        tempContainer.IsHitTestVisible = false;
                    }
                    else
                    {
                        tempContainer.IsHitTestVisible = true;
                    }
                }

            }
        }

        protected override void OnScrollingStateChanged(TBScrollingStateChangedEventArgs e)
        {
            base.OnScrollingStateChanged(e);            

            // Deferred through the dispatcher so it runs after the current scrolling-state change
            // has been handled. Both waits do nothing while IsScrolling is true, so this is where
            // a fetch or add held back during scrolling finally runs once scrolling stops.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.WaitToFetchMore();
                    this.WaitToAddListItems();
                });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The tap handler is attached only if the base class found a scroll viewer in the
            // template.
            if (this.scrollViewer != null)
            {
                this.scrollViewer.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(scrollViewer_Tap);
            }
        }

        void scrollViewer_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (this.ItemsSource != null)
            {
                TBPageListBoxModel tempModel = this.ItemsSource as TBPageListBoxModel;
                if (tempModel != null)
                {
                    if (tempModel.UsingMoreInfoItem == true)
                    {
                        // Only the GetDataError and NoNetworkConnection statuses treat a tap as a
                        // retry; in any other status a tap does nothing here.
                        if (tempModel.Status == TBPageListBoxModelStatus.GetDataError ||
                            tempModel.Status == TBPageListBoxModelStatus.NoNetworkConnection)
                        {
                            LanroVik.Core.TBLog.WriteLine("TBPageListBox---------------------Tapped to retry get data");
                            SetNeedToFetchMore();
                        }
                    }
                }
            }
        }

        protected override void OnItemsSourceChange(PropertyValueChangedEventArgs e)
        {
            base.OnItemsSourceChange(e);            

            if (e.NewValue != null)
            {
                TBPageListBoxModel tempModel = e.NewValue as TBPageListBoxModel;

                if (tempModel != null)
                {
                    // The control's current settings override whatever the new model held, so the
                    // model follows the control.
                    tempModel.PageSize = PageSize;
                    tempModel.AutoLoadMore = AutoLoadMore;
                    tempModel.UsingMoreInfoItem = UsingMoreInfoItem;
                    tempModel.TBPageListBoxModelStatusChanged += new EventHandler<ViewModels.TBPageListBoxModelStatusChangedEventArgs>(model_TBPageListBoxModelStatusChanged);                   
                }
            }


            // The old model is unsubscribed so it can no longer drive this control after it is
            // replaced.
            if (e.OldValue != null)
            {
                TBPageListBoxModel tempModel = e.OldValue as TBPageListBoxModel;

                if (tempModel != null)
                {
                    tempModel.TBPageListBoxModelStatusChanged -= new EventHandler<ViewModels.TBPageListBoxModelStatusChangedEventArgs>(model_TBPageListBoxModelStatusChanged);
                }
            }
        }

        void model_TBPageListBoxModelStatusChanged(object sender, ViewModels.TBPageListBoxModelStatusChangedEventArgs e)
        {
            // Each status is checked on its own. Only WaitToAddListItems, WaitToFetchMore and
            // RefreshingData cause work here.
            if (e.NewStatus == TBPageListBoxModelStatus.WaitToAddListItems)
            {
                WaitToAddListItems();
            }
            
            if (e.NewStatus == TBPageListBoxModelStatus.WaitToFetchMore)
            {
                WaitToFetchMore();
            }

            // Each axis is scrolled only if it is not already at 0, so a refresh that starts at
            // the top makes no scroll calls.
            if (e.NewStatus == TBPageListBoxModelStatus.RefreshingData)
            {                
                //刷新中 
                if(scrollViewer != null)
                {
                    //滚动条 需要 推动 reset
                    if (scrollViewer.HorizontalOffset != 0)
                    {
                        scrollViewer.ScrollToHorizontalOffset(0);
                        
                    }

                    if (scrollViewer.VerticalOffset != 0)
                    {
                        scrollViewer.ScrollToVerticalOffset(0);
                       
                    }
                }
                
            }
        }

        /// <summary>
        /// Only marks the need on the model; the fetch itself happens when the model reports
        /// WaitToFetchMore and WaitToFetchMore runs.
        /// </summary>
        private void SetNeedToFetchMore()
        {
            if (this.UsingMoreInfoItem)
            {
                if (this.ItemsSource != null)
                {
                    TBPageListBoxModel tempModel = this.ItemsSource as TBPageListBoxModel;
                    if (tempModel != null)
                    {
                        tempModel.SetNeedToFetchMore();
                    }                
                }
            }
        }


        /// <summary>
        /// While scrolling nothing is fetched; the call is retried from OnScrollingStateChanged.
        /// </summary>
        private void WaitToFetchMore()
        {
            if (this.UsingMoreInfoItem &&
                !this.IsScrolling)
            {
                if (this.ItemsSource != null)
                {
                    TBPageListBoxModel tempModel = this.ItemsSource as TBPageListBoxModel;
                    if (tempModel != null)
                    {
                        tempModel.FetchMore();
                    }
                }
            }
        }

        /// <summary>
        /// Like WaitToFetchMore, but it adds the fetched items to the list. It waits until
        /// scrolling stops, so items are not inserted mid-scroll.
        /// </summary>
        private void WaitToAddListItems()
        {
            if (this.UsingMoreInfoItem &&
                !this.IsScrolling)
            {
                if (this.ItemsSource != null)
                {
                    TBPageListBoxModel tempModel = this.ItemsSource as TBPageListBoxModel;
                    if (tempModel != null)
                    {
                        tempModel.AddListItemData();
                    }
                }
            }
        }

    }
}
