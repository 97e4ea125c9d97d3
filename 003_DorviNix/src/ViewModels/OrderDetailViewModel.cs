/*
 * Backs the order detail page. It receives a TradeItem through navigation and uses the item's
 * Status to decide which app-bar buttons and panels to show. It passes the item to
 * OrderAndGoodsDetailListModelCollection.DataBind to build OrderDetailItem. The commands open a
 * web view with a pay URL or a confirm-goods URL, or navigate to an auction detail page for a
 * tapped order line. Moving the pivot to index 2 runs "LOGISTICS_REQ", whose DataBind case asks
 * OrderDetailLogisticsListModel for the logistics record and receives it through its call event.
 * Save and Restore keep the item in a persisted cache entry so the page can rebind it when its
 * state is restored.
 */
using System.Collections.Generic;
using System.Net;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using com.norvalia.belrivia;
using DorviNix.ViewModels;
using com.norvalia.datacache;
using System.Windows;
using LanroVik.Navigation;

namespace DorviNix.ViewModels
{
    public class OrderDetailViewModel : DorviNix.TMViewModelBase
    {
        public OrderAndGoodDetailListModel OrderAndGoodsDetailListModelCollection
        {
            get { return orderAndGoodsDetailListModelCollection; }
            set
            {
                if (value != orderAndGoodsDetailListModelCollection)
                {
                    this.orderAndGoodsDetailListModelCollection = value;
                    RaisePropertyChanged("OrderAndGoodsDetailListModelCollection");
                }
            }
        }

        public OrderDetailLogisticsListModel OrderDetailLogisticsListModel
        {
            get { return orderDetailLogisticsListModel; }
            set
            {
                if (value != orderDetailLogisticsListModel)
                {
                    this.orderDetailLogisticsListModel = value;
                    RaisePropertyChanged("OrderDetailLogisticsListModel");
                }

            }
        }
        public OrderDetailItemData OrderDetailItem
        {
            get { return orderDetailItem; }
            set
            {
                if (value != orderDetailItem)
                {
                    orderDetailItem = value;
                    RaisePropertyChanged("OrderDetailItem");

                }
            }
        }
        public OrderDetailLogisticsItemData OrderDetailLogisticsItem
        {
            get { return orderDetailLogisticsItem; }
            set
            {
                if (value != orderDetailLogisticsItem)
                {
                    orderDetailLogisticsItem = value;
                    RaisePropertyChanged("OrderDetailLogisticsItem");

                }
            }
        }
      
        /// <summary>
        /// Setting a new index raises no property change. It only calls SelectionChanged, so every
        /// move onto index 2 starts the logistics request again.
        /// </summary>
        public int PivotSelectedIndex
        {
            get { return _pivotSelected; }
            set
            {
                if (_pivotSelected!= value)
                {
                    _pivotSelected = value;
                    SelectionChanged(value);//选项切换事件
                }
            }
        }


        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }
        public int ListBoxSelectedIndex
        {
            get { return _listBoxSelectedIndex; }
            set
            {
                if (_listBoxSelectedIndex != value)
                {
                    _listBoxSelectedIndex = value;
                    RaisePropertyChanged("ListBoxSelectedIndex");
                }
            }
        }
        /// <summary>
        /// This setter, like those of IsConfirmButtonVisible and AppBarMode, raises no
        /// PropertyChanged. A binding picks up the value only when it next reads the property.
        /// </summary>
        public Visibility IsPayButtonVisible
        {

            get { return isPayButtonVisible; }
            set
            {
                if (isPayButtonVisible != value)
                {
                    isPayButtonVisible = value;
                }
            }
        }

        public Visibility IsConfirmButtonVisible
        {

            get { return isConfirmButtonVisible; }
            set
            {
                if (isConfirmButtonVisible != value)
                {
                    isConfirmButtonVisible = value;

                }
            }
        }

        public Visibility IsPVisible
        {

            get { return isPVisible; }
            set
            {
                if (isPVisible != value)
                {
                    isPVisible = value;
                    RaisePropertyChanged("IsPVisible");
                }
            }
        }

        public Visibility IsP2Visible
        {

            get { return isP2Visible; }
            set
            {
                if (isP2Visible != value)
                {
                    isP2Visible = value;
                    RaisePropertyChanged("IsP2Visible");
                }
            }
        }

