using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace LanroVik.Controls
{
    /// <summary>
    /// Grouped list. ItemsSource holds the groups and each group enumerates its items; they are
    /// shown flattened, a header row per group followed by its item rows. Tapping a header opens
    /// the group view, a list of the groups in a popup. Picking a group there raises
    /// GroupViewClosing; unless a handler cancels it, the view closes and the list scrolls to the
    /// group. Picking a row raises SelectionChanged with the rows' LongListSelectorItems. A header
    /// row shows its group through GroupHeaderTemplate and an item row its item through
    /// ItemTemplate; setting either makes the rows anew.
    /// </summary>
    public class TBPerformanceLongListSelector : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(TBPerformanceLongListSelector), new PropertyMetadata(null, OnItemsSourcePropertyChanged));
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(TBPerformanceLongListSelector), new PropertyMetadata(null, OnItemsSourcePropertyChanged));
        public static readonly DependencyProperty GroupHeaderTemplateProperty =
            DependencyProperty.Register("GroupHeaderTemplate", typeof(DataTemplate), typeof(TBPerformanceLongListSelector), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        private ListBox listBox = new ListBox();
        private ListBox groupView;
        private Popup groupViewPopup = new Popup();

        public event EventHandler<GroupViewOpenedEventArgs> GroupViewOpened;
        public event EventHandler<GroupViewClosingEventArgs> GroupViewClosing;
        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// How an item row shows its item.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// How a header row shows its group.
        /// </summary>
        public DataTemplate GroupHeaderTemplate
        {
            get { return (DataTemplate)GetValue(GroupHeaderTemplateProperty); }
            set { SetValue(GroupHeaderTemplateProperty, value); }
        }

        public TBPerformanceLongListSelector()
        {
            Content = listBox;
            listBox.SelectionChanged += listBox_SelectionChanged;
        }

        void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs(Tuples(e.RemovedItems), Tuples(e.AddedItems)));
            }
        }

        private static IList Tuples(IList rows)
        {
            List<LongListSelectorItem> tuples = new List<LongListSelectorItem>();
            foreach (TemplatedListBoxItem row in rows)
            {
                tuples.Add(row.Tuple);
            }
            return tuples;
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            (theTarget as TBPerformanceLongListSelector).CreateRows();
        }

        private void CreateRows()
        {
            listBox.Items.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            foreach (object group in ItemsSource)
            {
                AddRow(new LongListSelectorItem { ItemType = LongListSelectorItemType.GroupHeader, Group = group }, group);
                foreach (object item in (IEnumerable)group)
                {
                    AddRow(new LongListSelectorItem { ItemType = LongListSelectorItemType.Item, Group = group, Item = item }, item);
                }
            }
        }

        private void AddRow(LongListSelectorItem tuple, object content)
        {
            TemplatedListBoxItem row = new TemplatedListBoxItem { Tuple = tuple, Content = content };
            row.ContentTemplate = tuple.ItemType == LongListSelectorItemType.GroupHeader ? GroupHeaderTemplate : ItemTemplate;
            if (tuple.ItemType == LongListSelectorItemType.GroupHeader)
            {
                row.Tap += (sender, e) => OpenGroupView();
            }
            listBox.Items.Add(row);
        }

        private void OpenGroupView()
        {
            groupView = new ListBox { ItemsSource = ItemsSource };
            groupView.SelectionChanged += groupView_SelectionChanged;
            groupViewPopup.Child = groupView;
            groupViewPopup.IsOpen = true;
            SafeRaise.Raise(GroupViewOpened, this, () => new GroupViewOpenedEventArgs(groupView));
        }

        void groupView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GroupViewClosingEventArgs args = new GroupViewClosingEventArgs(groupView, groupView.SelectedItem);
            SafeRaise.Raise(GroupViewClosing, this, () => args);
            if (!args.Cancel)
            {
                CloseGroupView();
                ScrollToGroup(args.SelectedGroup);
            }
        }

        public void CloseGroupView()
        {
            groupViewPopup.IsOpen = false;
        }

        /// <summary>
        /// Brings the group's header row into view; a group the list does not hold is ignored.
        /// </summary>
        public void ScrollToGroup(object group)
        {
            foreach (TemplatedListBoxItem row in listBox.Items)
            {
                if (row.Tuple.ItemType == LongListSelectorItemType.GroupHeader && row.Tuple.Group == group)
                {
                    listBox.ScrollIntoView(row);
                    return;
                }
            }
        }
    }
}
