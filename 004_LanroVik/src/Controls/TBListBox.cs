/*
 * A ListBox subclass for Windows Phone that turns scroll-viewer activity into events. It reports
 * when scrolling stops at the bottom, when the user flicks while already at the bottom, and when
 * the user pulls down from the top; that pull drives a two-state refresh status. OnApplyTemplate
 * finds the template's ScrollViewer and hooks flick, VerticalOffset and mouse handlers.
 * ArrangeOverride then runs a one-time setup that listens to the "ScrollStates" visual state
 * group, and those state changes set IsScrolling. RefreshStatus transitions and the end of
 * scrolling are forwarded to an ItemsSource that is a TBListBoxModel whenever UsingRefreshInfoItem
 * is on.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LanroVik.ViewModels;
using LanroVik.Core;
using UIExtensionMethods;
namespace LanroVik.Controls
{
    public class TBListBox :  ListBox
    {
        /// <summary>
        /// State name compared in ScrollingStateChanging; any other state name in the group sets
        /// IsScrolling to false.
        /// </summary>
        const string ScrollingVisualStateName = "Scrolling";
        /// <summary>
        /// Group looked up on the ScrollViewer's first visual child in HookScrollingEvents.
        /// </summary>
        const string ScrollingVisualStateGroupName = "ScrollStates";
        /// <summary>
        /// Backing field, changed only through the private RefreshStatus setter so that transitions
        /// raise their events.
        /// </summary>
        private TBRefreshStatus refreshStatus;
        /// <summary>
        /// The ScrollViewer the ListBoxEx is to use
        /// </summary>
        public ScrollViewer scrollViewer { get; private set; }

        /// <summary>
        /// Cache the items panel as we need use this to recycle items
        /// </summary>
        public Panel panel { get; private set; }

        /// <summary>
        /// is it done already?
        /// </summary>
        protected bool visualTreeCreated = false;

        /// <summary>
        /// cache the scrolling visual state group so we can listen for state changes
        /// </summary>
        private VisualStateGroup scrollViewerVisualStateGroup;

        /// <summary>
        /// The change callback pushes the new value into a TBListBoxModel ItemsSource;
        /// OnItemsSourceChange covers the other direction, giving a newly assigned model the
        /// current value.
        /// </summary>
        public static readonly DependencyProperty UsingRefreshInfoItemProperty =
            DependencyProperty.Register("UsingRefreshInfoItem", typeof(bool), typeof(TBListBox), new PropertyMetadata(false, OnUsingRefreshInfoItemPropertyChanged));
        /// <summary>
        /// Pixels the pointer must travel downward from where it entered the scroll viewer, while
        /// the list is at its top, before the status becomes ReleaseToRefresh.
        /// </summary>
        private const double constScrollToTopOffset = 100;

        /// <summary>
        /// Raised from IsScrollingPropertyChanged after OnScrollingStateChanged has run, for every
        /// accepted change of IsScrolling.
        /// </summary>
        public event EventHandler<TBScrollingStateChangedEventArgs> ScrollingStateChanged;
        public event RoutedEventHandler ScrolledToBottomEvent;
        public event RoutedEventHandler FlickedToBottomEvent;
        /// <summary>
        /// ReleaseToRefreshEvent and CancelReleaseToRefreshEvent come from the RefreshStatus
        /// setter; DidRefreshEvent fires when scrolling stops while the status is ReleaseToRefresh.
        /// </summary>
        public event RoutedEventHandler ReleaseToRefreshEvent;
        public event RoutedEventHandler CancelReleaseToRefreshEvent;
        public event RoutedEventHandler DidRefreshEvent;

        public TBListBox()
        {
            // Every new ItemsSource value is routed to OnItemsSourceChange so a TBListBoxModel
            // receives UsingRefreshInfoItem.
            TBPropertyValueChangedNotify.Create("ItemsSource", this).PropertyValueChanged += TBListBox_PropertyValueChanged;
            Loaded += TBListBox_Loaded;
            Unloaded += TBListBox_Unloaded;
        }
        void TBListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Skipped in the designer; otherwise subscribes to Navigating on the page that is the
            // frame's content at load time.
            if (TBApp.GetInstance().InDesigner)
                return;
            var page = ((PhoneApplicationFrame)System.Windows.Application.Current.RootVisual).Content as PhoneApplicationPage;
            if (page != null)
            {
                page.NavigationService.Navigating += NavigationService_Navigating;
            }
        }
        void NavigationService_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Goes through the internal setter, so if the list was scrolling, stopping here runs
            // OnScrollingStateChanged and may raise ScrolledToBottomEvent or DidRefreshEvent.
            IsScrolling = false;
        }
        #region Private Function 
        void TBListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (TBApp.GetInstance().InDesigner)
                return;
            // Unsubscribes from the page that is current at unload time, which is the same page
            // only if no navigation replaced it in between.
            var page = ((PhoneApplicationFrame)System.Windows.Application.Current.RootVisual).Content as PhoneApplicationPage;
            if (page != null)
            {
                page.NavigationService.Navigating -= NavigationService_Navigating;
            }
        }
        private void TBListBox_PropertyValueChanged(DependencyObject d, PropertyValueChangedEventArgs e)
        {
            OnItemsSourceChange(e);
        }
        /// <summary>
        /// Only a new value that is a TBListBoxModel is updated; null or other collection types are
        /// ignored, and the previous model is left as it was.
        /// </summary>
        protected virtual void OnItemsSourceChange(PropertyValueChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var t = e.NewValue as TBListBoxModel;
                if (t != null)
                {
                    t.UsingRefreshInfoItem = UsingRefreshInfoItem;
                }
            }
        }
        #endregion

        /// <summary>
        /// Side effects occur only for Init→ReleaseToRefresh and ReleaseToRefresh→Init; any other
        /// change is stored silently. Events and model calls run before the field is assigned, so
        /// handlers reading RefreshStatus still see the old value. Example: a 120 px pull raises
        /// ReleaseToRefreshEvent and calls the model's ReleaseToRefresh.
        /// </summary>
        public TBRefreshStatus RefreshStatus
        {
            get { return refreshStatus; }
            private set
            {
                if (value != refreshStatus)
                {
                    if (refreshStatus == TBRefreshStatus.Init && value == TBRefreshStatus.ReleaseToRefresh)
                    {
                        TBLog.WriteLine("scrollViewer_MouseMove ReleaseToRefreshEvent");
                        if (ReleaseToRefreshEvent != null)
                            ReleaseToRefreshEvent(this, null);
                        ReleaseToRefresh();
                    }
                    else if (refreshStatus == TBRefreshStatus.ReleaseToRefresh && value == TBRefreshStatus.Init)
                    {
                        TBLog.WriteLine("scrollViewer_MouseMove CancelReleaseToRefreshEvent");
                        if (CancelReleaseToRefreshEvent != null)
                            CancelReleaseToRefreshEvent(this, null);
                        Init();
                    }
                    refreshStatus = value;
                }
            }

        }
        #region UsingRefreshInfoItem Property

        /// <summary>
        /// Pushes the new flag value into the current ItemsSource when it is a TBListBoxModel.
        /// </summary>
        private static void OnUsingRefreshInfoItemPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            var t = theTarget as TBListBox;
            if (t.ItemsSource != null)
            {
                var t2 = t.ItemsSource as TBListBoxModel;
                if (t2 != null)
                    t2.UsingRefreshInfoItem = (bool)theDependencyPropertyChangedEventArgs.NewValue;
            }
        }

        public bool UsingRefreshInfoItem
        {
            get { return (bool)GetValue(UsingRefreshInfoItemProperty); }
            set { SetValue(UsingRefreshInfoItemProperty, value); }
        }
        #endregion

        #region RefreshInfoItemTemplate Property

        public static readonly DependencyProperty RefreshInfoItemTemplateProperty =
            DependencyProperty.Register("RefreshInfoItemTemplate", typeof(DataTemplate), typeof(TBListBox), null);

        public DataTemplate RefreshInfoItemTemplate
        {
            get { return (DataTemplate)GetValue(RefreshInfoItemTemplateProperty); }
            set { SetValue(RefreshInfoItemTemplateProperty, value); }
        }
        #endregion

        #region InnerMargin Property

        public static readonly DependencyProperty InnerMarginProperty =
            DependencyProperty.Register("InnerMargin", typeof(Thickness), typeof(TBListBox), new PropertyMetadata(new Thickness(), InnerMarginChanged));

        public Thickness InnerMargin
        {
            get { return (Thickness)GetValue(InnerMarginProperty); }
            set { SetValue(InnerMarginProperty, value); }
        }
        #endregion

        /// <summary>
        /// If a container currently carries the last-item padding, its bottom is recomputed from
        /// the saved original margin; then the new margin is applied to the scroll content.
        /// </summary>
        private static void InnerMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TBListBox listBox = (TBListBox)d;

            if (listBox.lastElement != null)
                listBox.UpdateLastItemMargin();

            listBox.UpdateInnerMargin();
        }
        private void UpdateInnerMargin()
        {
            if (scrollViewer != null)
            {
                // The ScrollViewer's content, which is whatever the template places inside it,
                // receives InnerMargin as its margin.
                var contents = (FrameworkElement)scrollViewer.Content;
                if (contents != null)
                    contents.Margin = InnerMargin;
            }
        }
        /// <summary>
        /// The container holding the final item, and its margin before padding was added; restored
        /// when another container takes that role.
        /// </summary>
        private FrameworkElement lastElement;
        private Thickness lastElementMargin;
        /// <summary>
        /// Always computed from the saved margin, so repeated calls do not accumulate. Example:
        /// original bottom 4, InnerMargin top 10 and bottom 20 gives a bottom of 34.
        /// </summary>
        private void UpdateLastItemMargin()
        {
            lastElement.Margin = new Thickness(lastElementMargin.Left, lastElementMargin.Top, lastElementMargin.Right, lastElementMargin.Bottom + InnerMargin.Top + InnerMargin.Bottom);
        }
        #region IsScrolling Property

        public static readonly DependencyProperty IsScrollingProperty =
            DependencyProperty.Register("IsScrolling", typeof(bool), typeof(TBListBox), new PropertyMetadata(false, IsScrollingPropertyChanged));
        /// <summary>
        /// The internal setter raises allowChangesToIsScrolling around SetValue; a change from a
        /// binding, style or any other SetValue is rejected by the change callback.
        /// </summary>
        public bool IsScrolling
        {
            get
            {
                return (bool)GetValue(IsScrollingProperty);
            }

            internal set
            {
                allowChangesToIsScrolling = true;
                SetValue(IsScrollingProperty, value);
                allowChangesToIsScrolling = false;
            }
        }
        private bool allowChangesToIsScrolling;

        // we only allow code to set this property
        private static void IsScrollingPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            TBListBox target = source as TBListBox;

            if (!target.allowChangesToIsScrolling)
            {
                // The revert uses the internal setter, so it re-enters this callback as an allowed
                // change before the exception is thrown.
                target.IsScrolling = (bool)e.OldValue;
                throw new InvalidOperationException("IsScrolling property is read-only");
            }
            TBScrollingStateChangedEventArgs eventArgs =
                new TBScrollingStateChangedEventArgs((bool)e.OldValue, (bool)e.NewValue);

            target.OnScrollingStateChanged(eventArgs);
            var eventHandler = target.ScrollingStateChanged;
            if (eventHandler != null)
                eventHandler(target, eventArgs);
        }
        /// <summary>
        /// Runs only when scrolling stops. Bottom example: ScrollableHeight 800 and VerticalOffset
        /// 799 differ by 1, under 1.5, so ScrolledToBottomEvent fires; content that fits
        /// (ScrollableHeight 0) never fires it. From ReleaseToRefresh, the order is
        /// CancelReleaseToRefreshEvent, model Init, DidRefreshEvent, then model DidRefresh.
        /// </summary>
        protected virtual void OnScrollingStateChanged(TBScrollingStateChangedEventArgs e)
        {
            if (!e.NewValue)
            {
                if (scrollViewer.ScrollableHeight > 0 && Math.Abs(scrollViewer.VerticalOffset - scrollViewer.ScrollableHeight) < 1.5)
                {
                    TBLog.WriteLine("TBListBox----------------------------------ScrolledToBottom");
                    if (ScrolledToBottomEvent != null)
                        ScrolledToBottomEvent(this, null);
                }
                if (RefreshStatus == TBRefreshStatus.ReleaseToRefresh)
                {
                    RefreshStatus = TBRefreshStatus.Init;
                    DidRefresh();
                }
            }
        }

        #endregion
        #region ScrollViewerStyle Property

        /// <summary>
        /// The default is an empty ScrollViewer style; the callback applies changes to the current
        /// scroll viewer and replaces null with an empty style.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerStyleProperty =
            DependencyProperty.Register("ScrollViewerStyle", typeof(Style), typeof(TBListBox),
            new PropertyMetadata(new Style(typeof(ScrollViewer)), ScrollViewerStylePropertyChanged));

        public Style ScrollViewerStyle
        {
            get { return (Style)GetValue(ScrollViewerStyleProperty); }
            set { SetValue(ScrollViewerStyleProperty, value); }
        }

        private static void ScrollViewerStylePropertyChanged(
            DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            TBListBox target = source as TBListBox;

            if (target != null && target.scrollViewer != null)
            {
                target.scrollViewer.Style = e.NewValue != null ?
                    e.NewValue as Style : new Style(typeof(ScrollViewer));
            }
        }
        #endregion

        /// <summary>
        /// Last-item padding is handled only when InnerMargin has a positive top or bottom.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (InnerMargin.Top > 0 || InnerMargin.Bottom > 0)
            {
                // Object equality here is by reference; the container for the final item gets the
                // padding, and any previously padded container is restored first.
                if (Items[Items.Count - 1] == item)
                {
                    if (lastElement != element)
                    {
                        if (lastElement != null)
                            lastElement.Margin = lastElementMargin;

                        lastElement = element as FrameworkElement;
                        lastElementMargin = lastElement.Margin;

                        UpdateLastItemMargin();
                    }
                }
                else if (lastElement == element)
                {
                    lastElement.Margin = lastElementMargin;
                    lastElement = null;
                }
            }
            if (UsingRefreshInfoItem && RefreshInfoItemTemplate != null)
            {
                var t = element as ListBoxItem;
                // Items that are TBListItemData flagged isRefreshInfoItem get
                // RefreshInfoItemTemplate and ignore touches.
                if (item != null && item is TBListItemData)
                {
                    if ((item as TBListItemData).isRefreshInfoItem)
                    {
                        t.ContentTemplate = RefreshInfoItemTemplate;
                        t.IsHitTestVisible = false;
                    }
                    else
                    {
                        // Re-enables hit testing so that a container which earlier showed the info
                        // item can be tapped again.
                        t.IsHitTestVisible = true;
                    }
                }
            }
        }

        public override void OnApplyTemplate()
        {
            // Removes handlers from the previous scroll viewer and clears visualTreeCreated, so
            // the next arrange pass hooks the new template's visual states.
            UnhookScrollingEvents();

            if (scrollViewer != null)
            {
                GestureListener gestureListener = GestureService.GetGestureListener(scrollViewer);
                gestureListener.Flick -= listener_Flick;
            }
            scrollViewer = null;
            visualTreeCreated = false;
            base.OnApplyTemplate();
            // Template part name; if it is missing, no scroll handlers are hooked and the list
            // behaves as a plain ListBox.
            scrollViewer = GetTemplateChild("ScrollViewer") as ScrollViewer;

            if (scrollViewer != null)
            {
                if (ScrollViewerStyle != null)
                {
                    scrollViewer.Style = ScrollViewerStyle;
                }
                GestureListener gestureListener = GestureService.GetGestureListener(scrollViewer);
                gestureListener.Flick += new EventHandler<FlickGestureEventArgs>(listener_Flick);
                TBPropertyValueChangedNotify.Create("VerticalOffset", scrollViewer).PropertyValueChanged += TBListBox_ScrollViewerVerticalOffsetPropertyValueChanged;
                scrollViewer.MouseEnter += new MouseEventHandler(scrollViewer_MouseEnter);
                scrollViewer.MouseMove+=new MouseEventHandler(scrollViewer_MouseMove);
                scrollViewer.MouseLeave+=new MouseEventHandler(scrollViewer_MouseLeave);
                // Arms pull detection, so mouse moves can drive RefreshStatus until the vertical
                // offset changes.
                ScrollToTop = true;
            }
        }
        void listener_Flick(object sender, FlickGestureEventArgs e)
        {
            // Requires a vertical flick with negative vertical velocity while the offset is
            // already within 1.5 px of the end of scrollable content.
            if (e.Direction == System.Windows.Controls.Orientation.Vertical && e.VerticalVelocity < 0 && scrollViewer.ScrollableHeight > 0 && Math.Abs(scrollViewer.VerticalOffset - scrollViewer.ScrollableHeight) < 1.5)
            {
                TBLog.WriteLine("TBListBox----------------------------------FlickedToBottom");
                if (FlickedToBottomEvent != null)
                    FlickedToBottomEvent(this, null);
            }
        }
        /// <summary>
        /// Arrange and complete the visaul set up
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arrange runs on every layout pass, but CompleteVisualSetup exits early once
            // visualTreeCreated is set.
            Size size = base.ArrangeOverride(finalSize);

            CompleteVisualSetup();

            return size;
        }
        /// <summary>
        /// Detect the different visaul states
        /// </summary>
        protected virtual void CompleteVisualSetup()
        {
            if (visualTreeCreated)
            {
                return;
            }

            HookScrollingEvents();

            if (scrollViewer != null)
            {
                // Caches the first StackPanel descendant, or else the first
                // VirtualizingStackPanel; panel stays null if neither is found.
                panel = scrollViewer.GetVisualDescendents<StackPanel>(true).FirstOrDefault();
                if (panel == null)
                {
                    panel = scrollViewer.GetVisualDescendents<VirtualizingStackPanel>(true).FirstOrDefault();
                }
            }

            // Set even when HookScrollingEvents found no group, so the lookup is not repeated
            // until the template is reapplied.
            visualTreeCreated = true;
        }
        /// <summary>
        /// Set up scrolling visaul state handling
        /// </summary>
        protected void HookScrollingEvents()
        {
            if (DesignerProperties.IsInDesignTool)
            {
                return;
            }

            FrameworkElement child = null;
            // Any exception from the lookup is swallowed; with no child, IsScrolling is never
            // driven by visual states.
            try
            {
                child = scrollViewer.GetVisualChild(0);
            }
            catch { }

            if (child == null)
            {
                return;
            }

            scrollViewerVisualStateGroup = child.GetVisualStateGroup(ScrollingVisualStateGroupName);

            if (scrollViewerVisualStateGroup != null)
            {
                // CurrentStateChanging fires as a transition begins, so IsScrolling changes before
                // the state animation completes.
                scrollViewerVisualStateGroup.CurrentStateChanging += ScrollingStateChanging;
            }
        }

        /// <summary>
        /// Scrolling state has changed
        /// </summary>
        private void ScrollingStateChanging(object sender, VisualStateChangedEventArgs e)
        {
            IsScrolling = e.NewState.Name == ScrollingVisualStateName;
        }

        /// <summary>
        /// Remove scrolling visaul state event listener
        /// </summary>
        private void UnhookScrollingEvents()
        {
            if (DesignerProperties.IsInDesignTool)
            {
                return;
            }

            if (scrollViewerVisualStateGroup != null)
            {
                scrollViewerVisualStateGroup.CurrentStateChanging -= ScrollingStateChanging;
            }
        }

        /// <summary>
        /// Pointer position relative to the scroll viewer when it entered; the baseline for the
        /// pull distance.
        /// </summary>
        Point mouseEnter;
        private void scrollViewer_MouseEnter(object sender, MouseEventArgs e)
        {

            mouseEnter = e.GetPosition(scrollViewer);
            // Each new contact starts the pull distance from zero.
            scrollToTopOffset = 0;
                
        }

        private void scrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            scrollToTopOffset = 0;
        }
        double scrollToTopOffset;
        bool scrollToTop;
        /// <summary>
        /// Acts only while scrollToTop is true. Example: entry Y 50 and move to Y 170 give 120,
        /// over 100, so ReleaseToRefresh; moving back to Y 140 gives 90, so Init and
        /// CancelReleaseToRefreshEvent.
        /// </summary>
        private void scrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if (scrollToTop)
            {
                scrollToTopOffset = e.GetPosition(scrollViewer).Y - mouseEnter.Y;
                if(scrollToTopOffset > constScrollToTopOffset){
                    RefreshStatus = TBRefreshStatus.ReleaseToRefresh;
                }
                else
                {
                    RefreshStatus = TBRefreshStatus.Init;
                }
            }
        }

        /// <summary>
        /// True while the vertical offset is under 2; setting it to true resets the pull distance.
        /// </summary>
        private bool ScrollToTop
        {
            get
            {
                return scrollToTop;
            }
            set{
                    if (value != scrollToTop)
                    {
                        scrollToTop = value;
                        if (scrollViewer != null && scrollToTop)
                        {
                            scrollToTopOffset = 0;
                        }
                    }
            }
        }

        /// <summary>
        /// Every offset change resets the status to Init, which raises the cancel event if a pull
        /// was armed. Only offsets under 2 re-enable pull detection.
        /// </summary>
        private void TBListBox_ScrollViewerVerticalOffsetPropertyValueChanged(DependencyObject d, PropertyValueChangedEventArgs e)
        {
            double value = (double)e.NewValue;
            if (value < 2)
            {
                ScrollToTop = true;
                RefreshStatus = TBRefreshStatus.Init;
            }
            else
            {
                ScrollToTop = false;
                RefreshStatus = TBRefreshStatus.Init;
            }
        }
        /// <summary>
        /// Model calls are made only when UsingRefreshInfoItem is on and ItemsSource is a
        /// TBListBoxModel; otherwise these three helpers do nothing to the model.
        /// </summary>
        void Init()
        {
            if (UsingRefreshInfoItem)
            {
                if (ItemsSource != null)
                {
                    var t = ItemsSource as TBListBoxModel;
                    if (t != null)
                        t.Init();
                }
            }
        }
        void ReleaseToRefresh()
        {
            if (UsingRefreshInfoItem)
            {
                if (ItemsSource != null)
                {
                    var t = ItemsSource as TBListBoxModel;
                    if (t != null)
                        t.ReleaseToRefresh();
                }
            }
        }
        void DidRefresh()
        {
            // DidRefreshEvent is raised regardless of UsingRefreshInfoItem; only the model call
            // depends on it.
            if (DidRefreshEvent != null)
                DidRefreshEvent(this, null);
            if (UsingRefreshInfoItem)
            {
                if (ItemsSource != null)
                {
                    var t = ItemsSource as TBListBoxModel;
                    if (t != null)
                        t.DidRefresh();
                }
            }
        }
    }
}
