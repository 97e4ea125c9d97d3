/*
 * Cart view model. It creates one CartBusiness in the constructor and hands it to SetImpPro.
 * GetShoppingCart and DeleteShoppingCart start requests on it, and RequestCallbackFunc handles
 * results by event id. For 281 with success, it rebuilds the valid and invalid collections from
 * the business object's lists, one MyShoppingCartItem per entry inside each seller group, and sums
 * invalid prices into InvalidTotalPrice. For 278 with success, it shows a toast and sets
 * isDelSuccess. Properties raise PropertyChanged only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class MyShoppingCartListModel : ItemModelBase,INotifyPropertyChanged
    {

        /// <summary>
        /// The callback clears and refills this same instance. Bound lists therefore update through
        /// collection events rather than a property change, and the setter notifies only if a
        /// different collection is assigned.
        /// </summary>
        public ObservableCollection<MyShoppingCartItem> cartValidCollecton = new ObservableCollection<MyShoppingCartItem>();
        public ObservableCollection<MyShoppingCartItem> CartValidCollecton
        {
            get { return cartValidCollecton; }
            set
            {
                if (value != cartValidCollecton)
                {
                    cartValidCollecton = value;
                    NotifyPropertyChanged("CartValidCollecton");
                }
            }
        }
        public ObservableCollection<MyShoppingCartItem> cartInvalidCollection = new ObservableCollection<MyShoppingCartItem>();
        public ObservableCollection<MyShoppingCartItem> CartInvalidCollection
        {
            get { return cartInvalidCollection; }
            set
            {
                if (value != cartInvalidCollection)
                {
                    cartInvalidCollection = value;
                    NotifyPropertyChanged("CartInvalidCollection");
                }
            }
        }
        
        private CartBusiness cartBusiniess;
        private Visibility validTotalPriceVisibility = Visibility.Collapsed;
        public Visibility ValidTotalPriceVisibility
        {
            get { return validTotalPriceVisibility; }
            set
            {
                if (value != validTotalPriceVisibility)
                {
                    validTotalPriceVisibility = value;
                    NotifyPropertyChanged("ValidTotalPriceVisibility");
                }
            }
        }
        private Visibility validPromptVisibility = Visibility.Collapsed;
        public Visibility ValidPromptVisibility
        {
            get { return validPromptVisibility; }
            set
            {
                if (value != validPromptVisibility)
                {
                    validPromptVisibility = value;
                    NotifyPropertyChanged("ValidPromptVisibility");
                }
            }
        }
        private Visibility invalidTotalPriceVisibility = Visibility.Collapsed;
        public Visibility InvalidTotalPriceVisibility
        {
            get { return invalidTotalPriceVisibility; }
            set
            {
                if (value != invalidTotalPriceVisibility)
                {
                    invalidTotalPriceVisibility = value;
                    NotifyPropertyChanged("InvalidTotalPriceVisibility");
                }
            }
        }
        private Visibility invalidPromptVisibility = Visibility.Collapsed;
        public Visibility InvalidPromptVisibility
        {
            get { return invalidPromptVisibility; }
            set
            {
                if (value != invalidPromptVisibility)
                {
                    invalidPromptVisibility = value;
                    NotifyPropertyChanged("InvalidPromptVisibility");
                }
            }
        }
        /// <summary>
        /// With a string argument the numeric format is ignored, so this simply starts as "0.00".
        /// TotalPrice is not recalculated anywhere here.
        /// </summary>
        private string totalPrice =string.Format("{0:0.00}", "0.00");
        public string TotalPrice
        {
            get
            {
                return totalPrice;
            }
            set
            {
                if (value != totalPrice)
                {
                    totalPrice = value;
                    NotifyPropertyChanged("TotalPrice");
                }
            }
        }
        private string invalidTotalPrice = "0.00";
        public string InvalidTotalPrice
        {
            get
            {
                return invalidTotalPrice;
            }
            set
            {
                if (value != invalidTotalPrice)
                {
                    invalidTotalPrice = value;
                    NotifyPropertyChanged("InvalidTotalPrice");
                }
            }
        }
        // Constructor 
        public MyShoppingCartListModel()
        {
            if (cartBusiniess == null)
            {
                cartBusiniess = new CartBusiness();
            }
            SetImpPro(cartBusiniess);
        }

        

        /// <summary>
        /// The list rebuild lives in RequestCallbackFunc under event 281.
        /// </summary>
        public void GetShoppingCart()
        {
            cartBusiniess.FetchCartAuctionList(null);
        }
        /// <summary>
        /// 为了连接性强一些
        /// </summary>
        /// <returns></returns>
        public MyShoppingCartListModel SetParams()
        {
            return this;
        }
        public void DeleteShoppingCart(DelCartParam param)
        {
            cartBusiniess.DelAuctionCart(param , null);
        }
        /// <summary>
        /// Set to true only on a successful delete and not reset in this class, so a caller that
        /// checks it must clear it.
        /// </summary>
        public bool isDelSuccess = false;
        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            switch (eId)
            {
                case 278:
                    // SetMethod runs before the result check, so it is called on failure too.
                    SetMethod("DEL_SHOPPINGCART");
                    if (rId == TbResultCode.TBR_SUCCESS)
                    {
                        TMMesssageToast.Show("宝贝删除成功！");
                        isDelSuccess = true;
                    }
                    break;
                case 281:
                    SetMethod("GET_ALL_SHOPPINGCART_LIST");
                    if (rId == TbResultCode.TBR_SUCCESS)
                    {
                        // Both lists and the invalid total are reset first, so repeated fetches
                        // replace the data instead of adding to it.
                        CartValidCollecton.Clear();
                        CartInvalidCollection.Clear();
                        InvalidTotalPrice = "0.00";
                        // Each CartItemInfo is one seller group. Its name and id are copied into
                        // every item built from its CartList.
                        foreach (CartItemInfo it in cartBusiniess.CartAuctionItem.ValidList)
                        {
                            foreach (CartAuctionInfo item in it.CartList)
                            {
                                MyShoppingCartItem mscItem = new MyShoppingCartItem();

                                mscItem.SellerName = it.CartConfig.Name;
                                mscItem.SellerID = it.CartConfig.Id;

                                mscItem.ImageURL = item.CartItemDisplayPart.pic;
                                // The price is PromPrice.ToString() in the current culture, not
                                // fixed to two decimals.
                                mscItem.Price = item.CartItemDisplayPart.PromPrice.ToString();
                                mscItem.Quantity = item.CartItemDisplayPart.Quantity;
                                mscItem.SkuInfo = item.CartItemDisplayPart.SkuInfo;
                                mscItem.Title = item.CartItemDisplayPart.Title;

                                Dictionary<string, string> t_dictionary = item.CartItemDisplayPart.SkuInfo;
                                var keysMe = t_dictionary.Keys;
                                // Builds "key:value;" pairs in dictionary order. For example,
                                // {Color:Red, Size:M} appends "Color:Red;Size:M;" to Sku.
                                foreach (var key in keysMe)
                                {
                                    mscItem.Sku += key.ToString() + ":" + t_dictionary[key.ToString()] + ";";
                                }

                                mscItem.HiddenCartID = item.CartItemHiddenPart.CartId;
                                mscItem.HiddenItemID = item.CartItemHiddenPart.ItemId;
                                mscItem.HiddenJsonOldPrice = item.CartItemHiddenPart.JsonOldPrice.ToString();
                                mscItem.HiddenRawPrice = item.CartItemHiddenPart.RawPrice.ToString();
                                mscItem.HiddenSkuID = item.CartItemHiddenPart.SkuId;

                                CartValidCollecton.Add(mscItem);
                            }
                        }
                        // Only the last valid item gets TemplateHeight "148". The others keep
                        // whatever MyShoppingCartItem sets by default.
                        if (CartValidCollecton.Count >= 1)
                        {
                            CartValidCollecton[CartValidCollecton.Count - 1].TemplateHeight = "148";
                        }

                        // Invalid entries are mapped the same way and also added to the running
                        // total.
                        foreach (CartItemInfo it in cartBusiniess.CartAuctionItem.InvalidList)
                        {
                            foreach (CartAuctionInfo item in it.CartList)
                            {
                                MyShoppingCartItem mscItem = new MyShoppingCartItem();

                                mscItem.SellerName = it.CartConfig.Name;
                                mscItem.SellerID = it.CartConfig.Id;

                                mscItem.ImageURL = item.CartItemDisplayPart.pic;
                                mscItem.Price = item.CartItemDisplayPart.PromPrice.ToString();
                                mscItem.Quantity = item.CartItemDisplayPart.Quantity;
                                mscItem.SkuInfo = item.CartItemDisplayPart.SkuInfo;
                                mscItem.Title = item.CartItemDisplayPart.Title;

                                Dictionary<string, string> t_dictionary = item.CartItemDisplayPart.SkuInfo;
                                var keysMe = t_dictionary.Keys;
                                foreach (var key in keysMe)
                                {
                                    mscItem.Sku += key.ToString() + ":" + t_dictionary[key.ToString()] + ";";
                                }

                                mscItem.HiddenCartID = item.CartItemHiddenPart.CartId;
                                mscItem.HiddenItemID = item.CartItemHiddenPart.ItemId;
                                mscItem.HiddenJsonOldPrice = item.CartItemHiddenPart.JsonOldPrice.ToString();
                                mscItem.HiddenRawPrice = item.CartItemHiddenPart.RawPrice.ToString();
                                mscItem.HiddenSkuID = item.CartItemHiddenPart.SkuId;
                                CartInvalidCollection.Add(mscItem);
                                // The total round-trips through text: parse, add PromPrice,
                                // reformat to two decimals. For example, "0.00" plus 12.5 gives
                                // "12.50", and then plus 3.25 gives "15.75". Each step raises
                                // PropertyChanged.
                                InvalidTotalPrice = string.Format("{0:0.00}", (item.CartItemDisplayPart.PromPrice + Double.Parse(InvalidTotalPrice)));
                            }
                        }
                        if (CartInvalidCollection.Count >= 1)
                        {
                            // As with the valid list, only the last invalid item gets the "148"
                            // height.
                            CartInvalidCollection[CartInvalidCollection.Count - 1].TemplateHeight = "148";
                        }
                    }
                    break;
                default:
                    break;
            }   
        }
        

        #region INotifyPropChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
