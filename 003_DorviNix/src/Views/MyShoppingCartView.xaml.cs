/*
 * Drives the shopping cart page's two multi-select lists. The checked items of the first list are
 * mirrored into the static list, and their Price values are summed into the total label. That same
 * list feeds the pay button, which navigates to order creation, and the delete request sent
 * through CartBusiness. Tapping a row instead replaces the list's contents with just that item and
 * opens the edit page. Because list and list2 are static, their contents survive navigation and
 * are shared by every instance of the page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using LanroVik.Controls;
using LanroVik.Navigation;
using LanroVik.ViewModels;
using DorviNix.ViewModels;
using UIExtensionMethods;


namespace DorviNix.Views
{
    public partial class MyShoppingCartView : TMBaseView
    {
        /// <summary>
        /// This list is handed by reference to the edit and order pages under "edit_items", so
        /// clearing or refilling it here changes what those pages see.
        /// </summary>
        public static List<MyShoppingCartItem> list = new List<MyShoppingCartItem>();
        /// <summary>
        /// Holds the checked items of the second list, rebuilt on each of its selection changes.
        /// </summary>
        public static List<MyShoppingCartItem> list2 = new List<MyShoppingCartItem>();

        public MyShoppingCartView()
        {
            InitializeComponent();

            this.Loaded += MyShoppingCartView_Loaded;
        }

        void MyShoppingCartView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ValidShoppingCartList.IsSelectionEnabled = true;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Returning from another page turns the check boxes back on for the first list, and
            // list holds its checked items again (the edit page was handed the tapped one in it).
            if (e.NavigationMode == NavigationMode.Back)
            {
                this.ValidShoppingCartList.IsSelectionEnabled = true;
                // Passing nulls works because the handler does not use its arguments.
                ValidShoppingCartList_SelectionChanged(null, null);
            }
        }

        private void Grid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Replaces list with only the tapped row's item before navigating, so any previously
            // checked items are dropped from it.
            if (sender != null && ((sender as Grid).DataContext as MyShoppingCartItem) != null)
            {
                list.Clear();
                list.Add((sender as Grid).DataContext as MyShoppingCartItem);
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("edit_items", list);
                this.NavigationService.Navigate(PageType.Get("MyShoppingCartEditView"), dic);
            }
        }

        private void ValidShoppingCartList_SelectionChanged(object sender, SelectionChangedEventArgs e)
       {
            
            list.Clear();
            double totalPrice = 0;
            foreach (MyShoppingCartItem editItem in ValidShoppingCartList.SelectedItems)
            {
                list.Add(editItem);
                // double.Parse uses the current culture and throws on a non-numeric Price. For
                // example, prices "12.5" and "3" give 15.5, which is shown as "15.50".
                totalPrice +=  double.Parse(editItem.Price);
            }
            this.tbl_TotalPrice.Text= string.Format("{0:0.00}",totalPrice);
        }

        private void btn_pay_Click(object sender, EventArgs e)
        {
            if (list != null && list.Count > 0)
            {
                List<BuyToCreateOrderViewParam> dicParams = new List<BuyToCreateOrderViewParam>();
                List<string> cartIds = new List<string>();
                foreach (MyShoppingCartItem editItem in list)
                {
                    BuyToCreateOrderViewParam paramm = new BuyToCreateOrderViewParam();
                    paramm.BuyNum = int.Parse(editItem.Quantity.ToString());
                    paramm.SelectedSkuId = editItem.HiddenSkuID;
                    paramm.ShopName = editItem.SellerName;
                    paramm.Title = editItem.Title;
                    // The line total is HiddenRawPrice times Quantity, so "2.5" × 4 gives "10".
                    // The on-screen total sums Price instead.
                    paramm.TotalPrice = (double.Parse(editItem.HiddenRawPrice) * editItem.Quantity).ToString();
                    paramm.AuctionId = editItem.HiddenItemID;
                    paramm.SelectedSkuStr = editItem.Sku;
                    dicParams.Add(paramm);
                    cartIds.Add(editItem.HiddenCartID);
                }
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("edit_items", list);
                dic.Add("params_buy_to_createorder_view_list", dicParams);//在这个页面立即购买会用到
                dic.Add("fromShoppingCart", true);
                // The pay request carries the items, one order parameter per item, a flag marking
                // the shopping cart as the source, and the cart ids in the same order as the
                // parameters.
                dic.Add("cartID", cartIds);

                NavigationService.Navigate(PageType.Get("AuctionCreateOrderView"), dic);
            }
            
        }

        private void btn_edit_Click(object sender, EventArgs e)
        {
            if (list != null && list.Count > 0)
            {
                // Despite its name, this button deletes: the cart ids of the items in list go into
                // one DelCartParam.
                List<string> delCartIds = new List<string>();
                foreach (MyShoppingCartItem editItem in list)
                {
                    delCartIds.Add(editItem.HiddenCartID);
                }
                com.norvalia.communication.DelCartParam param = new com.norvalia.communication.DelCartParam();
                param.CartIds = delCartIds;

                com.norvalia.belrivia.CartBusiness business = new com.norvalia.belrivia.CartBusiness();
                // Each click creates a new CartBusiness with its own handler, so each delete gets
                // its own callback.
                business.HandleTBEvent += new EventHandler<com.norvalia.belrivia.TBEventArgs>(c_HandleTBEvent);
                business.DelAuctionCart(param);
            }
        }

        void c_HandleTBEvent(object sender, com.norvalia.belrivia.TBEventArgs e)
        {
            if (e.m_EventId == 278)
            {
                if (e.m_Result == com.norvalia.common.TbResultCode.RESULT_SUCCESS)
                {
                    MyShoppingCartListModel model = new MyShoppingCartListModel();

                    // Toasts go through the dispatcher so they appear on the UI thread, whichever
                    // thread raised the event.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        TMMesssageToast.Show("宝贝删除成功！");
                    });

                    // Clearing list empties the selection used by pay and delete, but the list
                    // control's checked items are not changed here.
                    list.Clear();

                }
                else
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        TMMesssageToast.Show(e.m_Description);
                    });
                }
            }
        }


        

        private void ValidShoppingCartList2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            list2.Clear();
            foreach (MyShoppingCartItem editItem in ValidShoppingCartList2.SelectedItems)
            {
                list2.Add(editItem);
            }
        }

        private void ValidShoppingCartList2_IsSelectionEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Whenever selection mode changes, it is switched straight back on. Setting true when
            // it is already true raises no further change, so this does not loop, and the list
            // stays in checkbox mode.
            this.ValidShoppingCartList2.IsSelectionEnabled = true;
        }

        private void ValidShoppingCartList_IsSelectionEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ValidShoppingCartList.IsSelectionEnabled = true;
        }
        
    }
}
