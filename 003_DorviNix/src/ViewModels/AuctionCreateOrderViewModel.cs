/*
 * Drives an order-confirmation page that runs in one of two modes: a single item bought directly,
 * or several entries brought over from the shopping cart. OnNavigatedTo or Restore sets the mode
 * flags and the incoming parameters. OnInitializedFinished then seeds the display data and starts
 * the address request. Each completed request is chained in GetDataCompleted, from address to
 * shipping/trade info, and from the created order to a WAPView page carrying the payment URL.
 * DoCreateOrderCommand checks that the prerequisite requests succeeded and that the shipping and
 * address inputs are valid before it runs the order request. A non-buy-now single item is instead
 * added to the cart through a separate event-driven path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using com.norvalia.communication;
using System.Windows;
using LanroVik.Navigation;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Request names such as "AUCTION_ADDRESS_REQ" are plain strings shared by RunMethod, DataBind,
    /// GetDataCompleted and the IsComplatedAndRequestSuccessed/IsComplatedAndRequestFaild checks,
    /// so renaming one means changing every place it appears.
    /// </summary>
    public class AuctionCreateOrderViewModel : TMViewModelBase
    {
        /// <summary>
        /// 购物车条目
        /// </summary>
        public BuyToCreateOrderViewParam Params_BuyToCreateOrder_View { get; set; }
        /// <summary>
        /// Used only in cart mode, where OnInitializedFinished turns each entry into one
        /// AuctionCreateOrderItemData; if it is null, no entries are built and no address request
        /// is started.
        /// </summary>
        public List<BuyToCreateOrderViewParam> Params_BuyToCreateOrder_View_List { get; set; }
        /// <summary>
        /// Cart entry ids sent with AUCTION_CART_TRADEBUYINFO_REQ; replaced by the "cartID"
        /// navigation parameter and kept across tombstoning through Save/Restore.
        /// </summary>
        private List<string> CartID = new List<string>();

        /// <summary>
        /// Per-entry display data for cart mode, appended to in OnInitializedFinished with
        /// TotalPriceAndPostFee starting equal to TotalPrice.
        /// </summary>
        private List<AuctionCreateOrderItemData> _tmAuctionCreateOrderItemData_List = new List<AuctionCreateOrderItemData>();
        public List<AuctionCreateOrderItemData> TmAuctionCreateOrderItemData_List
        {
            get
            {
                return this._tmAuctionCreateOrderItemData_List;
            }
            set
            {
                if (this._tmAuctionCreateOrderItemData_List != value)
                {
                    this._tmAuctionCreateOrderItemData_List = value;
                    this.RaisePropertyChanged("TmAuctionCreateOrderItemData_List");
                }
            }
        }

        /// <summary>
        /// Model behind the cart trade-info request; its CartList is read both by the cart
        /// validation in DoCreateOrderCommand and by SHOPPINGCART_CREATEORDER_REQ to build the
        /// order identities.
        /// </summary>
        private DorviNix.ViewModels.AuctionTradeBuyInfoItemModel_List auctionTradeBuyInfoItemModel_List = new DorviNix.ViewModels.AuctionTradeBuyInfoItemModel_List();
        public DorviNix.ViewModels.AuctionTradeBuyInfoItemModel_List AuctionTradeBuyInfoItemModel_List
        {
            get
            {
                return this.auctionTradeBuyInfoItemModel_List;
            }
            set
            {
                if (this.auctionTradeBuyInfoItemModel_List != value)
                {
                    this.auctionTradeBuyInfoItemModel_List = value;
                    this.RaisePropertyChanged("AuctionTradeBuyInfoItemModel_List");
                }
            }
        }

        /// <summary>
        /// Model for the cart order request; after it completes, its payURL decides whether
        /// GetDataCompleted navigates on.
        /// </summary>
        private DorviNix.ViewModels.AuctionCreateOrderItemModel_List auctionCreateOrderItemModel_List = new DorviNix.ViewModels.AuctionCreateOrderItemModel_List();
        public DorviNix.ViewModels.AuctionCreateOrderItemModel_List AuctionCreateOrderItemModel_List
        {
            get
            {
                return this.auctionCreateOrderItemModel_List;
            }
            set
            {
                if (this.auctionCreateOrderItemModel_List != value)
                {
                    this.auctionCreateOrderItemModel_List = value;
                    this.RaisePropertyChanged("AuctionCreateOrderItemModel_List");
                }
            }
        }
        private string _params_AddressId;
        /// <summary>
        /// Set on Back navigation when a params_addressId comes in; assigning a new id immediately
        /// re-runs the request that depends on the address.
        /// </summary>
        public string Params_AddressId
        {
            get
            {
                return this._params_AddressId;
            }
            set
            {
                if(this._params_AddressId!=value)
                {
                    this._params_AddressId = value;
                    // A known id only updates the local address data and refreshes shipping; an
                    // unknown id reloads the address list first.
                    if(this.auctionAddressItemModel.CheckExistsAddressById(value))
                    {
                        if (!this.isFromShoppingCart)
                        {
                            // When trade info is already loaded for the single item, shipping for
                            // the new address is added to the existing collection in place of a
                            // new trade-info request.
                            if (this.IsComplatedAndRequestSuccessed("AUCTION_TRADEBUYINFO_REQ"))
                            {
                                this.auctionTradeBuyInfoItemModel.AddShipToAuctionShippingCollection(value);
                                this._tmAuctionAddressItemData.AddressId = value;
                                this._tmAuctionAddressItemData.AddressDesc = this.auctionAddressItemModel.GetAddressDesc(value);
                                return;
                            }
                            this._tmAuctionAddressItemData.AddressId = value;
                            this._tmAuctionAddressItemData.AddressDesc = this.auctionAddressItemModel.GetAddressDesc(value);
                            // Trade info has not succeeded yet, so it is fetched now with the new
                            // address id already stored in _tmAuctionAddressItemData.
                            this.RunMethod("AUCTION_TRADEBUYINFO_REQ", true, false, true, false);
                            return;
                        }
                        else//fromShppingCart
                        {
                            this._tmAuctionAddressItemData.AddressId = value;
                            this._tmAuctionAddressItemData.AddressDesc = this.auctionAddressItemModel.GetAddressDesc(value);
                            // In cart mode the whole cart trade info is fetched again, because
                            // every entry's shipping options are tied to the address.
                            this.RunMethod("AUCTION_CART_TRADEBUYINFO_REQ", true, false, true, false);
                            return;
                            
                        }
                    }
                    else
                    {
                       // DataBind passes Params_AddressId to the address model, and completion of
                       // this request chains on to the trade-info request of the current mode in
                       // GetDataCompleted.
                       this.RunMethod("AUCTION_ADDRESS_REQ",false, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// This and IsSingleVisibility are always set as an opposite pair in OnNavigatedTo: single
        /// mode shows the single block, cart mode shows the list block.
        /// </summary>
        private Visibility isListVisibility = Visibility.Collapsed;
        public Visibility IsListVisibility
        {
            get
            {
                return this.isListVisibility;
            }
            set
            {
                if (value != this.isListVisibility)
                {
                    this.isListVisibility = value;
                    RaisePropertyChanged("IsListVisibility");
                }
            }
        }

        private Visibility isSingleVisibility = Visibility.Collapsed;
        public Visibility IsSingleVisibility
        {
            get
            {
                return this.isSingleVisibility;
            }
            set
            {
                if (value != this.IsSingleVisibility)
                {
                    this.isSingleVisibility = value;
                    RaisePropertyChanged("IsSingleVisibility");
                }
            }
        }
        /// <summary>
        /// Model for the single-item order request; it writes its result, including AlipayUrl, into
        /// _tmAuctionCreateOrderItemData.
        /// </summary>
        private AuctionCreateOrderItemModel auctionCreateOrderItemModel = new AuctionCreateOrderItemModel();
        private AuctionCreateOrderItemData _tmAuctionCreateOrderItemData = new AuctionCreateOrderItemData();

        /// <summary>
        /// Besides fetching, the address model answers CheckExistsAddressById and GetAddressDesc
        /// for the Params_AddressId setter.
        /// </summary>
        AuctionAddressItemModel auctionAddressItemModel = new AuctionAddressItemModel();
        AuctionTradeBuyInfoItemModel auctionTradeBuyInfoItemModel = new AuctionTradeBuyInfoItemModel();
        
        public AuctionCreateOrderItemData TmAuctionCreateOrderItemData
        {
            get
            {
                return this._tmAuctionCreateOrderItemData;
            }
            set
            {
                if (this._tmAuctionCreateOrderItemData != value)
                {
                    this._tmAuctionCreateOrderItemData = value;
                    this.RaisePropertyChanged("TmAuctionCreateOrderItemData");
                }
            }
        }
        /// <summary>
        /// Trade info for the single item; the constructor subscribes to its shipping-selection
        /// event on this initial instance to keep the displayed total current.
        /// </summary>
        private AuctionTradeBuyInfoItemData _tmAuctionTradeBuyInfoItemData = new AuctionTradeBuyInfoItemData();
        public AuctionTradeBuyInfoItemData TmAuctionTradeBuyInfoItemData
        {
            get
            {
                return this._tmAuctionTradeBuyInfoItemData;
            }
            set
            {
                if (this._tmAuctionTradeBuyInfoItemData != value)
                {
                    this._tmAuctionTradeBuyInfoItemData = value;
                    this.RaisePropertyChanged("TmAuctionTradeBuyInfoItemData");
                }
            }
        }


        /// <summary>
        /// Filled by the address request and read as the address id by the trade-info request, by
        /// the cart trade-info request and by order validation.
        /// </summary>
        private AuctionAddressItemData _tmAuctionAddressItemData = new AuctionAddressItemData();
        public AuctionAddressItemData TmAuctionAddressItemData
        {
            get
            {
                return this._tmAuctionAddressItemData;
            }
            set
            {
                if(this._tmAuctionAddressItemData!=value)
                {
                    this._tmAuctionAddressItemData = value;
                    this.RaisePropertyChanged("TmAuctionAddressItemData");
                }
            }
        }

        /// <summary>
        /// Bound to the order button; it validates and then starts either the single or the cart
        /// order request.
        /// </summary>
        public IActionCommand<object> DoCreateOrderCommand { get; private set; }
        public IActionCommand<object> DoGoToAddressManageViewCommand { get; private set; }

        /// <summary>
        /// Built by DoCreateOrderCommand just before AUCTION_CREATEORDER_REQ runs, and read by
        /// DataBind when that request is bound.
        /// </summary>
        private TradeOrderParam _tradeOrderParam;

        /// <summary>
        /// Both flags come from navigation parameters or tombstone state and must be set before
        /// OnInitializedFinished, which branches on them.
        /// </summary>
        private bool isFromShoppingCart;
        private bool buyNow = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public AuctionCreateOrderViewModel()
        {
            
            // Recomputes the total shown with postage whenever the chosen shipping option changes.
            _tmAuctionTradeBuyInfoItemData.AuctionShippingSelectionChanged += (s, e) =>
                {
                    if (_tmAuctionTradeBuyInfoItemData.SelectedAuctionShipping != null)
                    {
                        // TotalPrice is parsed from text and the shipping price is added, e.g.
                        // "25.5" with a price of 10 gives "35.50" through the "0.00" format.
                        TmAuctionCreateOrderItemData.TotalPriceAndPostFee = string.Format("{0:0.00}", double.Parse(_tmAuctionCreateOrderItemData.TotalPrice) + _tmAuctionTradeBuyInfoItemData.SelectedAuctionShipping.Price);
                    }
                    else
                    {
                        // With no shipping selected the postage-inclusive total falls back to the
                        // bare TotalPrice string.
                        TmAuctionCreateOrderItemData.TotalPriceAndPostFee = _tmAuctionCreateOrderItemData.TotalPrice;
                    }
                };

            this.DoCreateOrderCommand = new ActionCommand<object>((o) =>
            {
                // Single-item path; the cart path is in the else branch below.
                if (!isFromShoppingCart)
                {
                    // Once an order request has succeeded, further taps only show a toast, so the
                    // same page cannot create a second order.
                    if (this.IsComplatedAndRequestSuccessed("AUCTION_CREATEORDER_REQ"))
                    {
                        this.Dialog.ShowMessageToast("您已经成功创建过订单了！");
                        return;
                    }

                    // Both the address and the trade-info requests must have completed
                    // successfully before an order can be built.
                    if (this.IsComplatedAndRequestSuccessed("AUCTION_ADDRESS_REQ") && this.IsComplatedAndRequestSuccessed("AUCTION_TRADEBUYINFO_REQ"))
                    {
                        try
                        {
                            _tradeOrderParam = new TradeOrderParam();
                            _tradeOrderParam.itemNumId = _tmAuctionCreateOrderItemData.AuctionId;                          
                            _tradeOrderParam.quantity = _tmAuctionCreateOrderItemData.BuyNum.ToString();
                            _tradeOrderParam.skuId = _tmAuctionCreateOrderItemData.SelectedSkuId;
                            // Shipping type and address id are attached only when IsExistPostFee
                            // is set; otherwise the order goes out without them.
                            if (_tmAuctionTradeBuyInfoItemData.IsExistPostFee)
                            {
                                // A missing selection or one whose type is INVALID both count as
                                // "no shipping chosen".
                                if (_tmAuctionTradeBuyInfoItemData.SelectedAuctionShipping == null || _tmAuctionTradeBuyInfoItemData.SelectedAuctionShipping.ShippingType == TradeOrderParam.ShippingType.INVALID)
                                {
                                    this.Dialog.ShowMessageToast("请选择运输方式!");
                                    return;
                                }
                                if(string.IsNullOrEmpty(this._tmAuctionAddressItemData.AddressId))
                                {
                                    this.Dialog.ShowMessageToast("地址不能为空！");
                                    return;
                                }
                                _tradeOrderParam.shipping = _tmAuctionTradeBuyInfoItemData.SelectedAuctionShipping.ShippingType;
                                _tradeOrderParam.addressId = _tmAuctionAddressItemData.AddressId;
                            }
                            // Promotions are passed through only when the trade info supplied a
                            // collection.
                            if (_tmAuctionTradeBuyInfoItemData.PromotionItemCollection != null)
                            {                              
                                _tradeOrderParam.promList = _tmAuctionTradeBuyInfoItemData.PromotionItemCollection;                                
                            }
                            // When IsAnony is set, the anony field gets a fixed literal; otherwise
                            // it stays at TradeOrderParam's default.
                            if (_tmAuctionCreateOrderItemData.IsAnony)
                            {
                                _tradeOrderParam.anony = "2b铅笔";
                            }
                            // outOrderId is copied from the hidden part of the trade-info response
                            // when that response exists.
                            if (_tmAuctionTradeBuyInfoItemData.TradeBuyInfoItem != null)
                            {                                
                                _tradeOrderParam.outOrderId = _tmAuctionTradeBuyInfoItemData.TradeBuyInfoItem.Hidden.OutOrderId;
                            }

                            // DataBind sends _tradeOrderParam, and GetDataCompleted navigates to
                            // the payment page if a URL comes back.
                            this.RunMethod("AUCTION_CREATEORDER_REQ", true, false, true, false);
                        }
                        catch (Exception)
                        {
                            // An exception while building the parameters is only logged: no toast
                            // is shown and no request is started.
                            LanroVik.Core.TBLog.WriteLine("create order have error!!!");

                        }
                        return;
                    }
                    else
                    {
                        // Messages are chosen in order of precedence: an address failure first,
                        // then a trade-info failure, and otherwise the requests are taken to be
                        // still running.
                        if (this.IsComplatedAndRequestFaild("AUCTION_ADDRESS_REQ"))
                        {
                            this.Dialog.ShowMessageToast("收货地址有误，请重新选择");
                        }
                        else if (this.IsComplatedAndRequestFaild("AUCTION_TRADEBUYINFO_REQ"))
                        {
                            this.Dialog.ShowMessageToast("获取运费信息有误，请重新获取。");
                        }
                        else
                        {
                            this.Dialog.ShowMessageToast("数据正在获取！");
                        }
                        return;
                    }
                }
                else
                {
                    // Cart path; the duplicate-order guard here wraps the whole body instead of
                    // returning early.
                    if (!this.IsComplatedAndRequestSuccessed("SHOPPINGCART_CREATEORDER_REQ"))
                    {
                        if (this.IsComplatedAndRequestSuccessed("AUCTION_ADDRESS_REQ") && this.IsComplatedAndRequestSuccessed("AUCTION_CART_TRADEBUYINFO_REQ"))
                        {
                            // Every cart entry must pass both checks, and the first entry that
                            // fails shows a toast and stops the command.
                            foreach (var item in this.AuctionTradeBuyInfoItemModel_List.CartList)
                            {
                                try
                                {
                                    // Reading ShippingType throws when an entry has no selected
                                    // shipping, and the catch below turns that into the same
                                    // "choose shipping" toast.
                                    int shippingType = (int)item.SelectedAuctionShipping.ShippingType;
                                    if (item.SelectedAuctionShipping.ShippingType == TradeOrderParam.ShippingType.INVALID)
                                    {
                                        this.Dialog.ShowMessageToast("请选择运输方式!");
                                          return;
                                    }
                                }
                                catch
                                {
                                    this.Dialog.ShowMessageToast("请选择运输方式!");
                                     return;
                                 
                                }
                                // Each entry's own address part must carry a non-empty DeliverId.
                                if (string.IsNullOrEmpty(item.Addressitem.DeliverId))
                                {
                                    this.Dialog.ShowMessageToast("地址不能为空！");
                                    return;
                                }
                            }

                            // DataBind assembles the cart order parameters from CartList at this
                            // point.
                            this.RunMethod("SHOPPINGCART_CREATEORDER_REQ", true, false, true, false);
                            return;
                        }
                        else
                        {
                            if (this.IsComplatedAndRequestFaild("AUCTION_ADDRESS_REQ"))
                            {
                                this.Dialog.ShowMessageToast("收货地址有误，请重新选择");
                            }
                            else if (this.IsComplatedAndRequestFaild("AUCTION_CART_TRADEBUYINFO_REQ"))
                            {
                                this.Dialog.ShowMessageToast("获取运费信息有误，请重新获取。");
                            }
                            else
                            {
                                this.Dialog.ShowMessageToast("数据正在获取！");
                            }
                        }
                        return;
                    }
                    else
                    {
                        // A cart order request that already succeeded blocks a repeat, just as in
                        // the single path.
                        this.Dialog.ShowMessageToast("您已经成功创建过订单了！");                    
                    }
                    return;
                }
            });
            // Opens the address management page with a marker parameter; a Back navigation
            // carrying params_addressId is handled in OnNavigatedTo.
            this.DoGoToAddressManageViewCommand = new ActionCommand<object>((o) =>
            {
                Dictionary<string, object> param = new Dictionary<string, object>()
                            {
                               {"params_fromAuctionDetail", "fromCreatedOrder"}
                            };
                TryGoToTargetPage("AddressManageView", param, true, false);
            });
        }

        /// <summary>
        /// Adds the single item described by Params_BuyToCreateOrder_View to the cart; the outcome
        /// is reported asynchronously through c_HandleTBEvent.
        /// </summary>
        private void AddToShoppingCart()
        {
            var addCartParam = new AddCartParam
            {
                  SkuId = Params_BuyToCreateOrder_View.SelectedSkuId,
                  Quantity = Params_BuyToCreateOrder_View.BuyNum.ToString(),
                  AuctionNumId = Params_BuyToCreateOrder_View.AuctionId
            };
            var business = new com.norvalia.belrivia.CartBusiness();
            // A new CartBusiness is created on each call, and the handler is attached to that
            // instance before the add is started.
            business.HandleTBEvent += new EventHandler<com.norvalia.belrivia.TBEventArgs>(c_HandleTBEvent);
            business.AddAuctionCart(addCartParam, null);
        }
        /// <summary>
        /// Reacts to the cart call's result by showing a message box and then navigating away from
        /// this page.
        /// </summary>
        void c_HandleTBEvent(object sender, com.norvalia.belrivia.TBEventArgs e)
        {
            // Events with any other id are ignored.
            if (e.m_EventId == 277)
            {
                // Result code 0 takes the two-button dialog path; any other code shows the event's
                // description with a single button.
                if (e.m_Result == (com.norvalia.common.TbResultCode)0)
                {
                    string messageBoxTitle = " ";
                    string messageBoxText = "成功添加到购物车";
                    string[] messageBoxButtons = new[] { "去付款", "继续逛" };
                    int focusButton = 0;
                    Microsoft.Xna.Framework.GamerServices.MessageBoxIcon iconType = Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.None;

                    // Guide message-box callbacks run asynchronously, so every navigation inside
                    // is posted back through the dispatcher.
                    AsyncCallback callback = result =>
                    {
                        // Only indices 0 and 1 are handled below, so a box closed without a button
                        // press leads to no navigation.
                        var button = Microsoft.Xna.Framework.GamerServices.Guide.EndShowMessageBox(result);

                        // The first button replaces the current page with the shopping cart view.
                        if (button == 0)
                        {
                            //按下第一个确定按钮后触发
                            Deployment.Current.Dispatcher.BeginInvoke(() =>
                            {
                                this.NavigationService.RequestNavigationReplaceCurrentWithParam(DorviNix.PageType.Get(DorviNix.PageType.EnumType.MyShoppingCartView), null);
                            });
                        }
                        // The second button replaces navigation with the auction detail page for
                        // the same AuctionId.
                        if (button == 1)
                        {
                            Deployment.Current.Dispatcher.BeginInvoke(() =>
                            {
                                //按下第二个确定按钮后触发
                                var param = new Dictionary<string, object>
                                { 
                                    {"params_auctionId", Params_BuyToCreateOrder_View.AuctionId} 
                                };
                                this.NavigationService.RequestNavigationReplaceWithParam(
                                DorviNix.PageType.Get(DorviNix.PageType.EnumType.AuctionDetailView), param
                                );
                            });
                        }

                    };
                    // The message box is shown asynchronously, and the callback above receives the
                    // pressed button.
                    Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox(
                            messageBoxTitle,
                            messageBoxText,
                            messageBoxButtons,
                            focusButton,
                            iconType,
                            callback,
                            null
                        );
                }
                else
                {
                        // On failure the description from the event becomes the message text.
                        string messageBoxTitle = "提示";
                        string messageBoxText = e.m_Description;
                        string[] messageBoxButtons = new[] { "确定"};
                        int focusButton = 0;
                        Microsoft.Xna.Framework.GamerServices.MessageBoxIcon iconType = Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.None;

                        AsyncCallback callback = result =>
                        {
                            var button = Microsoft.Xna.Framework.GamerServices.Guide.EndShowMessageBox(result);

                            // Confirming returns to the auction detail page for the item.
                            if (button == 0)
                            {
                                //按下确定按钮后触发
                                Deployment.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    var param = new Dictionary<string, object>
                                    { 
                                        {"params_auctionId", Params_BuyToCreateOrder_View.AuctionId} 
                                    };
                                    this.NavigationService.RequestNavigationReplaceWithParam(
                                    DorviNix.PageType.Get(DorviNix.PageType.EnumType.AuctionDetailView), param);
                                });
                            }

                        };
                        Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox(
                            messageBoxTitle,
                            messageBoxText,
                            messageBoxButtons,
                            focusButton,
                            iconType,
                            callback,
                            null
                        );
                }
            }
               
        }
        /// <summary>
        /// Seeds the display data from the navigation parameters and starts the first request, or
        /// in the non-buy-now case adds the item to the cart.
        /// </summary>
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            if (!isFromShoppingCart)
            {
                // Buy-now copies the item fields and begins the request chain; without buy-now the
                // page only performs the cart add.
                if (buyNow)
                {
                    //立即购买
                    if (this.Params_BuyToCreateOrder_View != null)
                    {
                        TmAuctionCreateOrderItemData.Title = Params_BuyToCreateOrder_View.Title;
                        TmAuctionCreateOrderItemData.ShopName = Params_BuyToCreateOrder_View.ShopName;
                        TmAuctionCreateOrderItemData.TotalPrice = Params_BuyToCreateOrder_View.TotalPrice;
                        // The postage-inclusive total starts equal to TotalPrice until a shipping
                        // selection updates it.
                        TmAuctionCreateOrderItemData.TotalPriceAndPostFee = Params_BuyToCreateOrder_View.TotalPrice;
                        TmAuctionCreateOrderItemData.BuyNum = Params_BuyToCreateOrder_View.BuyNum;
                        TmAuctionCreateOrderItemData.SelectedSkuStr = Params_BuyToCreateOrder_View.SelectedSkuStr;
                        TmAuctionCreateOrderItemData.SelectedSkuId = Params_BuyToCreateOrder_View.SelectedSkuId;
                        TmAuctionCreateOrderItemData.AuctionId = Params_BuyToCreateOrder_View.AuctionId;
                        // Starts the chain address → AUCTION_TRADEBUYINFO_REQ, continued from
                        // GetDataCompleted.
                        this.RunMethod("AUCTION_ADDRESS_REQ", true, false, true, false);
                    }
                }
                else
                {
                    //添加到购物车
                    AddToShoppingCart();
                }
            }
            else
            {
                // Cart mode builds one display entry per incoming parameter item, then starts the
                // address request, which continues to AUCTION_CART_TRADEBUYINFO_REQ.
                if (this.Params_BuyToCreateOrder_View_List != null)
                {
                    foreach (var item in this.Params_BuyToCreateOrder_View_List)
                    {
                        this.TmAuctionCreateOrderItemData_List.Add(new AuctionCreateOrderItemData
                        {
                            Title = item.Title,
                            ShopName = item.ShopName,
                            TotalPrice = item.TotalPrice,
                            TotalPriceAndPostFee = item.TotalPrice,
                            BuyNum = item.BuyNum,
                            SelectedSkuStr = item.SelectedSkuStr,
                            SelectedSkuId = item.SelectedSkuId,
                            AuctionId = item.AuctionId
                        });
                    }
                    this.RunMethod("AUCTION_ADDRESS_REQ", true, false, true, false);
                }
            }
        }
        /// <summary>
        /// Binds each named request to its model and parameters and starts the fetch; completion
        /// arrives through itemModel_OnRequestCompletedResultStatued.
        /// </summary>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "AUCTION_ADDRESS_REQ":
                    // Removing the handler before adding it keeps exactly one subscription when
                    // the same request runs again, e.g. after an address change.
                    this.auctionAddressItemModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    this.auctionAddressItemModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    // Passes Params_AddressId as the request parameter and fills
                    // _tmAuctionAddressItemData with the result.
                    this.auctionAddressItemModel.SetParams(this.Params_AddressId).SetItemData(this._tmAuctionAddressItemData).FetchData();
                    break;
                case "AUCTION_CREATEORDER_REQ":
                    this.auctionCreateOrderItemModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    this.auctionCreateOrderItemModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    // Relies on _tradeOrderParam having been built by DoCreateOrderCommand just
                    // before this request runs.
                    this.auctionCreateOrderItemModel.SetItemData(_tmAuctionCreateOrderItemData).SetParams(this._tradeOrderParam).FetchData();
                    break;
                case "AUCTION_TRADEBUYINFO_REQ":
                    this.auctionTradeBuyInfoItemModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    this.auctionTradeBuyInfoItemModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    // The trade-info request uses the sku, auction id, quantity and current
                    // address id, so these must already be set by OnInitializedFinished and the
                    // address request.
                    this.auctionTradeBuyInfoItemModel.SetItemData(_tmAuctionTradeBuyInfoItemData).SetParams(this._tmAuctionCreateOrderItemData.SelectedSkuId, this._tmAuctionCreateOrderItemData.AuctionId, this._tmAuctionCreateOrderItemData.BuyNum.ToString(), this._tmAuctionAddressItemData.AddressId).FetchData();
                    break;
                case "AUCTION_CART_TRADEBUYINFO_REQ":
                    this.auctionTradeBuyInfoItemModel_List.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    this.auctionTradeBuyInfoItemModel_List.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                    // The cart trade info is keyed by the cart ids and the current address.
                    this.auctionTradeBuyInfoItemModel_List.SetParams(new CartTradeBuyInfoParam { CartIds = this.CartID, AddressId = this._tmAuctionAddressItemData.AddressId }).FetchData();
                    break;
                case "SHOPPINGCART_CREATEORDER_REQ":
                    {
                        // Each cart entry contributes its chosen shipping type and its identity to
                        // the order list.
                        List<CartTradeOrderParam.CartTradeOrderIdentity> temp = new List<CartTradeOrderParam.CartTradeOrderIdentity>();
                        foreach (var item in this.auctionTradeBuyInfoItemModel_List.CartList)
                        {
                            temp.Add(new CartTradeOrderParam.CartTradeOrderIdentity
                            {
                                ShippingMode = item.SelectedAuctionShipping.ShippingType,
                                OrderIdentity = item.Identity
                            });
                        }
                        com.norvalia.belrivia.CartTradeBuyInfoItem cartTradeBuyInfoItem = new com.norvalia.belrivia.CartTradeBuyInfoItem();
                        // The address, manifest and order-manifest parts are taken only from the
                        // first cart entry and shared by the whole cart order.
                        cartTradeBuyInfoItem.AddressPart = this.auctionTradeBuyInfoItemModel_List.CartList[0].Addressitem;
                        cartTradeBuyInfoItem.CartOrderManifestPartList = this.auctionTradeBuyInfoItemModel_List.CartList[0].OrderManifestPart;
                        cartTradeBuyInfoItem.ManifestPart = this.auctionTradeBuyInfoItemModel_List.CartList[0].ManiInfo;

                        this.auctionCreateOrderItemModel_List.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                        this.auctionCreateOrderItemModel_List.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(this.itemModel_OnRequestCompletedResultStatued);
                        this.auctionCreateOrderItemModel_List.SetParams(new CartTradeOrderParam { CartTradeOrderList = temp, CartTradeBuyInfo = cartTradeBuyInfoItem }).FetchData();
                    }
                    break;
                default:
                    break;
            }
           
            
        }
        /// <summary>
        /// Chains requests after completion and moves to the payment page once an order URL is
        /// available.
        /// </summary>
        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "AUCTION_ADDRESS_REQ":
                    // After the address loads, the trade-info request that matches the current
                    // mode is run.
                    if(!this.isFromShoppingCart)
                    {
                        this.RunMethod("AUCTION_TRADEBUYINFO_REQ", true, false, true, false);
                    }
                    else
                    {
                        this.RunMethod("AUCTION_CART_TRADEBUYINFO_REQ", true, false, true, false);
                    }
                    break;
                case "AUCTION_CREATEORDER_REQ":
                    // An empty AlipayUrl leaves the user on this page; otherwise the URL is logged
                    // and passed URL-encoded to WAPView.
                    if (!string.IsNullOrEmpty(this._tmAuctionCreateOrderItemData.AlipayUrl))
                    {
                        LanroVik.Core.TBLog.WriteLine("购买的URL：------------->" + this._tmAuctionCreateOrderItemData.AlipayUrl);
                        var param_to_WAPView = new Dictionary<string, object> 
                        {
                            {"param_url", HttpUtility.UrlEncode(this._tmAuctionCreateOrderItemData.AlipayUrl)}
                        };
                        this.TryGoToTargetPage("WAPView", param_to_WAPView, true, false);
                    }
                    break;
                case "AUCTION_TRADEBUYINFO_REQ":
                case "AUCTION_CART_TRADEBUYINFO_REQ":                    
                    // Trade-info completion needs no follow-up; the bound data objects already
                    // carry the results.
                    break;
                case "SHOPPINGCART_CREATEORDER_REQ":
                    // The cart variant also tells WAPView it came from the cart through the
                    // isFromShoppingCart flag.
                    if (!string.IsNullOrEmpty(this.auctionCreateOrderItemModel_List.payURL))
                    {
                        LanroVik.Core.TBLog.WriteLine("购买的URL：------------->" + this.auctionCreateOrderItemModel_List.payURL);
                        var param_to_WAPView = new Dictionary<string, object> 
                        {
                            {"param_url", HttpUtility.UrlEncode(this.auctionCreateOrderItemModel_List.payURL)},
                            {"isFromShoppingCart",true}
                        };
                        this.TryGoToTargetPage("WAPView", param_to_WAPView, true, false);
                        break;
                    }
                    break;
                default:
                    break;
            }
              
        }

        public override void OnNavigatedFrom(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(context, mode, navigationContext);
        }
        /// <summary>
        /// Reads the mode flags and parameters on forward navigation, and the chosen address on
        /// Back navigation.
        /// </summary>
        public override void OnNavigatedTo(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            if (context != null)
            {
                var parms = context.Parameters;
                // Only a New navigation reads the mode and item parameters, so returning to the
                // page does not reset them.
                if (context.NavigationMode == System.Windows.Navigation.NavigationMode.New)
                {
                    if (parms != null && context.Parameters != null)
                    {
                        var parameters = context.Parameters;
                        if (parameters.ContainsKey("fromShoppingCart"))
                        {
                            // bool.Parse on ToString() accepts either a bool value or its text
                            // form; a missing key leaves the current field value, false by
                            // default.
                            isFromShoppingCart = bool.Parse(parameters["fromShoppingCart"].ToString());

                        }
                        if (parameters.ContainsKey("buy_Now"))
                        {
                            buyNow = bool.Parse(parameters["buy_Now"].ToString());

                        }
                        // Visibility and the expected parameter key both follow
                        // isFromShoppingCart, which is why that flag is read first.
                        if (!isFromShoppingCart)
                        {
                            this.IsSingleVisibility = Visibility.Visible;
                            this.IsListVisibility = Visibility.Collapsed;

                            if (parameters.ContainsKey("params_buy_to_createorder_view"))
                            {
                                // The "as" cast yields null for a value of another type, and
                                // OnInitializedFinished then skips seeding.
                                this.Params_BuyToCreateOrder_View = parameters["params_buy_to_createorder_view"] as BuyToCreateOrderViewParam;
                                
                            }                                
                            
                        }
                        else
                        {
                            this.IsSingleVisibility = Visibility.Collapsed;
                            this.IsListVisibility = Visibility.Visible;

                            if (parameters.ContainsKey("params_buy_to_createorder_view_list"))
                            {
                                this.Params_BuyToCreateOrder_View_List = parameters["params_buy_to_createorder_view_list"] as List<BuyToCreateOrderViewParam>;
                                
                            }
                            if (parameters.ContainsKey("cartID"))
                            {
                                // Replaces the empty default list with the cart ids supplied by
                                // the caller.
                                this.CartID = parameters["cartID"] as List<string>;
                            }
                        }
                    }
                }
                else if (context.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
                {
                    // Back navigation only looks for a returned address id.
                    if (parms != null && context.Parameters != null)
                    {
                        var parameters = context.Parameters;
                        if (parameters.ContainsKey("params_addressId"))
                        {

                            // Assigning here runs the Params_AddressId setter logic, which
                            // re-fetches shipping or addresses.
                            this.Params_AddressId = parameters["params_addressId"] as string;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the parameters and mode flags from tombstone state, using the same keys that
        /// Save writes.
        /// </summary>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            if (pageState != null)
            {
                this.Params_BuyToCreateOrder_View = TBTombstoneHelper.RestoreClassValue<BuyToCreateOrderViewParam>(pageState, "tombstone_property_params_buy_to_createorder_view");
                this.Params_BuyToCreateOrder_View_List = TBTombstoneHelper.RestoreClassValue<List<BuyToCreateOrderViewParam>>(pageState, "tombstone_property_params_buy_to_createorder_view_list");
                // The flags are stored as bools and parsed back from their text form.
                this.isFromShoppingCart = bool.Parse(TBTombstoneHelper.RestoreClassValue<object>(pageState, "fromShoppingCart").ToString());
                this.buyNow = bool.Parse(TBTombstoneHelper.RestoreClassValue<object>(pageState, "buy_Now").ToString());
                // A missing cart id list leaves the current list in place.
                this.CartID = TBTombstoneHelper.RestoreClassValue<List<string>>(pageState, "tombstone_property_cartID") ?? this.CartID;
            }
        }

        /// <summary>
        /// Stores everything OnInitializedFinished needs so that Restore can rebuild the page after
        /// tombstoning.
        /// </summary>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_buy_to_createorder_view", this.Params_BuyToCreateOrder_View);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_buy_to_createorder_view_list", this.Params_BuyToCreateOrder_View_List);
            TBTombstoneHelper.SaveVaule(pageState, "fromShoppingCart", isFromShoppingCart);
            TBTombstoneHelper.SaveVaule(pageState, "buy_Now", buyNow);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_cartID", this.CartID);
        }
    }
}
