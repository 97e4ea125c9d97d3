/*
 * Turns a cart trade buy-info response into one bindable entry per shop order and keeps a running
 * total price. On success, RequestCallbackFunc rebuilds CartList and gives each entry a list of
 * shipping choices headed by a placeholder, its item lines, and a handler for shipping selection
 * changes. The total starts as the sum of the item promotion prices. Each shipping change
 * subtracts the entry's last chosen fee and adds the new one.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using com.norvalia.belrivia;
using LanroVik.Core;
using System.Windows;
using com.norvalia.common;
using com.norvalia.communication;
namespace DorviNix.ViewModels
{
    public class AuctionTradeBuyInfoItemModel_List:ItemModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilt in place on each successful result, so views bound to this collection stay
        /// attached to it.
        /// </summary>
        public ObservableCollection<AuctionTradeBuyInfoItemData_List> CartList { get; set; }
        private CartTradeBuyInfoImp cartTradeBuyInfoImp;
        /// <summary>
        /// Kept as text formatted with two decimals; the shipping handler parses it back to
        /// recompute the total.
        /// </summary>
        private string totalPriceWithPostFee;
        public string TotalPriceWithPostFee
        {
            get { return totalPriceWithPostFee; }
            set
            {
                if (totalPriceWithPostFee != value)
                {
                    totalPriceWithPostFee = value;
                    NotifyPropertyChanged("TotalPriceWithPostFee");
                }
            }
        }
        public AuctionTradeBuyInfoItemModel_List()
        {
            this.cartTradeBuyInfoImp = new CartTradeBuyInfoImp();
            this.CartList = new ObservableCollection<AuctionTradeBuyInfoItemData_List>();
            this.SetImpPro(this.cartTradeBuyInfoImp);
        }
        public void FetchData()
        {
            this.cartTradeBuyInfoImp.FetchData(null);
        }
        /// <summary>
        /// Returns this so that calls can chain before FetchData.
        /// </summary>
        public AuctionTradeBuyInfoItemModel_List SetParams(BaseParam param)
        {
            this.cartTradeBuyInfoImp.SetParams(param);
            return this;
        }
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {          
            switch (eId)
            {
                case BusinessRequestType.CART_TRADE_BUY_INFO_REQ:
                    {
                        // Tags the method name for every result code, before the success check.
                        this.SetMethod("AUCTION_CART_TRADEBUYINFO_REQ");
                        if (rId == TbResultCode.TBR_SUCCESS)
                        {
                            // Cleared first so that a repeated result doesn't append duplicate
                            // entries.
                            this.CartList.Clear();
                            double amount = 0.0;
                            foreach (var cart in this.cartTradeBuyInfoImp.TradeBuyInfoItem.CartOrderManifestPartList)
                            {
                                AuctionTradeBuyInfoItemData_List data = new AuctionTradeBuyInfoItemData_List();
                                data.Addressitem = this.cartTradeBuyInfoImp.TradeBuyInfoItem.AddressPart;
                                data.ShopName = cart.CartConfig.Name;
                                data.Identity = cart.OrderIdentity;
                                data.OrderManifestPart = this.cartTradeBuyInfoImp.TradeBuyInfoItem.CartOrderManifestPartList;
                                data.ManiInfo = this.cartTradeBuyInfoImp.TradeBuyInfoItem.ManifestPart;
                                // The handler is attached to each newly created entry; every
                                // result creates its entries from scratch.
                                data.AuctionShippingSelectionChanged += new RoutedEventHandler(data_AuctionShippingSelectionChanged);
                                //默认值设置
                                data.OldAuctionShipping = new AuctionShipping() { Desc = "请选择", Price = 0.0, ShippingDesc = "请选择", ShippingType = TradeOrderParam.ShippingType.INVALID };
                                // The list starts with a placeholder priced 0 that matches
                                // OldAuctionShipping, so the first real choice adds its full fee
                                // to the total.
                                data.AuctionShippingCollection = new ObservableCollection<AuctionShipping>();
                                data.AuctionShippingCollection.Add(new AuctionShipping() { Desc = "请选择", Price = 0.0, ShippingDesc = "请选择", ShippingType = TradeOrderParam.ShippingType.INVALID });
                                foreach (var ship in cart.CartOrderPostPart.OrderPostInfoPartList)
                                {
                                    // Free choices show only the name. Other choices append the
                                    // fee, e.g. PostFee 12.5 shows as name + " ￥ 12.50".
                                    if (ship.Mode == TradeOrderParam.ShippingType.FREE)
                                    {
                                        data.AuctionShippingCollection.Add(new AuctionShipping { Desc = ship.Name, Price = ship.PostFee, ShippingType = ship.Mode, ShippingDesc = ship.Name });
                                    }
                                    else
                                    {
                                        data.AuctionShippingCollection.Add(new AuctionShipping { Desc = ship.Name, Price = ship.PostFee, ShippingType = ship.Mode, ShippingDesc = ship.Name + " ￥ " + string.Format("{0:0.00}", ship.PostFee) });
                                    }

                                }
                                foreach (var item in cart.CartItemManifestPartList)
                                {
                                    string skuStr = "";
                                    Dictionary<string, string> skuInfo = item.CartItemDisplayPart.SkuInfo;
                                    Dictionary<string, string>.KeyCollection kc = skuInfo.Keys;
                                    // Each sku pair becomes key:value; for example, colour red and
                                    // size M give colour:red;size:M; in the map's enumeration
                                    // order.
                                    foreach (var key in kc)
                                    {
                                        skuStr += key + ":" + skuInfo[key] + ";";
                                    }
                                    ItemData_List itemData = new ItemData_List();
                                    itemData.Price = item.CartItemDisplayPart.PromPrice;
                                    itemData.Quantity = item.CartItemDisplayPart.Quantity.ToString();
                                    itemData.SkuStr = skuStr;
                                    itemData.Title = item.CartItemDisplayPart.Title;
                                    data.List.Add(itemData);
                                    // Adds one promotion price per item line; for example, lines
                                    // priced 10 and 5.5 give a total of 15.50 before shipping.
                                    amount += item.CartItemDisplayPart.PromPrice;
                                }
                                this.CartList.Add(data);
                            }
                            TotalPriceWithPostFee = string.Format("{0:0.00}", amount);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        void data_AuctionShippingSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                //最终价格计算
                var data = sender as AuctionTradeBuyInfoItemData_List;
                // Example: with a total of 15.50, an old fee of 0 and a new fee of 8, the total
                // becomes 23.50; switching again to a fee of 5 gives 23.50 - 8 + 5 = 20.50.
                TotalPriceWithPostFee = string.Format("{0:0.00}", double.Parse(TotalPriceWithPostFee) - data.OldAuctionShipping.Price + data.SelectedAuctionShipping.Price);
                // A copy of the selection is stored, so the next change subtracts exactly this
                // fee.
                data.OldAuctionShipping = new AuctionShipping() { Desc = data.SelectedAuctionShipping.Desc, Price = data.SelectedAuctionShipping.Price, ShippingDesc = data.SelectedAuctionShipping.ShippingDesc, ShippingType = data.SelectedAuctionShipping.ShippingType };
            }
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// NotifyPropertyChanged raises this only for TotalPriceWithPostFee.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
