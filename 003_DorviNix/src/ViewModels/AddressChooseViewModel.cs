/*
 * View model for the region picker. It builds a group list model for the chosen levels and a paged
 * item list model, and the constructor creates four commands that each drop their argument and
 * call a private handler. The constructor also points both the previous-selection field and
 * selectedItem at the first group entry, so that list must be non-empty when the model is built.
 * updateItemList refills the item list for one division in a fixed order: reset, set the code,
 * then fetch the first page. The two selected-item properties notify bindings on every set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class AddressChooseViewModel : TMViewModelBase
    {

        /// <summary>
        /// Backing field for LocationGroupListBoxItem; no change notification is ever raised for
        /// it.
        /// </summary>
        private object locationGroupListBoxItem;
        /// <summary>
        /// 省市区类型列表项
        /// </summary>
        public LocationGroupListBoxModel GroupModel
        {
            get;
            set;
        }
        /// <summary>
        /// 某省市区列表项
        /// </summary>
        public LocationItemPageListBoxModel ItemModel { get; private set; }
        /// <summary>
        /// 选择的省市区类型列表项
        /// </summary>
        public object LocationGroupListBoxItem
        {
            get { return this.locationGroupListBoxItem; }
            // Stores the value only when the reference differs and raises no PropertyChanged, so
            // bindings are not told of the new value.
            set
            {
                if (this.locationGroupListBoxItem != value)
                {
                    this.locationGroupListBoxItem = value;
                }
            }
        }
        /// <summary>
        /// 地区选择事件
        /// </summary>
        public IActionCommand locationGroupListBoxSelectionChanged { get; private set; }
        /// <summary>
        /// 选择项确定事件
        /// </summary>
        public IActionCommand locationItemListBoxSelectionChanged { get; private set; }

        /// <summary>
        /// 列表加载
        /// </summary>
        public IActionCommand locationItemListBoxLoadedCommand
        {
            get;
            private set;
        }

        public IActionCommand locationItemListBoxTapCommand
        {
            get;
            private set;
        }

        public AddressChooseViewModel()
        {
            GroupModel = new LocationGroupListBoxModel();
            ItemModel = new LocationItemPageListBoxModel(false);
            // Each command ignores its parameter o, so the bound control's argument never reaches
            // the handlers.
            this.locationGroupListBoxSelectionChanged
                       = new ActionCommand<object>(
                           o => LocationGroupListSelectionChanged());
            this.locationItemListBoxSelectionChanged
                      = new ActionCommand<object>(
                          o => LocationItemListSelectionChanged());
            this.locationItemListBoxLoadedCommand
                      = new ActionCommand<object>(
                          o => LocationItemListBoxLoad());

            this.locationItemListBoxTapCommand
                      = new ActionCommand<object>(
                          o => LocationItemListBoxTap());


            // Indexing [0] needs the group list model to start with at least one entry; an empty
            // list throws here.
            this.groupListSelectedItemPre = GroupModel.LocationGroupList[0];//默认为全国

            //表示当前选择的是省内的哪个具体省级
            this.selectedItem = GroupModel.LocationGroupList[0];
        }

        private void LocationGroupListSelectionChanged()
        {

        }
        /// <summary>
        /// 省市区确定事件
        /// </summary>
        private void LocationItemListSelectionChanged()
        {

        }

        private void LocationItemListBoxLoad()
        {

        }

        private void LocationItemListBoxTap()
        {

        }

        #region override method
        public override void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            if (context != null)//通过点击进入
            {
                if (context.NavigationMode == System.Windows.Navigation.NavigationMode.New)
                {
                    if (context.Parameters == null)
                    {
                        return;
                    }
                }
            }
        }
        #endregion

        private void updateItemList(string divisionCode)
        {
            // A null code is ignored and leaves the list as it was, while an empty string still
            // goes through reset and fetch. ResetData runs before the division code is set, so
            // FirstFetchData queries with the new code.
            if (divisionCode != null)
            {
                ItemModel.ResetData();
                ItemModel.division.SetDivisionCode(divisionCode);
                ItemModel.FirstFetchData();
            }
        }


        #region
        private LocationItemListItemData locationGroupSelectedItem;
        public LocationItemListItemData LocationGroupSelectedItem
        {
            get { return this.locationGroupSelectedItem; }
            // Assigns and raises PropertyChanged on every set, even when the same object is
            // assigned again.
            set
            {
                locationGroupSelectedItem = value;
                this.RaisePropertyChanged("LocationGroupSelectedItem");
            }
        }

        private LocationItemListItemData locationItemSelectedItem;
        public LocationItemListItemData LocationItemSelectedItem
        {
            get { return this.locationItemSelectedItem; }
            // Same pattern: always stores the value and notifies, with no equality check.
            set
            {
                locationItemSelectedItem = value;
                this.RaisePropertyChanged("LocationItemSelectedItem");
            }
        }

        /// <summary>
        /// 省市区类型选择处理
        /// </summary>
        private object groupListSelectedItemPre = null;
        /// <summary>
        /// The constructor sets both this field and groupListSelectedItemPre, declared above with a
        /// null initializer, to the first group entry.
        /// </summary>
        LocationItemListItemData selectedItem;
        LocationItemListItemData selecteItem;
        #endregion

        #region override method


        protected override void DataBind(string m)
        {
        }

        protected override void GetDataCompleted(string method)
        {
        }

        #endregion
    }
}
