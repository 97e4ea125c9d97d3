/*
 * Drives the address management page. It loads the address list, sets a default address and
 * deletes addresses. It also opens the edit page for adding or editing and, in auto-back mode,
 * returns a picked address to the previous page. Commands store their target item in SingleAddress
 * and call RunMethod with a string key; DataBind and GetDataCompleted switch on the same keys, so
 * the keys must match exactly across all three. Set-default and delete each build a fresh
 * AddressManageModel, and after either one succeeds the list model is cleared and fetched again.
 * isReload and autoBack are carried through Save and Restore.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using LanroVik.ViewModels;
using LanroVik.Controls;
using LanroVik;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    /// <summary>
    ///     View model of the address management page.
    /// </summary>
    public class AddressManageViewModel:TMViewModelBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AddressManageViewModel" /> class.
        /// </summary>
        public AddressManageViewModel()
        {
            // Each item command receives its item as the command parameter and stores it in
            // SingleAddress, because DataBind reads the item from there rather than taking it as
            // an argument.
            SetDefaultCommand = new ActionCommand<object>(o =>
            {
                SingleAddress = o;
                RunMethod("SETDEFAULT_ADDRESS_REQ", true, false, true, false);
            });
            EditCommand = new ActionCommand<object>(o =>
            {
                SingleAddress = o;
                // o must be an AddressManageListItemData with AddresslistItem set, since package
                // is used with no null check.
                AddressManageListItemData package = SingleAddress as AddressManageListItemData;
                Dictionary<string, object> paras = new Dictionary<string, object>();
                paras.Add("addressItem", package.AddresslistItem);
                // The type value differs from the one AddAddressCommand sends. Only this path
                // passes the existing item under addressItem.
                paras.Add("type", "编辑");
                TryGoToTargetPage("AddressEditView", paras, false, false);
            });
            DeleteCommand = new ActionCommand<object>(o =>
            {
                SingleAddress = o;
                RunMethod("DEL_ADDRESS_REQ", true, false, true, false);
            });
            AddAddressCommand = new ActionCommand<object>(o =>
            {
                Dictionary<string, object> paras = new Dictionary<string, object>();
                paras.Add("type", "新增");
                TryGoToTargetPage("AddressEditView", paras, false, false);
            });
            // Ignores the command parameter and works from Selecteditem instead.
            AddressManageSelectionChanged = new ActionCommand<object>(o =>
            {
                this.AddressManagePage_SelectionChanged();

            });
        }
        /// <summary>
        ///     Gets or sets the address list model.
        /// </summary>
        /// <value>
        ///     The address list model.
        /// </value>
        public AddressManageListModel AmListModel
        {
            get
            {
                return this.amListModel;
            }

            set
            {
                // Raises the AmListModel change only when a different instance is assigned.
                if (value != this.amListModel)
                {
                    this.amListModel = value;
                    this.RaisePropertyChanged("AmListModel");
                }
            }
        }

        public IActionCommand SetDefaultCommand { get; private set; }

        public IActionCommand EditCommand { get; private set; }

        public IActionCommand DeleteCommand { get; private set; }

        public IActionCommand AddAddressCommand { get; private set; }

        public IActionCommand AddressManageSelectionChanged { get; private set; }
        private object _selecteditem;
        /// <summary>
        /// Selecteditem and SingleAddress raise no change notification, so bindings will not see
        /// values assigned from code.
        /// </summary>
        public object Selecteditem
        {
            get { return _selecteditem; }
            set
            {
                if (_selecteditem != value)
                {
                    _selecteditem = value;
                }
            }
        }
        private object singleAddress;
        public object SingleAddress
        {
            get { return singleAddress; }
            set
            {
                if (singleAddress != value)
                {
                    singleAddress = value;
                }
            }
        }

        private AddressManageListModel amListModel = new AddressManageListModel();

        /// <summary>
        /// Stored as the string "true" or "false" rather than a bool. Save always writes "true", so
        /// a page restored from saved state reloads its list once on its next navigation without a
        /// context.
        /// </summary>
        private string isReload = "";
        /// <summary>
        ///     Called after the view model is initialized.
        /// </summary>
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            // First load of the list. Later reloads come from OnNavigatedTo and GetDataCompleted.
            RunMethod("GET_ADDRESS_LIST_REQ", false, false, true, false);
        }
        /// <summary>
        /// When true, selecting an address sends it back to the previous page. It is set only on a
        /// new navigation with params_fromAuctionDetail and is kept across Save and Restore.
        /// </summary>
        private bool autoBack;
        /// <summary>
        //     Called when this page has been navigated to.
        //  </summary>
        //  <param name="context">Contextual information about the page.</param>
        //  <param name="mode">The operation performed during the navigation.</param>
        //  <param name="navigationContext">The context information object.</param>
        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            if (context != null)
            {
                // Only a fresh forward navigation can turn autoBack on, and nothing in this class
                // turns it off again.
                if (mode == NavigationMode.New && context.Parameters != null)
                {
                    Dictionary<string, object> param = context.Parameters;
                    if (param.ContainsKey("params_fromAuctionDetail"))
                    {
                        autoBack = true;
                    }
                }
                // Returning with an isSuccess parameter reloads the list. Only the key's presence
                // is checked, not its value.
                if (mode == NavigationMode.Back && context.Parameters != null)
                {
                    Dictionary<string, object> param = context.Parameters;
                    if (param.ContainsKey("isSuccess"))
                    {
                        RunMethod("GET_ADDRESS_LIST_REQ", false, false, true, false);
                    }
                }
            }
            else
            {
                // With no navigation context, the list reloads only if Restore read "true".
                // Resetting isReload to "false" afterwards stops a second reload on later
                // navigations.
                if (!string.IsNullOrEmpty(isReload) && isReload == "true")
                {
                    RunMethod("GET_ADDRESS_LIST_REQ", false, false, true, false);
                    isReload = "false";
                }
            }
        }
        /// <summary>
        ///     Binds data.
        /// </summary>
        /// <param name="m">The m.</param>
        protected override void DataBind(string m)
        {
            // Starts the request for each key. EDIT_ADDRESS_REQ and unknown keys do nothing here.
            switch (m)
            {
                case "GET_ADDRESS_LIST_REQ":
                    // Removing before adding leaves exactly one subscription of the handler on the
                    // shared list model, however many times the list reloads.
                    AmListModel.OnRequestCompletedResultStatued -= this.itemModel_OnRequestCompletedResultStatued;
                    AmListModel.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                    AmListModel.FirstFetchData();
                    break;
                case "SETDEFAULT_ADDRESS_REQ":
                    // If no item is stored, nothing is sent. The cast assumes the stored item is
                    // an AddressManageListItemData.
                    if (SingleAddress != null)
                    {
                        AddressManageListItemData item = SingleAddress as AddressManageListItemData;
                        // A new model is built for each request and subscribed to the same
                        // completion handler as the list. It is not unsubscribed here.
                        AddressManageModel amModel = new AddressManageModel();
                        amModel.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                        // The request is keyed by the item's DeliverId.
                        amModel.SetDefaultAddress(item.AddresslistItem.DeliverId);
                    }
                    break;
                case "EDIT_ADDRESS_REQ":
                    break;
                case "DEL_ADDRESS_REQ":
                    if (SingleAddress != null)
                    {
                        AddressManageListItemData item = SingleAddress as AddressManageListItemData;
                        AddressManageModel amModel = new AddressManageModel();
                        amModel.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                        amModel.DeleteAddress(item.AddresslistItem.DeliverId);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        ///     Gets the data completed.
        /// </summary>
        /// <param name="method">The method.</param>
        protected override void GetDataCompleted(string method)
        {
            // GET_ADDRESS_LIST_REQ needs no follow-up here. The two requests that change data show
            // a toast, then clear the list model before fetching it again, so the refreshed list
            // starts empty.
            switch (method)
            {
                case "GET_ADDRESS_LIST_REQ":
                    break;
                case "SETDEFAULT_ADDRESS_REQ":
                    Dialog.ShowMessageToast("默认地址设置成功");
                    AmListModel.Clear();
                    AmListModel.FirstFetchData();
                    break;
                case "EDIT_ADDRESS_REQ":
                    break;
                case "DEL_ADDRESS_REQ":
                    Dialog.ShowMessageToast("地址删除成功");
                    AmListModel.Clear();
                    AmListModel.FirstFetchData();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        ///     Saves the specified page state.
        /// </summary>
        /// <param name="pageState">State of the page.</param>
        public override void Save(IDictionary<string, object> pageState)
        {
            // Writes isReload as "true" unconditionally, so a restored page refetches its list.
            // The current autoBack flag is saved alongside it.
            base.Save(pageState);
            LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "isReload", "true");
            LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "IsAutoBack", autoBack);
        }

        /// <summary>
        ///     Restores the specified page state.
        /// </summary>
        /// <param name="pageState">State of the page.</param>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            isReload = LanroVik.Navigation.TBTombstoneHelper.RestoreClassValue<string>(pageState, "isReload");
            // autoBack was saved as a bool and comes back as an object. It is turned into text and
            // parsed, so the stored value must print as True or False.
            autoBack = bool.Parse(LanroVik.Navigation.TBTombstoneHelper.RestoreClassValue<object>(pageState, "IsAutoBack").ToString());
        }

        /// <summary>
        /// Acts only in autoBack mode, and only when a selected item carries an AddresslistItem. It
        /// then goes back with params_addressId set to that item's DeliverId. In every other case a
        /// selection does nothing.
        /// </summary>
        private  void AddressManagePage_SelectionChanged()
        {
            AddressManageListItemData item = Selecteditem as AddressManageListItemData;
            Dictionary<string, object> paras = new Dictionary<string, object>();
            if (autoBack)
            {
                if (item != null && item.AddresslistItem != null)
                {
                    paras.Add("params_addressId", item.AddresslistItem.DeliverId);
                    NavigationService.GoBackWithParam(paras);
                }
            }
        }
    }
}
