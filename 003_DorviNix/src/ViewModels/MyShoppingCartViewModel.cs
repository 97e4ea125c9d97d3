/*
 * Drives the shopping cart page, which has two pivot tabs: valid items at SelectedIndex 0 and
 * invalid items at 1. Cart data comes from MyShoppingCartListModel. The items chosen for paying or
 * deleting are read from MyShoppingCartView.list and list2. RunMethod is given the same method
 * names that DataBind and GetDataCompleted switch on. DataBind starts the list or delete request
 * and subscribes to its completion. GetDataCompleted updates the collections, the totals and the
 * empty-prompt visibilities. Paying builds one order param per chosen valid item and navigates to
 * the order page. Deleting sends the chosen cart ids and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNix.Views;
using LanroVik.MVVM;
using System.Windows;
using com.norvalia.communication;
using com.norvalia.common;
using LanroVik.MVVM.Contracts;

namespace DorviNix.ViewModels
{
    public class MyShoppingCartViewModel : TMViewModelBase
    {
        /// <summary>
        /// Created with the view model and used for both requests. The view binds its collections,
        /// totals and visibilities through ShoppingCartListModel.
        /// </summary>
        MyShoppingCartListModel shoppingCartListModel = new MyShoppingCartListModel();

        public MyShoppingCartListModel ShoppingCartListModel
        {
            get
            {
                return shoppingCartListModel;
            }
            set
            {
                if (value != shoppingCartListModel)
                {
                    shoppingCartListModel = value;
                    RaisePropertyChanged("ShoppingCartListModel");
                }
            }
        }

        /// <summary>
        /// 购物车有效宝贝列表选择时执行的方法
        /// </summary>
        public IActionCommand ValidShoppingCartListSelectionChanged { get; private set; }

        /// <summary>
        /// 购物车有效宝贝列表点击时执行方法
        /// </summary>
        public IActionCommand ValidShoppingCartItemTap { get; private set; }

        /// <summary>
        /// 结算执行方法
        /// </summary>
        public IActionCommand PayActionCommand { get; private set; }

        /// <summary>
        /// 删除执行方法
        /// </summary>
        public IActionCommand DeleteActionCommand { get; private set; }

        /// <summary>
        /// 选择不同的pivot视图时执行方法
        /// </summary>
        public IActionCommand ShoppingCartPivotSelectionChanged { get; private set; }

        bool selectionEnabled = false;

        /// <summary>
        /// 控件可选状态
        /// </summary>
        public bool SelectionEnabled
        {
            get
            {
                return selectionEnabled;
            }
            set
            {
                if (value != selectionEnabled)
                {
                    selectionEnabled = true;
                    RaisePropertyChanged("SelectionEnabled");
                }
            }
        }

        /// <summary>
        /// Switched on when the invalid tab is shown and after a delete on that tab. No code in
        /// this class sets it to false.
        /// </summary>
        bool inValidSelectionEnabled = false;
        /// <summary>
        /// 失效宝贝页面id可选状态
        /// </summary>
        public bool InValidSelectionEnabled
        {
            get
            {
                return inValidSelectionEnabled;
            }
            set
            {
                if (value != inValidSelectionEnabled)
                {
                    inValidSelectionEnabled = value;
                    RaisePropertyChanged("InValidSelectionEnabled");
                }
            }
        }

        /// <summary>
        /// Paying is enabled only on the valid tab. SelectionChanged sets it to false for the
        /// invalid tab.
        /// </summary>
        private bool isPayEnabled = true;

        /// <summary>
        /// 结算按钮是否可点击
        /// </summary>
        public bool IsPayEnabled
        {
            get { return isPayEnabled; }
            set 
            {
                if (value != isPayEnabled)
                {
                    isPayEnabled = value;
                    RaisePropertyChanged("IsPayEnabled");
                }
            }
        }

        private bool isDelEnabled = true;

        /// <summary>
        /// 删除按钮是否可点击
        /// </summary>
        public bool IsDelEnabled
        {
            get { return isDelEnabled; }
            set 
            {
                if (value != isDelEnabled)
                {
                    isDelEnabled = value;
                    RaisePropertyChanged("IsDelEnabled");
                }
            }
        }
        /// <summary>
        /// Index of the current pivot tab: 0 for valid items, 1 for invalid. DeleteCommand and
        /// SelectionChanged do nothing for other values.
        /// </summary>
        int selectedIndex;

        /// <summary>
        /// 选中索引
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                if (value != selectedIndex)
                {
                    selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        /// <summary>
        /// 创建各种命令实例
        /// </summary>
        public MyShoppingCartViewModel()
        {
            //创建执行命令的实例
            this.ValidShoppingCartListSelectionChanged = new ActionCommand<object>(MyShoppingCartValidSelectionChanged);
            this.ValidShoppingCartItemTap = new ActionCommand<object>(MyShoppingCartValidItemTap);
            this.PayActionCommand = new ActionCommand<object>(PayCommand);
            this.DeleteActionCommand = new ActionCommand<object>(DeleteCommand);
            this.ShoppingCartPivotSelectionChanged = new ActionCommand<object>(SelectionChanged);

        }

        /// <summary>
        /// 购物车中有效宝贝选择变化时执行
        /// </summary>
        /// <param name="o"></param>
        private void MyShoppingCartValidSelectionChanged(object o)
        {
            // Shows the item's text through the dispatcher. o must not be null, because ToString
            // is called on it.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                //o为当前选中项
                MessageBox.Show(o.ToString());
            });
        }


        /// <summary>
        /// 购物车有效宝贝点击时执行
        /// </summary>
        /// <param name="o"></param>
        private void MyShoppingCartValidItemTap(object o)
        {
            // Same as the selection handler: shows o's text on the dispatcher, with o needed to be
            // non-null.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
{
    //o为当前选中项
    MessageBox.Show(o.ToString());
});
        }


        /// <summary>
        /// 结算方法
        /// </summary>
        /// <param name="o"></param>
        private void PayCommand(object o)
        {
            // A null list does nothing at all. An empty list gets a toast instead of navigation.
            if (MyShoppingCartView.list != null)
            {
                if (MyShoppingCartView.list.Count > 0)
                {
                    var BuyToCreateOrderViewParams = new List<BuyToCreateOrderViewParam>();
                    var ShoppingCartIDs = new List<string>();

                    foreach (MyShoppingCartItem item in MyShoppingCartView.list)
                    {
                        BuyToCreateOrderViewParam param = new BuyToCreateOrderViewParam();

                        // The long Quantity goes through its text into int.Parse, so a value
                        // beyond int range throws here and stops the whole navigation.
                        param.BuyNum = int.Parse(item.Quantity.ToString());
                        param.SelectedSkuId = item.HiddenSkuID;
                        param.ShopName = item.SellerName;
                        param.Title = item.Title;
                        // Line total as text. For example, HiddenRawPrice "10.5" with Quantity 4
                        // gives 42, stored as "42".
                        param.TotalPrice = (double.Parse(item.HiddenRawPrice) * item.Quantity).ToString();
                        param.AuctionId = item.HiddenItemID;
                        param.SelectedSkuStr = item.Sku;

                        BuyToCreateOrderViewParams.Add(param);

                        // Cart ids are gathered in the same order as the order params, one per
                        // chosen item.
                        ShoppingCartIDs.Add(item.HiddenCartID);
                    }

                    // The order page gets the chosen items themselves, the per-item params, a
                    // fromShoppingCart flag and the cart ids, each under a fixed key.
                    Dictionary<string, object> t_params = new Dictionary<string, object>();

                    t_params.Add("edit_items", MyShoppingCartView.list);
                    t_params.Add("params_buy_to_createorder_view_list", BuyToCreateOrderViewParams);

                    t_params.Add("fromShoppingCart", true);
                    t_params.Add("cartID", ShoppingCartIDs);

                    NavigationService.RequestNavigationWithParam((DorviNix.PageType.Get("AuctionCreateOrderView")), t_params);
                }
                else
                {
                    TMMesssageToast.Show("请至少选择一件宝贝！");
                }
            }
        }


        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="o"></param>
        private void DeleteCommand(object o)
        {
            //判断是否选中宝贝
            switch (SelectedIndex)
            {
                //有效宝贝
                case 0:
                    // A null list does nothing. An empty one gets a toast. Only OK in the blocking
                    // confirmation starts the delete request.
                    if (MyShoppingCartView.list != null)
                    {
                        if (MyShoppingCartView.list.Count > 0)
                        {
                            if (MessageBox.Show("确定要删除选中的宝贝吗？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                RunMethod(RequestMethod.ShoppingCart_Del_req, false, false, true);
                            }
                        }
                        else
                        {
                            TMMesssageToast.Show("请至少选择一件宝贝！");
                        }

                    }
                    break;
                //失效宝贝
                case 1:
                    // Same checks for the invalid tab, using list2 instead of list.
                    if (MyShoppingCartView.list2 != null)
                    {
                        if (MyShoppingCartView.list2.Count > 0)
                        {
                            if (MessageBox.Show("确定要删除选中的宝贝吗？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                RunMethod(RequestMethod.ShoppingCart_Del_req, false, false, true);
                            }
                        }
                        else
                        {
                            TMMesssageToast.Show("请至少选择一件宝贝！");
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// pivot切换时
        /// </summary>
        /// <param name="o"></param>
        private void SelectionChanged(object o)
        {
            // Run on a pivot switch. It sets which buttons work on the new tab and shows either
            // the empty prompt or the total, depending on whether that tab's collection has items.
            switch (SelectedIndex)
            {
                case 0:
                    IsPayEnabled = true;
                    IsDelEnabled = true;

                    if (ShoppingCartListModel.CartValidCollecton.Count > 0)
                    {
                        ShoppingCartListModel.ValidPromptVisibility = Visibility.Collapsed;
                        ShoppingCartListModel.ValidTotalPriceVisibility = Visibility.Visible;
                    }
                    else
                    {
                        ShoppingCartListModel.ValidPromptVisibility = Visibility.Visible;
                        ShoppingCartListModel.ValidTotalPriceVisibility = Visibility.Collapsed;
                    }
                    break;
                // Invalid tab: paying is turned off, deleting stays on and selection is enabled
                // for the invalid list.
                case 1:
                    IsPayEnabled = false;
                    IsDelEnabled = true;
                    this.InValidSelectionEnabled = true;
                    if (ShoppingCartListModel.CartInvalidCollection.Count > 0)
                    {
                        ShoppingCartListModel.InvalidPromptVisibility = Visibility.Collapsed;
                        ShoppingCartListModel.InvalidTotalPriceVisibility = Visibility.Visible;
                    }
                    else
                    {
                        ShoppingCartListModel.InvalidPromptVisibility = Visibility.Visible;
                        ShoppingCartListModel.InvalidTotalPriceVisibility = Visibility.Collapsed;
                    }
                    break;
            }


        }

        #region 实现继承的方法
     
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            SelectionEnabled = true;
            // Allowed to repeat: the list is fetched again after an edit or a delete.
            RunMethod(RequestMethod.ShoppingCart_GetList_req, false, false, true);
        }

        public override void OnNavigatedTo(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);

            // Only Back navigations are handled here. Other modes run just the base method.
            if (mode == System.Windows.Navigation.NavigationMode.Back)
            {
                if (context != null)
                {
                    if (context.Parameters != null)
                    {
                        Dictionary<string, object> par = context.Parameters;
                        if (par.ContainsKey("needToReload"))
                        {
                            // The value is read through its text, so both a bool and the string
                            // "true" work. Any other text makes bool.Parse throw.
                            bool needToReload = bool.Parse(par["needToReload"].ToString());

                            if (needToReload)
                            {
                                RunMethod(RequestMethod.ShoppingCart_GetList_req);
                            }
                        }
                    }
                    // Every valid row is reset to "100" and the last one set to "148". For
                    // example, three rows get 100, 100 and 148. The count check keeps an empty
                    // collection from being indexed.
                    foreach (MyShoppingCartItem shopping_cart_item in ShoppingCartListModel.CartValidCollecton)
                    {
                        shopping_cart_item.TemplateHeight = "100";
                    }
                    if (ShoppingCartListModel.CartValidCollecton.Count > 0)
                    {
                        ShoppingCartListModel.CartValidCollecton[ShoppingCartListModel.CartValidCollecton.Count - 1].TemplateHeight = "148";
                    }
                }
                else
                {
                    // With no context the same heights are set, but the last index is not checked.
                    // On an empty collection that index is -1, and any exception from it is caught
                    // and ignored.
                    try
                    {
                        foreach (MyShoppingCartItem shopping_cart_item in ShoppingCartListModel.CartValidCollecton)
                        {
                            shopping_cart_item.TemplateHeight = "100";
                        }
                        ShoppingCartListModel.CartValidCollecton[ShoppingCartListModel.CartValidCollecton.Count - 1].TemplateHeight = "148";
                    }
                    catch (Exception)
                    { }
                    // 不需要重新请求
                }
            }
        }

        protected override void DataBind(string m)
        {
            switch (m)
            {
                case RequestMethod.ShoppingCart_GetList_req:
                    {
                        // Removing the handler before adding it keeps exactly one subscription
                        // however many requests run, so each completion is handled once.
                        shoppingCartListModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);
                        shoppingCartListModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);
                        shoppingCartListModel.GetShoppingCart();
                        break;
                    }
                //删除操作
                case RequestMethod.ShoppingCart_Del_req:
                    {
                        //操作reqmethod的结果处理
                        shoppingCartListModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);
                        shoppingCartListModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);

                        // Ids are taken from the current tab's chosen items when the request is
                        // built. Any other SelectedIndex sends an empty id list.
                        List<string> CartIds = new List<string>();

                        //将当前页面选中的删除项加入到DelCartParam参数中 
                        switch (SelectedIndex)
                        {
                            //有效宝贝
                            case 0:
                                foreach (MyShoppingCartItem item in MyShoppingCartView.list)
                                {
                                    CartIds.Add(item.HiddenCartID);
                                }

                                break;
                            //失效宝贝
                            case 1:
                                foreach (MyShoppingCartItem item in MyShoppingCartView.list2)
                                {
                                    CartIds.Add(item.HiddenCartID);
                                }

                                break;
                        }

                        DelCartParam param = new DelCartParam()
                        {
                            CartIds = CartIds
                        };

                        shoppingCartListModel.DeleteShoppingCart(param);
                        break;
                    }



            }
        }


        /// <summary>
        /// Runs after a request finishes. A delete removes the chosen items locally and then
        /// reloads. A reload clears the selection lists and sets the prompt and total visibilities.
        /// </summary>
        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                //购物车删除
                case RequestMethod.ShoppingCart_Del_req:
                    switch (SelectedIndex)
                    {
                        //有效宝贝
                        case 0:
                            if (shoppingCartListModel.isDelSuccess)
                            {
                                int listCount = MyShoppingCartView.list.Count;
                                var list = MyShoppingCartView.list;
                                // listCount is read again after each removal, so if the chosen
                                // list shrinks, the loop stops at its new size instead of indexing
                                // past it.
                                for (int i = 0; i < listCount; i++)
                                {
                                    this.ShoppingCartListModel.CartValidCollecton.Remove(list[i]);
                                    listCount = MyShoppingCartView.list.Count;
                                }
                            }
                            if(ShoppingCartListModel.CartValidCollecton.Count <= 0)
                            {
                                // Shows a total of "0.00" once no valid items remain.
                                ShoppingCartListModel.TotalPrice = String.Format("{0:0.00}", "0.00");
                            }
                            // The flag is reset so the next delete starts from false. The list is
                            // fetched again whether or not the delete succeeded.
                            shoppingCartListModel.isDelSuccess = false;
                            RunMethod(RequestMethod.ShoppingCart_GetList_req);
                            SelectionEnabled = true;

                            break;
                        //失效宝贝
                        case 1:
                            if (shoppingCartListModel.isDelSuccess)
                            {
                                int listCount = MyShoppingCartView.list2.Count;
                                var list = MyShoppingCartView.list2;
                                // Same removal loop for invalid items, with the count read again
                                // from list2 after each removal.
                                for (int i = 0; i < listCount; i++)
                                {
                                    this.ShoppingCartListModel.CartInvalidCollection.Remove(list[i]);
                                    listCount = MyShoppingCartView.list2.Count;
                                }
                            }
                            if (ShoppingCartListModel.CartInvalidCollection.Count <= 0)
                            {
                                ShoppingCartListModel.InvalidTotalPrice = String.Format("{0:0.00}", "0.00");
                            }
                            // Reset and reload as on the valid tab. Selection on the invalid list
                            // is switched back on.
                            shoppingCartListModel.isDelSuccess = false;
                            RunMethod(RequestMethod.ShoppingCart_GetList_req);
                            InValidSelectionEnabled = true;

                            break;
                    }
                    break;
                //购物车列表加载完成
                case RequestMethod.ShoppingCart_GetList_req:
                    SelectionEnabled = true;

                    // Both selection lists are cleared after a reload, so items chosen before it
                    // no longer count for paying or deleting.
                    MyShoppingCartView.list.Clear();
                    MyShoppingCartView.list2.Clear();


                    // Each tab shows its total when its collection has items and its empty prompt
                    // when it has none, in the same way as SelectionChanged.
                    if (ShoppingCartListModel.CartValidCollecton.Count > 0)
                    {
                        ShoppingCartListModel.ValidPromptVisibility = Visibility.Collapsed;
                        ShoppingCartListModel.ValidTotalPriceVisibility = Visibility.Visible;
                    }
                    else
                    {
                        ShoppingCartListModel.ValidPromptVisibility = Visibility.Visible;
                        ShoppingCartListModel.ValidTotalPriceVisibility = Visibility.Collapsed;
                    }

                    if (ShoppingCartListModel.CartInvalidCollection.Count > 0)
                    {
                        ShoppingCartListModel.InvalidPromptVisibility = Visibility.Collapsed;
                        ShoppingCartListModel.InvalidTotalPriceVisibility = Visibility.Visible;
                    }
                    else
                    {
                        ShoppingCartListModel.InvalidPromptVisibility = Visibility.Visible;
                        ShoppingCartListModel.InvalidTotalPriceVisibility = Visibility.Collapsed;
                    }
                    break;
            }
        }
        #endregion
    }
}