        public bool IsAppBarVisible
        {
            get { return isAppBarVisible; }
            set
            {
                if (isAppBarVisible != value)
                {
                    isAppBarVisible = value;
                    RaisePropertyChanged("IsAppBarVisible");
                }
            }
        }
        #region
        public LanroVik.MVVM.Contracts.IActionCommand GoToPayCommand { get; private set; }

        public LanroVik.MVVM.Contracts.IActionCommand GoToConfirmCommand { get; private set; }
        public LanroVik.MVVM.Contracts.IActionCommand OrderDetailListBoxSelectionChanged { get; private set; }
        #endregion

        OrderAndGoodDetailListModel orderAndGoodsDetailListModelCollection = new OrderAndGoodDetailListModel();
        OrderDetailLogisticsListModel orderDetailLogisticsListModel=new OrderDetailLogisticsListModel();

        /// <summary>
        /// -1 means no row is selected. The selection command sets it back to -1, and SelectedItem
        /// back to null, before it navigates.
        /// </summary>
        int _listBoxSelectedIndex = -1;
        public string AppBarMode
        {
            get { return appBarMode; }
            set
            {
                if (appBarMode != value)
                {
                    appBarMode = value;
                }
            }
        }
        /// <summary>
        /// This is "Default" for the two statuses that show a button and "Minimized" otherwise.
        /// OnNavigatedTo writes the field directly rather than through the property.
        /// </summary>
        string appBarMode = "Minimized";

        /// <summary>
        /// Set from the "tradeItem" navigation parameter on a New navigation, or from the persisted
        /// cache in Restore. The Back and null-context paths of OnNavigatedTo and the logistics
        /// request read it without a null check, so one of those two sources must have set it
        /// first.
        /// </summary>
        TradeItem item;
        public OrderDetailViewModel()
            :base()
        {
            //ICommand命令执行的内容
            GoToPayCommand = new ActionCommand<object>((o) =>
            {
                // The command parameter must be this view model, because the item is read through
                // it. The pay URL comes from a static TradeOrderImp helper applied to the item.
                if ((o as OrderDetailViewModel).item != null)
                {
                    Dictionary<string, object> nativeDict = new Dictionary<string, object>();
                    nativeDict.Add("param_url", TradeOrderImp.GetAlipayUrl((o as OrderDetailViewModel).item.AlipayNo));
                    TryGoToTargetPage("WAPView", nativeDict, false, false);
                }
            });

            GoToConfirmCommand = new ActionCommand<object>((o) =>
            {
                if ((o as OrderDetailViewModel).item != null)
                {
                    // With no confirm URL yet, the command subscribes to the item's event and
                    // requests one. Removing the handler first keeps repeated taps from attaching
                    // it twice. The return stops navigation until item_HandleTBEvent receives the
                    // URL.
                    if (string.IsNullOrEmpty((o as OrderDetailViewModel).item.ConfirmGoodsUrl))
                    {
                        item.HandleTBEvent -= item_HandleTBEvent;
                        item.HandleTBEvent += item_HandleTBEvent;
                        item.GetConfirmGoodsUrl(null);
                        return;
                    }
                    Dictionary<string, object> nativeDict = new Dictionary<string, object>();
                    // The stored confirm URL is URL-encoded before it is passed as param_url. The
                    // pay URL above is passed as the helper returns it.
                    nativeDict.Add("param_url", HttpUtility.UrlEncode((o as OrderDetailViewModel).item.ConfirmGoodsUrl));
                    TryGoToTargetPage("WAPView", nativeDict, false, false);
                }
            });



            OrderDetailListBoxSelectionChanged = new ActionCommand<object>((o) =>
            {
                // SelectedItem must be an OrderDetailListItemData, and ListBoxSelectedIndex must
                // be a valid index into its Item.OrderList. Both bindings must therefore be
                // updated before this command fires.
                if ((SelectedItem != null) && (!string.IsNullOrEmpty((SelectedItem as OrderDetailListItemData).Item.OrderList[ListBoxSelectedIndex].NumIid)))
                {

                    Dictionary<string, object> nativeDict = new Dictionary<string, object>();
                    nativeDict.Add("params_auctionId", (SelectedItem as OrderDetailListItemData).Item.OrderList[ListBoxSelectedIndex].NumIid);
                    // Both resets happen before navigation, and each raises its own
                    // PropertyChanged.
                    SelectedItem = null;
                    ListBoxSelectedIndex = -1;
                    NavigationService.RequestNavigationWithParam(DorviNix.PageType.Get(DorviNix.PageType.EnumType.AuctionDetailView), nativeDict);

                }

            });

        }

