/*
 * Backs the page that edits a single shopping-cart entry. OnNavigatedTo receives the items to
 * edit, sets their template heights and remembers the first item's price and quantity. The delete
 * and save commands call RunMethod with an operation name, and DataBind and GetDataCompleted
 * switch on the same names. DataBind sends a delete or a quantity update for the first item
 * through the edit list model. GetDataCompleted goes back with a reload flag on success, and
 * OnNavigatedFrom puts back the remembered price and quantity when neither operation is marked
 * successful.
 */
using System.Windows.Navigation;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using TMSDK.TmClient;
using TDownload = System.Collections.Generic.Dictionary<string, object>;
using System.Collections.Generic;
using LanroVik.Navigation;
using com.norvalia.common;
using com.norvalia.communication;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 购物车编辑VIEWMODEL
    /// </summary>
    public class MyShoppingCartEditViewModel : TMViewModelBase
    {
        /// <summary>
        /// 构造方法创建删除购物车
        /// </summary>
        public MyShoppingCartEditViewModel()
        {
            DeleteActionCommand = new ActionCommand<object>(DeleteCommand);
            SaveCommand = new ActionCommand<object>(UpdateShoppingCart);
        }

        /// <summary>
        /// 删除购物车响应
        /// </summary>
        /// <param name="o">空参数</param>
        void DeleteCommand(object o)
        {
            // Deletion runs only after the user confirms with OK; Cancel leaves the cart
            // unchanged.
            if (System.Windows.MessageBox.Show("确定要删除该宝贝吗？", "提示", System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
            {
                RunMethod("DEL_SHOPPINGCART", true, false, true, false);
            }
        }

        /// <summary>
        /// 刷新购物车响应
        /// </summary>
        /// <param name="o">空参数</param>
        void UpdateShoppingCart(object o)
        {
            RunMethod("UPDATE_SHOPPINGCART", true, false, true, false);
        }

        public override void OnNavigatedFrom(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(context, mode, navigationContext);

            // If neither a delete nor an update is marked successful, the first item's price and
            // quantity go back to the values saved on arrival. This undoes unsaved edits, such as
            // those made by the plus button.
            if (!editListModel.isDelSuccess && !editListModel.isUpdateSuccess)
            {
                EditCartList[0].Price = price;
                EditCartList[0].Quantity = num;
            }
        }

        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // Items are read only on a new navigation, so coming back to this page does not
            // overwrite the saved price and quantity.
            if (context!=null&&mode==NavigationMode.New)
            {
                TDownload dic = context.Parameters;
                if (dic!=null)
                {
                    if (dic.ContainsKey("edit_items"))
                    {
                        EditCartList = dic["edit_items"] as List<MyShoppingCartItem>;
                        // Every item gets height 156, and then the last one is raised to 204; with
                        // a single item, that item ends at 204.
                        for (int i = 0; i < EditCartList.Count; i++)
                        {
                            EditCartList[i].TemplateHeight = "156";
                        }

                        EditCartList[EditCartList.Count - 1].TemplateHeight = "204";

                        // OnNavigatedFrom restores these copies when the edit is not saved.
                        price = EditCartList[0].Price;
                        num = EditCartList[0].Quantity;
                    }
                }
            }
        }
        /// <summary>
        /// 数据绑定,外部通知绑定
        /// </summary>
        /// <param name="m">请求字符</param>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "DEL_SHOPPINGCART":
                    // The handler is removed before it is added, so there is only one subscription
                    // however many times the command runs.
                    editListModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    editListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    MyShoppingCartEditListModel cart = editListModel.SetParams();
                    // The delete targets the first item's hidden item id and a one-element list
                    // holding its cart id.
                    DelCartParam delcartpra = new DelCartParam()
                    {
                        AuctionNumId = EditCartList[0].HiddenItemID,
                        CartIds = new List<string>(){EditCartList[0].HiddenCartID }
                    };
                    cart.DeleteShoppingCart(delcartpra);
                    break;
                case "UPDATE_SHOPPINGCART":
                    editListModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    editListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    MyShoppingCartEditListModel carts = editListModel.SetParams();
                    // The update sends the first item's current quantity as text, including any
                    // increments made on this page.
                    UpdateCartCountParam upcartpra = new UpdateCartCountParam()
                    {
                        AuctionNumId = EditCartList[0].HiddenItemID,
                        CartId = EditCartList[0].HiddenCartID,
                        Quantity = EditCartList[0].Quantity.ToString()
                    };
                    carts.UpdateShoppingCart(upcartpra);
                    break;
            }
        }

        /// <summary>
        /// 能返回的方法继承下去，不让某些方法对其响应
        /// </summary>
        /// <param name="method">请求字符</param>
        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "DEL_SHOPPINGCART":
                    // On success, the page goes back and passes needToReload = true to the page it
                    // returns to.
                    if (editListModel.isDelSuccess)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("needToReload", true);
                        NavigationService.GoBackWithParam(dic);
                    }
                    // The flag is cleared whether or not it was set, so the next request starts
                    // from false.
                    editListModel.isDelSuccess = false;
                    break;
                case "UPDATE_SHOPPINGCART":
                    // This follows the same pattern as delete: go back with needToReload only on
                    // success, then clear the flag.
                    if (editListModel.isUpdateSuccess)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("needToReload", true);
                        NavigationService.GoBackWithParam(dic);
                    }
                    editListModel.isUpdateSuccess = false;
                    break;

            }
        }

        /// <summary>
        /// 对MODEL的ISDELSUCCESS的内存数据变更通知
        /// </summary>
        public MyShoppingCartEditListModel EditListModel
        {
            get
            {
                return editListModel;
            }
            set
            {
                // Notification is raised only when a different model instance is assigned.
                if (editListModel != value)
                {
                    editListModel = value;
                    RaisePropertyChanged("EditListModel");
                }
            }
        }

        /// <summary>
        /// 编辑购物车单项
        /// </summary>
        private MyShoppingCartEditListModel editListModel = new MyShoppingCartEditListModel();
        /// <summary>
        /// 编辑购物车商品列表
        /// </summary>
        public List<MyShoppingCartItem> EditCartList
        {
            get
            {
                return editCartList;
            }
            set
            {
                // Notification is raised only for a different list instance; changes inside the
                // list raise nothing.
                if (value != editCartList)
                {
                    editCartList = value;
                    RaisePropertyChanged("EditCartList");
                }
            }
        }
        /// <summary>
        /// 编辑购物车商品列表
        /// </summary>
        private List<MyShoppingCartItem> editCartList = new List<MyShoppingCartItem>();
        /// <summary>
        /// 删除商品命令
        /// </summary>
        public IActionCommand<object> DeleteActionCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 保存购物车命令
        /// </summary>
        public IActionCommand<object> SaveCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 用户所选SELECTED的值,只用于TextBox的EnterKeyExecuteCommand添加使用
        /// （已经移动到转发到ITEM的选中上）
        /// </summary>
        private object selectedItem = null;

        /// <summary>
        /// 用户所选SELECTED的值,只用于TextBox的EnterKeyExecuteCommand添加使用
        /// （已经移动到转发到ITEM的选中上）
        /// </summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (value != selectedItem)
                {
                    selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// These hold the first item's price and quantity as they were on arrival; OnNavigatedFrom
        /// restores them.
        /// </summary>
        string price = "0";
        long num = 0;
    }

}
