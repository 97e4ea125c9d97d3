/*
 * Code-behind for the region picker page. The top list (locationGroupListBox) shows the path
 * chosen so far, starting from a default first entry, and the bottom paged list
 * (locationItemListBox) shows the children of the last entry. Tapping a child appends it to the
 * path and selects it in the top list, which reloads the bottom list for that division. Tapping an
 * earlier path entry trims every entry after it. Choosing an entry marked isLeaf sets canBack and
 * runs okButton_Click, which goes back with the chosen item and the joined titles. Save and
 * Restore carry this state across tombstoning, and OnNavigatedTo rebuilds the path from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik;
using LanroVik.Navigation;
using DorviNix.ViewModels;

namespace DorviNix.Views
{
    public partial class AddressChooseView : TMBaseView, LanroVik.MVVM.Contracts.ITombstoneFriendly
    {
        private LocationGroupListBoxModel groupModel;

        private LocationItemPageListBoxModel itemModel;

        /// <summary>
        /// Entry highlighted last in the path list, kept so its highlight can be cleared when
        /// another entry is chosen.
        /// </summary>
        private object groupListSelectedItemPre = null;
        LocationItemListItemData selectedItem;
        int Index;
        /// <summary>
        /// True only after a leaf entry is chosen; okButton_Click refuses to return until then, and
        /// choosing the first entry or a non-leaf resets it.
        /// </summary>
        bool canBack = false;

        public AddressChooseView()
        {
            InitializeComponent();
            groupModel = new LocationGroupListBoxModel();
            locationGroupListBox.DataContext = groupModel.LocationGroupList;
            this.groupListSelectedItemPre = groupModel.LocationGroupList[0];//默认为全国

            //表示当前选择的是省内的哪个具体省级
            this.selectedItem = groupModel.LocationGroupList[0];

            itemModel = new LocationItemPageListBoxModel(false);
            this.locationItemListBox.DataContext = this.itemModel;
            this.itemModel.TBPageListBoxModelStatusChanged += itemModel_TBPageListBoxModelStatusChanged;

            this.Loaded += new RoutedEventHandler(AddressChoosePage_Loaded);
        }
        private void itemModel_TBPageListBoxModelStatusChanged(object sender, LanroVik.ViewModels.TBPageListBoxModelStatusChangedEventArgs e)
        {
            // Every status other than GetDataError returns without action; a fetch error shows a
            // network-problem toast.
            if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.AddingListItems)
            {
                return;
            }
            else if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.WaitToAddListItems ||
                e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.NoMoreData ||
                e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.ExistCacheData)
            {
                return;
            }
            else if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.FinishedAddListItems)
            {
                return;
            }
            else if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.FetchingData)
            {
                return;
            }
            else if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.GetDataError)
            {
                TmDialog t = new TmDialog();
                t.ShowMessageToast("亲，网络连接有问题哦，请稍后再试。");
            }
        }
        #region 自定义方法
        private void AddressChoosePage_Loaded(object sender, RoutedEventArgs e)
        {
            // With exactly one path entry, the list is fetched with whatever division the model
            // was created with. Otherwise, as after the path is rebuilt from saved state, it is
            // reset and reloaded for selecteItem's division.
            if (groupModel.LocationGroupList.Count != 1)
            {
                updateItemList(selecteItem.CategoryID);
                return;
            }
            itemModel.FirstFetchData();
        }
        private void updateItemList(string divisionCode)
        {
            itemModel.ResetData();
            itemModel.division.SetDivisionCode(divisionCode);
            itemModel.FirstFetchData();
        }
        #endregion
        #region group选择/点击操作
        private void locationGroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            this.Index = lb.SelectedIndex;
            if (lb.SelectedItem != null && lb.SelectedItem is LocationItemListItemData)
            {
                LocationItemListItemData item = lb.SelectedItem as LocationItemListItemData;
                // The first entry is the root: every later path entry is removed, and the bottom
                // list reloads with an empty division code. Example: with 4 entries the loop runs
                // for i = 3, 2, 1 and removes the last entry each time, leaving 1.
                if (lb.SelectedIndex == 0)
                {
                    this.canBack = false;
                    for (int i = this.groupModel.LocationGroupList.Count - 1; i > 0; i--)
                    {
                        this.groupModel.LocationGroupList.RemoveAt(this.groupModel.LocationGroupList.Count - 1);
                    }
                    updateItemList(string.Empty);
                    this.locationItemListBox.IsHitTestVisible = true;
                }
                else
                {
                    // A non-leaf entry keeps itself and every entry before it. Example: 4 entries
                    // with the tapped one at pos 1 give leftArr = 4 - 1 - 1 = 2, so the two
                    // trailing entries go. When the entry was just appended as the last one,
                    // leftArr is 0 and nothing is removed.
                    if (item.isLeaf == false)
                    {
                        this.canBack = false;
                        int pos = this.groupModel.LocationGroupList.IndexOf(item);
                        int leftArr = this.groupModel.LocationGroupList.Count - 1 - pos;
                        for (int j = leftArr; j > 0; j--)
                        {
                            this.groupModel.LocationGroupList.RemoveAt(this.groupModel.LocationGroupList.Count - 1);
                        }
                        updateItemList(item.CategoryID);
                        this.locationItemListBox.IsHitTestVisible = true;
                    }
                    else
                    {
                        // A leaf has no children, so the bottom list is emptied and stops taking
                        // taps, and canBack lets okButton_Click return.
                        this.canBack = true;
                        this.itemModel.ResetData();
                        this.locationItemListBox.IsHitTestVisible = false;
                    }
                }
                item.IsHightlighted = true;//选中时变色
                if (this.groupListSelectedItemPre != null && this.groupListSelectedItemPre != lb.SelectedItem && this.groupListSelectedItemPre is LocationItemListItemData)
                {
                    (this.groupListSelectedItemPre as LocationItemListItemData).IsHightlighted = false;//恢复背景色
                }
                this.groupListSelectedItemPre = lb.SelectedItem;
                this.selecteItem = item;
                // Clearing the selection lets the same entry be tapped again. The SelectionChanged
                // this raises reaches this handler with a null SelectedItem, which the check above
                // skips.
                lb.SelectedItem = null;
                bool isLastItem = false;
                // A leaf choice finishes at once by calling okButton_Click with null arguments,
                // which that method does not use.
                if (this.selecteItem == item && item.isLeaf)
                {
                    isLastItem = true;
                }
                if (isLastItem)
                {
                    this.okButton_Click(null, null);
                }
            }
        }
        #endregion
        LocationItemListItemData selecteItem;
        bool loadMore = false;
        ObservableCollection<LocationItemListItemData> groups;
        #region 选择项操作
        private void locationItemListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lbox = sender as ListBox;
            if (lbox.SelectedItem != null && lbox.SelectedItem is LocationItemListItemData)
            {
                LocationItemListItemData item = lbox.SelectedItem as LocationItemListItemData;
                // Appending the child and then selecting it in the path list hands control to
                // locationGroupListBox_SelectionChanged, which loads that child's children or, for
                // a leaf, finishes the selection.
                this.groupModel.LocationGroupList.Add(item);
                this.locationGroupListBox.SelectedItem = item;//触发listbox的selectionChanged事件
                this.selecteItem = item;
                lbox.SelectedItem = null;
            }
        }
        #endregion

        #region 确定/取消按钮点击事件
        /// <summary>
        /// This is a field rather than a local: okButton_Click appends to it on each call, and Save
        /// and Restore keep it across tombstoning, so earlier text stays in front of new titles.
        /// </summary>
        string location = "";
        private void okButton_Click(object sender, EventArgs e)
        {
            if (this.selecteItem != null)
            {
                // Without a leaf at the end of the path, the page stays open and a toast asks for
                // a full selection.
                if (!canBack)
                {
                    LanroVik.Controls.TBMessageToast.Show("请选择完整的省市区组合");
                    return;
                }
                foreach (LocationItemListItemData item in this.groupModel.LocationGroupList)
                {
                    location += item.Title + " ";
                }
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("locationItem", this.selecteItem);
                // The first five characters of the joined titles are dropped before the text is
                // returned; a joined string shorter than five characters makes Remove throw
                // ArgumentOutOfRangeException.
                dic.Add("location", location.Remove(0, 5));

                this.NavigationService.GoBack(dic);
            }
        }
        private void cancelButton_Click(object sender, EventArgs e)
        {
        }
        #endregion
        #region Restore方法
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            LanroVik.Navigation.TBNavigationContext navigationContext = LanroVik.Navigation.CalleVikPage.MyNavigationContext;
            if (navigationContext != null)//通过点击进入
            {
                if (navigationContext.NavigationMode == System.Windows.Navigation.NavigationMode.New)
                {
                    // A new navigation without parameters sets loadMore on its first pass and
                    // returns; one with parameters returns at once.
                    if (navigationContext.Parameters == null)
                    {
                        if (!loadMore)
                        {
                            loadMore = true;
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                // With no navigation context, a second pass (loadMore already set) rebuilds the
                // path from the groups read in Restore. It then drops the entry that sat at index
                // 0 before the append, so only the restored entries remain. The first pass just
                // sets loadMore.
                if (loadMore)
                {
                    foreach (var item in this.groups)
                    {
                        this.groupModel.LocationGroupList.Add(item);
                    }
                    this.groupModel.LocationGroupList.RemoveAt(0);
                    selectedItem = null;
                    return;
                }
                else
                    loadMore = true;
            }
        }
        #endregion
        #region Tombstone
        public void Restore(IDictionary<string, object> pageState)
        {
            if (pageState != null)
            {
                try
                {
                    // isContainNull mirrors what Save wrote, so selecteItem is read only when a
                    // non-null value was stored.
                    if (!bool.Parse(pageState["isContainNull"].ToString()))
                        selecteItem = pageState["selecteItem"] as LocationItemListItemData;
                    selectedItem = pageState["selectedItem"] as LocationItemListItemData;
                    groupListSelectedItemPre = pageState["groupListSelectedItemPre"];
                    canBack = bool.Parse(pageState["canBack"].ToString());
                    location = pageState["location"] as string;
                    Index = int.Parse(pageState["index"].ToString());
                    this.groups = pageState["groupList"] as ObservableCollection<LocationItemListItemData>;
                    // The login check runs only after every key has been read. If any key is
                    // missing or fails to parse, the exception is swallowed, the fields assigned
                    // so far stay set, and the check is skipped.
                    if (!com.norvalia.belrivia.LoginImp.IsLoaded())
                    {
                        this.NavigationService.Navigate("/Views/LoginView.xaml", null);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void Save(IDictionary<string, object> pageState)
        {
            try
            {
                if (this.selecteItem != null)
                {
                    TBTombstoneHelper.SaveVaule(pageState, "selecteItem", selecteItem);
                    TBTombstoneHelper.SaveVaule(pageState, "isContainNull", false);
                }
                else
                {
                    TBTombstoneHelper.SaveVaule(pageState, "isContainNull", true);
                }
                TBTombstoneHelper.SaveVaule(pageState, "selectedItem", selectedItem);
                TBTombstoneHelper.SaveVaule(pageState, "groupListSelectedItemPre", groupListSelectedItemPre);
                TBTombstoneHelper.SaveVaule(pageState, "canBack", canBack);
                TBTombstoneHelper.SaveVaule(pageState, "location", location);
                TBTombstoneHelper.SaveVaule(pageState, "index", Index);

                // These key names must match those read in Restore. The path collection stored
                // under groupList is read back into groups and rebuilt into the list in
                // OnNavigatedTo.
                TBTombstoneHelper.SaveVaule(pageState, "groupList", this.groupModel.LocationGroupList);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