        /// <summary>
        /// Only the confirm-goods URL reply is handled. Any other event id from the item is
        /// ignored.
        /// </summary>
        void item_HandleTBEvent(object sender, com.norvalia.belrivia.TBEventArgs e)
        {
            switch (e.m_EventId)
            {
                case com.norvalia.communication.BusinessRequestType.GET_CONFIRMGOODSURL_REQ:
                    {

                        Dictionary<string, object> nativeDict = new Dictionary<string, object>();
                        // The URL is encoded into the dictionary before ConfirmGoodsUrl is cleared
                        // in the dispatched action, so the cleared value never reaches the web
                        // view.
                        nativeDict.Add("param_url", HttpUtility.UrlEncode(item.ConfirmGoodsUrl));
                        // The item's event may be raised off the UI thread, so the navigation is
                        // posted to the UI dispatcher.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // Clearing the URL makes the next confirm tap request a new one
                            // instead of reusing this one.
                            item.ConfirmGoodsUrl = "";
                            TryGoToTargetPage("WAPView", nativeDict, false, false);
                        });
                        break;
                    }
            }
        }
        OrderDetailItemData orderDetailItem;
        OrderDetailLogisticsItemData orderDetailLogisticsItem;
        int _pivotSelected;
        object _selectedItem;
        Visibility isPayButtonVisible;
        Visibility isConfirmButtonVisible;
        Visibility isPVisible;
        Visibility isP2Visible;
        bool isAppBarVisible;
        /// <summary>
        /// Only pivot index 2 starts work here. Other indices are ignored.
        /// </summary>
        private void SelectionChanged(int index)
        {
            switch (index)
            {
                case 2://获取宝贝列表之外的物流详情数据
                    {
                        RunMethod("LOGISTICS_REQ", false, false, false, false);
                        break;
                    }
            }
        }
        public override void OnNavigatedTo(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // There are three paths. A New navigation with a "tradeItem" parameter replaces item.
            // A Back navigation rebinds the existing item, and so does a null context. Other modes
            // with a context do nothing beyond the base call.
            if (context != null)
            {
                if (mode == System.Windows.Navigation.NavigationMode.New)
                {
                    if (context.Parameters != null)
                    {
                        Dictionary<string, object> paramsDict = context.Parameters;

                        if (paramsDict.ContainsKey("tradeItem"))
                        {
                            item = paramsDict["tradeItem"] as TradeItem;
                            // "WAIT_BUYER_PAY" shows only the pay button, and
                            // "WAIT_BUYER_CONFIRM_GOODS" shows only the confirm button. Any other
                            // status hides both and minimises the app bar. The same mapping is
                            // repeated on each of the three paths.
                            if (item.Status == "WAIT_BUYER_PAY")
                            {
                                appBarMode = "Default";
                                isAppBarVisible = true;
                                IsPayButtonVisible = Visibility.Visible;
                                IsConfirmButtonVisible = Visibility.Collapsed;
                            }
                            else if (item.Status == "WAIT_BUYER_CONFIRM_GOODS")
                            {
                                appBarMode = "Default";
                                isAppBarVisible = true;
                                IsPayButtonVisible = Visibility.Collapsed;
                                IsConfirmButtonVisible = Visibility.Visible;
                            }
                            else
                            {
                                appBarMode = "Minimized";
                                isAppBarVisible = false;
                                IsPayButtonVisible = Visibility.Collapsed;
                                IsConfirmButtonVisible = Visibility.Collapsed;
                            }
                            // The list model builds OrderDetailItem from the order. The setter
                            // raises a change only when a different instance comes back.
                            OrderDetailItem = OrderAndGoodsDetailListModelCollection.DataBind(item);
                        }
                    }
                }

                else if (mode == System.Windows.Navigation.NavigationMode.Back)
                {
                    // On Back the item is rebound before the button states are set, which is the
                    // reverse of the order on the other two paths.
                    OrderDetailItem = OrderAndGoodsDetailListModelCollection.DataBind(item);
                    if (item.Status == "WAIT_BUYER_PAY")
                    {
                        appBarMode = "Default";
                        isAppBarVisible = true;
                        IsPayButtonVisible = Visibility.Visible;
                        IsConfirmButtonVisible = Visibility.Collapsed;
                    }
                    else if (item.Status == "WAIT_BUYER_CONFIRM_GOODS")
                    {
                        appBarMode = "Default";
                        isAppBarVisible = true;
                        IsPayButtonVisible = Visibility.Collapsed;
                        IsConfirmButtonVisible = Visibility.Visible;
                    }
                    else
                    {
                        appBarMode = "Minimized";
                        isAppBarVisible = false;
                        IsPayButtonVisible = Visibility.Collapsed;
                        IsConfirmButtonVisible = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                if (item.Status == "WAIT_BUYER_PAY")
                {
                    appBarMode = "Default";
                    isAppBarVisible = true;
                    IsPayButtonVisible = Visibility.Visible;
                    IsConfirmButtonVisible = Visibility.Collapsed;
                }
                else if (item.Status == "WAIT_BUYER_CONFIRM_GOODS")
                {
                    appBarMode = "Default";
                    isAppBarVisible = true;
                    IsPayButtonVisible = Visibility.Collapsed;
                    IsConfirmButtonVisible = Visibility.Visible;
                }
                else
                {
                    appBarMode = "Minimized";
                    isAppBarVisible = false;
                    IsPayButtonVisible = Visibility.Collapsed;
                    IsConfirmButtonVisible = Visibility.Collapsed;
                }
                OrderDetailItem = OrderAndGoodsDetailListModelCollection.DataBind(item);
            }
        }

        /// <summary>
        /// 默认[查看支付信息]选项
        /// </summary>
        public override void OnInitializedFinished()
        {
            // Chooses between the two panels: IsP2Visible for an order awaiting payment,
            // IsPVisible for any other status. With no item, both keep their current values.
            base.OnInitializedFinished();
            if (item != null)
            {
                if (item.Status == "WAIT_BUYER_PAY")
                {
                    IsPVisible = Visibility.Collapsed;
                    IsP2Visible = Visibility.Visible;
                }
                else
                {
                    IsPVisible = Visibility.Visible;                
                    IsP2Visible = Visibility.Collapsed;
                }
            }
        }
 
        /// <summary>
        /// Runs for "LOGISTICS_REQ", which SelectionChanged starts. It attaches the call handler
        /// and requests the logistics record using item.Sid as the order id.
        /// </summary>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "LOGISTICS_REQ":
                    {
                        var noun = new LogisticsItem();
                        noun.PayOrderId = item.Sid;
                        OrderDetailLogisticsListModel.call += OrderDetailLogisticsListModel_call;
                        OrderDetailLogisticsListModel.GetLogistics(item.Sid);
                        break;
                    }
            }
        }

        /// <summary>
        /// The last assignment replaces the object built just before it with e.item, so the bound
        /// OrderDetailLogisticsItem ends up as the event's own instance.
        /// </summary>
        void OrderDetailLogisticsListModel_call(object sender, TMLogisticEventArgs e)
        {
            OrderDetailLogisticsItem = new OrderDetailLogisticsItemData();
            OrderDetailLogisticsItem.DeliveryNo = e.item.DeliveryNo;
            OrderDetailLogisticsItem.LogisticsCompany = e.item.LogisticsCompany;
            OrderDetailLogisticsItem = e.item;
        }

        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                // No completion work is done for the logistics method, because its result arrives
                // through the call event instead.
                case "LOGISTICS_REQ"://获取宝贝列表之外的物流详情数据
                    {
                        break;
                    }
            }
        }
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // Saves the item under "tombstone_item" in a persisted file. Restore reads the same
            // key, so the two keys must stay identical.
            TBDataCache.GetDataCacheInstance().SyncSaveCacheData("tombstone_item", item, DataCacheType.PERSIST_FILE);
        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            // Read back from the persisted file so that the Back path in OnNavigatedTo has an item after the
            // app was tombstoned.
            item = TBDataCache.GetDataCacheInstance().SyncGetCacheData<TradeItem>("tombstone_item", DataCacheType.PERSIST_FILE);
        }
        
    }

}
