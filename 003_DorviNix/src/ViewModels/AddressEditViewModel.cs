/*
 * Backs the page that creates or edits a delivery address. Navigation with "type", and optionally
 * "addressItem", fills AddressItemData and the type, deliverID and addressItem fields. Returning
 * from AddressChooseView writes the chosen division into AddressItemData. SaveAddress validates
 * the form, copies it to itemData and calls RunMethod with CREATE_ADDRESS_REQ or
 * MODIFY_ADDRESS_REQ. DataBind builds the request from itemData under that same name, and
 * GetDataCompleted shows a toast and navigates back with isSuccess. Save and Restore keep the
 * navigation-derived state across tombstoning.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.Navigation;
using System.ComponentModel;
using System.Windows.Navigation;
using LanroVik.MVVM.Contracts;
using LanroVik.MVVM;
using com.norvalia.belrivia;
using com.norvalia.communication;
using System.Text.RegularExpressions;


namespace DorviNix.ViewModels
{
    public class AddressEditViewModel : TMViewModelBase
    {
        private PageType pageTitle;

        public PageType PageTitle
        {
            get { return pageTitle; }
            set
            {
                if (value != pageTitle)
                {
                    pageTitle = value;
                    RaisePropertyChanged("PageTitle");
                }
            }
        }
        /// <summary>
        /// The form's bound data. The Back branch of OnNavigatedTo writes into it directly, so it
        /// must already exist from a New navigation or from Restore.
        /// </summary>
        private AddOrEditAddressItemData addressItemData;

        public AddOrEditAddressItemData AddressItemData
        {
            get { return addressItemData; }
            set
            {
                if (value != addressItemData)
                {
                    addressItemData = value;
                    RaisePropertyChanged("AddressItemData");
                }
            }
        }

        /// <summary>
        /// Snapshot of the validated form, set by SaveAddress just before RunMethod; DataBind
        /// builds its request from this field, not from AddressItemData.
        /// </summary>
        private AddOrEditAddressItemData itemData;
        private AddressListItem addressItem;
        private string deliverID;
        /// <summary>
        /// Holds the navigation "type" value. "新增" leads to a create request and "编辑" to a modify
        /// request; any other value makes a valid save do nothing.
        /// </summary>
        private string type;

        public IActionCommand ChooseLocation { get; private set; }

        public IActionCommand SaveAddressCommand { get; private set; }

        public AddressEditViewModel()
        {
            // Opens AddressChooseView with the command parameter as addressItem (null when it is
            // not an AddressListItem) and type "编辑". The chosen location comes back through the
            // Back branch of OnNavigatedTo.
            ChooseLocation = new ActionCommand<object>((o) =>
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                d.Add("addressItem", o as AddressListItem);
                d.Add("type", "编辑");
                TryGoToTargetPage("AddressChooseView", d);
            });

            // The command parameter must be this view model itself; with a null or differently
            // typed parameter the cast yields null and reading AddressItemData throws
            // NullReferenceException.
            SaveAddressCommand = new ActionCommand<object>((o) =>
            {
                SaveAddress((o as AddressEditViewModel).AddressItemData);
            });
        }

        /// <summary>
        /// 对编辑页面的数据进行处理
        /// </summary>
        /// <param name="data"></param>
        private void SaveAddress(AddOrEditAddressItemData data)
        {
            // Does nothing while AddressItemData is null. The checks run in a fixed order, and the
            // first failure shows its single toast and returns, so a form with several bad fields
            // reports only the earliest one.
            if (AddressItemData != null)
            {
                itemData = data;
                if (string.IsNullOrEmpty(itemData.Consignee))
                {
                    Dialog.ShowMessageToast("请填写收货人姓名");
                    return;
                }
                else if (itemData.Consignee.Length < 2 || itemData.Consignee.Length > 15)
                {
                    Dialog.ShowMessageToast("收货人姓名格式不正确");
                    return;
                }
                else if (string.IsNullOrEmpty(itemData.Mobile))
                {
                    Dialog.ShowMessageToast("请输入手机号码");
                    return;
                }
                else if (!Regex.IsMatch(itemData.Mobile, @"^1[3458]\d{9}$", RegexOptions.IgnoreCase))
                {
                    Dialog.ShowMessageToast("请填写正确的手机号码");
                    return;
                }
                else if (string.IsNullOrEmpty(itemData.Post))
                {
                    Dialog.ShowMessageToast("请输入邮编");
                    return;
                }
                else if (!Regex.IsMatch(itemData.Post, @"^\d{6}$", RegexOptions.IgnoreCase))
                {
                    Dialog.ShowMessageToast("邮编格式不正确");
                    return;
                }
                else if (string.IsNullOrEmpty(itemData.Id))
                {
                    Dialog.ShowMessageToast("请选择有效的省市区");
                    return;
                }
                else if (string.IsNullOrEmpty(itemData.AddressDetail))
                {
                    Dialog.ShowMessageToast("请输入收货人地址");
                    return;
                }
                else if (itemData.AddressDetail.Length < 5 || itemData.AddressDetail.Length > 60 || Regex.IsMatch(itemData.AddressDetail, @"^\d+$"))
                {
                    Dialog.ShowMessageToast("地址格式不正确");
                    return;
                }
                else
                {
                    if (this.type == "新增")
                    {
                        RunMethod("CREATE_ADDRESS_REQ", true, false, true, false);
                    }
                    else if (this.type == "编辑")
                    {
                        RunMethod("MODIFY_ADDRESS_REQ", true, false, true, false);
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        public override void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            if (context != null)
            {
                if (mode == System.Windows.Navigation.NavigationMode.New)
                {
                    if (context.Parameters != null)
                    {
                        Dictionary<string, object> ps = context.Parameters;
                        // This branch also reads ps["type"], which throws KeyNotFoundException
                        // when only addressItem is passed. It also dereferences addressItem, which
                        // fails when the value is not an AddressListItem.
                        if (ps.ContainsKey("addressItem"))
                        {
                            this.PageTitle = new PageType();
                            addressItem = ps["addressItem"] as AddressListItem;
                            this.PageTitle.TypeName = ps["type"].ToString();
                            deliverID = addressItem.DeliverId;
                            type = ps["type"].ToString();
                            InitData(addressItem);
                        }
                        else if (ps.ContainsKey("type") && (!ps.ContainsKey("addressItem")))
                        {
                            this.PageTitle = new PageType();
                            this.PageTitle.TypeName = ps["type"].ToString();
                            type = ps["type"].ToString();
                            AddressItemData = new AddOrEditAddressItemData();
                        }
                    }
                }
                else if (mode == System.Windows.Navigation.NavigationMode.Back)
                {
                    if (context.Parameters != null)
                    {
                        Dictionary<string, object> ps = context.Parameters;
                        // Both keys must be present. Id and DevisionCode both get the CategoryID,
                        // so a create (which sends Id) and a modify (which sends DevisionCode)
                        // both use the newly chosen division.
                        if (ps.ContainsKey("locationItem") && ps.ContainsKey("location"))
                        {
                            LocationItemListItemData data = ps["locationItem"] as LocationItemListItemData;
                            AddressItemData.Id = data.CategoryID;
                            AddressItemData.DevisionCode = data.CategoryID;
                            AddressItemData.Province = ps["location"].ToString();
                            AddressItemData.TextForeground = "Black";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 对编辑页面数据进行初始化
        /// </summary>
        /// <param name="addressItem"></param>
        private void InitData(AddressListItem addressItem)
        {
            // Province is the plain concatenation of province, city and area with no separator, so
            // "A", "B" and "C" give "ABC". Id gets the DeliverId, which passes SaveAddress's Id
            // check, while DevisionCode keeps the stored division that a modify request sends.
            AddressItemData = new AddOrEditAddressItemData();
            AddressItemData.Consignee = addressItem.FullName;
            AddressItemData.DevisionCode = addressItem.DivisionCode;
            AddressItemData.AddressDetail = addressItem.AddressDetail;
            AddressItemData.Mobile = addressItem.Mobile;
            AddressItemData.Post = addressItem.Post;
            AddressItemData.Id = addressItem.DeliverId;
            AddressItemData.Province = addressItem.Province + addressItem.City + addressItem.Area;
        }

        protected override void DataBind(string m)
        {
            switch (m)
            {
                // Create sends itemData.Id as the division code and no deliverId.
                case "CREATE_ADDRESS_REQ":
                    AddOrEditAddressModel addModel = new AddOrEditAddressModel();
                    ModifyAddressParam addParam = new ModifyAddressParam();
                    addParam.addressDetail = itemData.AddressDetail;
                    addParam.divisionCode = itemData.Id;
                    addParam.fullName = itemData.Consignee;
                    addParam.mobile = itemData.Mobile;
                    addParam.post = itemData.Post;
                    addModel.AddAddress(addParam);
                    addModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    break;
                // Modify sends DevisionCode rather than Id, plus the deliverID captured when the
                // page was opened.
                case "MODIFY_ADDRESS_REQ":
                    AddOrEditAddressModel modifyModel = new AddOrEditAddressModel();
                    ModifyAddressParam modifyParam = new ModifyAddressParam();
                    modifyParam.addressDetail = itemData.AddressDetail;
                    modifyParam.divisionCode = itemData.DevisionCode;
                    modifyParam.fullName = itemData.Consignee;
                    modifyParam.mobile = itemData.Mobile;
                    modifyParam.post = itemData.Post;
                    modifyParam.deliverId = deliverID;
                    modifyModel.ModifyAddress(modifyParam);
                    modifyModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    break;
                default:
                    break;
            }
        }

        protected override void GetDataCompleted(string method)
        {
            // Both success paths show a toast and go back with isSuccess set to the string "true",
            // not a bool.
            Dictionary<string, object> d = new Dictionary<string, object>();
            switch (method)
            {
                case "CREATE_ADDRESS_REQ":
                    Dialog.ShowMessageToast("新地址创建成功");
                    d.Add("isSuccess", "true");
                    NavigationService.GoBackWithParam(d);
                    break;
                case "MODIFY_ADDRESS_REQ":
                    Dialog.ShowMessageToast("地址修改成功");
                    d.Add("isSuccess", "true");
                    NavigationService.GoBackWithParam(d);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores four values under tombstone_ keys that Restore reads back by the same keys, so a
        /// key renamed on one side only is lost on restore. itemData is not kept, because
        /// SaveAddress sets it again before each request.
        /// </summary>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_AddressItemData", AddressItemData);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_addressItem", addressItem);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_deliverID", deliverID);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_type", type);
        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            AddressItemData = TBTombstoneHelper.RestoreClassValue<AddOrEditAddressItemData>(pageState, "tombstone_AddressItemData");
            addressItem = TBTombstoneHelper.RestoreClassValue<AddressListItem>(pageState, "tombstone_addressItem");
            deliverID = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_deliverID");
            type = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_type");
        }
    }

    /// <summary>
    /// Heading holder for the address page. TypeName ignores null assignments and keeps its
    /// previous value, and raises PropertyChanged on every non-null set, even an unchanged one.
    /// </summary>
    public class PageType : INotifyPropertyChanged
    {
        private string typeName;

        public string TypeName
        {
            get { return typeName; }
            set
            {
                if (value != null)
                {
                    typeName = value;
                    NotifyPropertyChanged("TypeName");

                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
