// Stand-in for the Windows Phone runtime and its toolkit, not the real thing: Panorama, Pivot,
// LongListSelector, MultiselectList, PerformanceProgressBar, gestures, tilt and the WebBrowser
// (which records its Source and raises Navigating/Navigated without loading anything).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    /// <summary>Base of Panorama and Pivot: items are the pages of the control, one selected.</summary>
    public abstract class TemplatedItemsControl<T> : Selector where T : ContentControl, new()
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(TemplatedItemsControl<T>), null);
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(TemplatedItemsControl<T>), null);
        public static readonly DependencyProperty TitleTemplateProperty = DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(TemplatedItemsControl<T>), null);

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public DataTemplate HeaderTemplate { get { return (DataTemplate)GetValue(HeaderTemplateProperty); } set { SetValue(HeaderTemplateProperty, value); } }
        public DataTemplate TitleTemplate { get { return (DataTemplate)GetValue(TitleTemplateProperty); } set { SetValue(TitleTemplateProperty, value); } }

        protected override DependencyObject GetContainerForItemOverride() { return new T(); }
        protected override bool IsItemItsOwnContainerOverride(object item) { return item is T; }

        /// <summary>The first item is selected as soon as there is one, as on the phone.</summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
        }
    }

    public class Panorama : TemplatedItemsControl<PanoramaItem>
    {
        public static readonly DependencyProperty DefaultItemProperty = DependencyProperty.Register("DefaultItem", typeof(object), typeof(Panorama), null);
        public object DefaultItem { get { return GetValue(DefaultItemProperty); } set { SetValue(DefaultItemProperty, value); if (value != null) SelectedItem = value; } }
    }

    public class PanoramaItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(PanoramaItem), null);
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PanoramaItem), null);
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public DataTemplate HeaderTemplate { get; set; }
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
    }

    public class Pivot : TemplatedItemsControl<PivotItem>
    {
        public event EventHandler<PivotItemEventArgs> LoadingPivotItem;
        public event EventHandler<PivotItemEventArgs> LoadedPivotItem;
        /// <summary>
        /// The Unloading and Unloaded events are declared but never raised here. The phone raises
        /// them for the item being left.
        /// </summary>
        public event EventHandler<PivotItemEventArgs> UnloadingPivotItem;
        public event EventHandler<PivotItemEventArgs> UnloadedPivotItem;

        /// <summary>
        /// Loading and Loaded fire back to back here, with no transition between them as on the
        /// phone.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var item = (SelectedIndex >= 0 ? ItemContainerGenerator.ContainerFromIndex(SelectedIndex) : null) as PivotItem;
            if (item == null) return;
            var a = new PivotItemEventArgs(item);
            var h1 = LoadingPivotItem; if (h1 != null) h1(this, a);
            var h2 = LoadedPivotItem; if (h2 != null) h2(this, a);
        }
    }

    /// <summary>A header that is an element is part of the tree; a tap on it selects the item.</summary>
    public class PivotItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(PivotItem), new PropertyMetadata(OnHeaderChanged));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }

        internal override IEnumerable<UIElement> LogicalChildren { get { return (Header is UIElement ? new[] { (UIElement)Header } : new UIElement[0]).Concat(base.LogicalChildren); } }

        private static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement.Orphan(d, e.OldValue);
            FrameworkElement.Adopt(d, e.NewValue);
        }

        /// <summary>A tap on (or inside) the header selects this item in its pivot.</summary>
        protected override void OnTap(System.Windows.Input.GestureEventArgs e)
        {
            for (var fe = e.OriginalSource as FrameworkElement; fe != null && fe != this; fe = fe.Parent as FrameworkElement)
            {
                if (!ReferenceEquals(fe, Header)) continue;
                var pivot = Parent as Pivot;
                if (pivot != null) pivot.SelectedItem = this;
                return;
            }
        }
    }

    public class PivotItemEventArgs : EventArgs
    {
        public PivotItemEventArgs(PivotItem item) { Item = item; }
        public PivotItem Item { get; private set; }
    }

    public class GroupViewOpenedEventArgs : EventArgs
    {
        internal GroupViewOpenedEventArgs(ItemsControl itemsControl) { ItemsControl = itemsControl; }
        public ItemsControl ItemsControl { get; private set; }
    }

    public class GroupViewClosingEventArgs : CancelEventArgs
    {
        internal GroupViewClosingEventArgs(ItemsControl itemsControl, object selectedGroup) { ItemsControl = itemsControl; SelectedGroup = selectedGroup; }
        public ItemsControl ItemsControl { get; private set; }
        public object SelectedGroup { get; private set; }
    }

    /// <summary>The toolkit's grouped list (the older API the code uses): items, selection, a group view.</summary>
    public class LongListSelector : Selector
    {
        public static readonly DependencyProperty IsFlatListProperty = DependencyProperty.Register("IsFlatList", typeof(bool), typeof(LongListSelector), null);
        private ItemsControl groupView;

        public bool IsFlatList { get { return (bool)GetValue(IsFlatListProperty); } set { SetValue(IsFlatListProperty, value); } }
        public DataTemplate GroupHeaderTemplate { get; set; }
        public DataTemplate GroupItemTemplate { get; set; }
        public DataTemplate GroupFooterTemplate { get; set; }
        public DataTemplate ListHeaderTemplate { get; set; }
        public DataTemplate ListFooterTemplate { get; set; }
        public object ListHeader { get; set; }
        public object ListFooter { get; set; }
        public bool IsBouncy { get; set; }
        /// <summary>
        /// This is always false. ScrollingStarted, ScrollingCompleted, Link and Unlink are never
        /// raised, because this list neither scrolls nor realizes item containers as the toolkit's
        /// does.
        /// </summary>
        public bool IsScrolling { get { return false; } }

        public event EventHandler<GroupViewOpenedEventArgs> GroupViewOpened;
        public event EventHandler<GroupViewClosingEventArgs> GroupViewClosing;
        public event EventHandler ScrollingStarted;
        public event EventHandler ScrollingCompleted;
        public event EventHandler<LinkUnlinkEventArgs> Link;
        public event EventHandler<LinkUnlinkEventArgs> Unlink;

        /// <summary>Shows the group picker: an ItemsControl over the groups (host: the user taps a group header).</summary>
        public void OpenGroupView()
        {
            groupView = new ItemsControl { ItemsSource = ItemsSource };
            var h = GroupViewOpened;
            if (h != null) h(this, new GroupViewOpenedEventArgs(groupView));
        }

        /// <summary>Host: picks a group in the open group view.</summary>
        public void ChooseGroup(object group)
        {
            var e = new GroupViewClosingEventArgs(groupView, group);
            var h = GroupViewClosing;
            if (h != null) h(this, e);
            if (!e.Cancel) { CloseGroupView(); ScrollToGroup(group); }
        }

        public void CloseGroupView() { groupView = null; }
        /// <summary>
        /// ScrollToGroup, ScrollTo and AnimateTo do nothing in this stub, so the view never moves.
        /// </summary>
        public void ScrollToGroup(object group) { }
        public void ScrollTo(object item) { }
        public void AnimateTo(object item) { }
        /// <summary>
        /// This always returns an empty list here, where the toolkit returns the items currently on
        /// screen.
        /// </summary>
        public ICollection<object> GetItemsInView() { return new List<object>(); }
    }

    public class LinkUnlinkEventArgs : EventArgs
    {
        public ContentPresenter ContentPresenter { get; internal set; }
    }

    /// <summary>A list whose items can be ticked (IsSelectionEnabled); SelectedItems holds the ticked ones.</summary>
    public class MultiselectList : ItemsControl
    {
        public static readonly DependencyProperty IsSelectionEnabledProperty = DependencyProperty.Register("IsSelectionEnabled", typeof(bool), typeof(MultiselectList), new PropertyMetadata(false, OnIsSelectionEnabledChanged));
        private readonly List<object> selected = new List<object>();

        public bool IsSelectionEnabled { get { return (bool)GetValue(IsSelectionEnabledProperty); } set { SetValue(IsSelectionEnabledProperty, value); } }
        public IList SelectedItems { get { return selected; } }
        public DataTemplate ItemInfoTemplate { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;
        public event DependencyPropertyChangedEventHandler IsSelectionEnabledChanged;

        /// <summary>Host: ticks or unticks an item.</summary>
        public void SetItemSelected(object item, bool isSelected)
        {
            bool has = selected.Contains(item);
            if (has == isSelected) return;
            if (isSelected) selected.Add(item); else selected.Remove(item);
            if (isSelected && !IsSelectionEnabled) IsSelectionEnabled = true;
            var h = SelectionChanged;
            if (h != null)
                h(this, new SelectionChangedEventArgs(isSelected ? new List<object>() : new List<object> { item }, isSelected ? new List<object> { item } : new List<object>()) { OriginalSource = this });
            if (!isSelected && selected.Count == 0 && IsSelectionEnabled) IsSelectionEnabled = false;
        }

        protected override DependencyObject GetContainerForItemOverride() { return new MultiselectItem(); }

        /// <summary>As the toolkit's list: ticked items that leave the list are unticked (SelectionChanged).</summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var removed = selected.Where(o => !Items.Contains(o)).ToList();
            if (removed.Count == 0) return;
            foreach (object o in removed) selected.Remove(o);
            var h = SelectionChanged;
            if (h != null) h(this, new SelectionChangedEventArgs(removed, new List<object>()) { OriginalSource = this });
        }

        private static void OnIsSelectionEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var l = (MultiselectList)d;
            if (!(bool)e.NewValue && l.selected.Count > 0)
            {
                var removed = l.selected.ToList();
                l.selected.Clear();
                var sc = l.SelectionChanged;
                if (sc != null) sc(l, new SelectionChangedEventArgs(removed, new List<object>()) { OriginalSource = l });
            }
            var h = l.IsSelectionEnabledChanged;
            if (h != null) h(l, e);
        }
    }

    public class MultiselectItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(MultiselectItem), null);
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }
    }

    public class ListPicker : Selector
    {
        public object Header { get; set; }
        public DataTemplate FullModeItemTemplate { get; set; }
        public string FullModeHeader { get; set; }
    }

    public class PerformanceProgressBar : ProgressBar
    {
        public static readonly DependencyProperty ActualIsIndeterminateProperty = DependencyProperty.Register("ActualIsIndeterminate", typeof(bool), typeof(PerformanceProgressBar), null);
        public bool ActualIsIndeterminate { get { return IsIndeterminate; } }
    }

    /// <summary>
    /// This only stores the attached values; unlike the toolkit, no tilt animation ever runs.
    /// </summary>
    public static class TiltEffect
    {
        public static readonly DependencyProperty IsTiltEnabledProperty = DependencyProperty.RegisterAttached("IsTiltEnabled", typeof(bool), typeof(TiltEffect), null);
        public static readonly DependencyProperty SuppressTiltProperty = DependencyProperty.RegisterAttached("SuppressTilt", typeof(bool), typeof(TiltEffect), null);
        public static readonly List<Type> TiltableItems = new List<Type> { typeof(ButtonBase), typeof(ListBoxItem) };
        public static bool GetIsTiltEnabled(DependencyObject source) { return (bool)source.GetValue(IsTiltEnabledProperty); }
        public static void SetIsTiltEnabled(DependencyObject source, bool value) { source.SetValue(IsTiltEnabledProperty, value); }
        public static bool GetSuppressTilt(DependencyObject source) { return (bool)source.GetValue(SuppressTiltProperty); }
        public static void SetSuppressTilt(DependencyObject source, bool value) { source.SetValue(SuppressTiltProperty, value); }
    }

    // --- gestures (toolkit GestureService); the host raises them through GestureListener.Raise* ---

    public class GestureEventArgs : EventArgs
    {
        public bool Handled { get; set; }
        public object OriginalSource { get; internal set; }
        /// <summary>
        /// This always returns (0,0) here. The toolkit gives the touch point relative to the given
        /// element.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) { return new Point(); }
    }

    public class FlickGestureEventArgs : GestureEventArgs
    {
        public FlickGestureEventArgs(Orientation direction, double horizontalVelocity, double verticalVelocity)
        {
            Direction = direction; HorizontalVelocity = horizontalVelocity; VerticalVelocity = verticalVelocity;
        }
        public Orientation Direction { get; private set; }
        public double HorizontalVelocity { get; private set; }
        public double VerticalVelocity { get; private set; }
        public double Angle { get { return Math.Atan2(VerticalVelocity, HorizontalVelocity) * 180 / Math.PI; } }
    }

    public class DragStartedGestureEventArgs : GestureEventArgs
    {
        public DragStartedGestureEventArgs(Orientation direction) { Direction = direction; }
        public Orientation Direction { get; private set; }
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public DragDeltaGestureEventArgs(Orientation direction, double horizontalChange, double verticalChange)
        {
            Direction = direction; HorizontalChange = horizontalChange; VerticalChange = verticalChange;
        }
        public Orientation Direction { get; private set; }
        public double HorizontalChange { get; private set; }
        public double VerticalChange { get; private set; }
    }

    public class DragCompletedGestureEventArgs : GestureEventArgs
    {
        public DragCompletedGestureEventArgs(Orientation direction, double horizontalChange, double verticalChange)
        {
            Direction = direction; HorizontalChange = horizontalChange; VerticalChange = verticalChange;
        }
        public Orientation Direction { get; private set; }
        public double HorizontalChange { get; private set; }
        public double VerticalChange { get; private set; }
        public double HorizontalVelocity { get; set; }
        public double VerticalVelocity { get; set; }
    }

    public class GestureListener
    {
        /// <summary>
        /// DoubleTap and Hold have no Raise method, so they never fire in this stub.
        /// </summary>
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;
        public event EventHandler<FlickGestureEventArgs> Flick;
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;

        internal DependencyObject Owner { get; set; }

        /// <summary>Host: a flick on the element.</summary>
        public void RaiseFlick(FlickGestureEventArgs e) { e.OriginalSource = Owner; var h = Flick; if (h != null) h(Owner, e); }
        public void RaiseTap() { var h = Tap; if (h != null) h(Owner, new GestureEventArgs { OriginalSource = Owner }); }
        public void RaiseDragStarted(DragStartedGestureEventArgs e) { e.OriginalSource = Owner; var h = DragStarted; if (h != null) h(Owner, e); }
        public void RaiseDragDelta(DragDeltaGestureEventArgs e) { e.OriginalSource = Owner; var h = DragDelta; if (h != null) h(Owner, e); }
        public void RaiseDragCompleted(DragCompletedGestureEventArgs e) { e.OriginalSource = Owner; var h = DragCompleted; if (h != null) h(Owner, e); }
    }

    public static class GestureService
    {
        private static readonly DependencyProperty GestureListenerProperty = DependencyProperty.RegisterAttached("GestureListener", typeof(GestureListener), typeof(GestureService), null);

        /// <summary>The element's listener, made on first use (an element-less listener for null, that never fires).</summary>
        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            if (obj == null) return new GestureListener();
            var l = (GestureListener)obj.GetValue(GestureListenerProperty);
            if (l == null)
            {
                l = new GestureListener { Owner = obj };
                obj.SetValue(GestureListenerProperty, l);
            }
            return l;
        }

        internal static GestureListener Peek(DependencyObject obj)
        {
            return obj == null ? null : (GestureListener)obj.GetValue(GestureListenerProperty);
        }
    }

    public class NavigatingEventArgs : CancelEventArgs
    {
        public NavigatingEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    public class ScriptNotifyEventArgs : EventArgs
    {
        public ScriptNotifyEventArgs(string value) { Value = value; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// Loads nothing: setting Source (or Navigate) raises Navigating, which the page may cancel; otherwise
    /// the Source is recorded and Navigated / LoadCompleted follow from the dispatcher queue.
    /// </summary>
    public sealed class WebBrowser : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(WebBrowser), new PropertyMetadata(OnSourceChanged));
        public static readonly DependencyProperty IsScriptEnabledProperty = DependencyProperty.Register("IsScriptEnabled", typeof(bool), typeof(WebBrowser), null);
        private bool settingSource;
        private string html;

        public Uri Source { get { return (Uri)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public bool IsScriptEnabled { get { return (bool)GetValue(IsScriptEnabledProperty); } set { SetValue(IsScriptEnabledProperty, value); } }
        public bool IsGeolocationEnabled { get; set; }
        public Uri BaseUri { get; set; }
        public bool CanGoBack { get { return history.Count > 1; } }
        /// <summary>
        /// This stub keeps no forward history: CanGoForward is always false and GoForward does
        /// nothing, unlike the real control.
        /// </summary>
        public bool CanGoForward { get { return false; } }

        private readonly List<Uri> history = new List<Uri>();

        /// <summary>Host hook: every Uri the browser went to, oldest first.</summary>
        public IList<Uri> History { get { return history.ToArray(); } }

        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationEventArgs> LoadCompleted;
        /// <summary>
        /// NavigationFailed and ScriptNotify are never raised here, since nothing is loaded or run.
        /// </summary>
        public event NavigationFailedEventHandler NavigationFailed;
        public event EventHandler<ScriptNotifyEventArgs> ScriptNotify;

        public void Navigate(Uri uri) { Source = uri; }

        public void NavigateToString(string content)
        {
            html = content;
            Go(new Uri("about:blank"));
        }

        /// <summary>
        /// This returns the last string given to NavigateToString, or an empty string. The real
        /// control returns the markup of the page actually shown.
        /// </summary>
        public string SaveToString() { return html ?? ""; }

        /// <summary>
        /// This runs nothing and returns null. The real control runs the named script inside the
        /// shown page.
        /// </summary>
        public object InvokeScript(string scriptName, params string[] args) { return null; }

        public void GoBack()
        {
            if (history.Count < 2) return;
            history.RemoveAt(history.Count - 1);
            Uri prev = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            Source = prev;
        }

        public void GoForward() { }

        /// <summary>Host: a link inside the shown page is followed (the page's own Navigating checks run).</summary>
        public void FollowLink(Uri uri) { Source = uri; }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var b = (WebBrowser)d;
            if (b.settingSource || e.NewValue == null) return;
            if (!b.Go((Uri)e.NewValue))
            {
                b.settingSource = true;
                try { b.Source = (Uri)e.OldValue; }
                finally { b.settingSource = false; }
            }
        }

        private bool Go(Uri uri)
        {
            var nav = new NavigatingEventArgs(uri);
            var h = Navigating;
            if (h != null) h(this, nav);
            if (nav.Cancel) return false;
            history.Add(uri);
            Dispatcher.BeginInvoke(() =>
            {
                var args = new NavigationEventArgs(null, uri);
                var n = Navigated; if (n != null) n(this, args);
                var l = LoadCompleted; if (l != null) l(this, args);
            });
            return true;
        }
    }
}
