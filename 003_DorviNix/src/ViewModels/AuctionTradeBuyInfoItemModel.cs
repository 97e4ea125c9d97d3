/*
 * Loads buy-time information for an auction item and copies it into a shared
 * AuctionTradeBuyInfoItemData. Callers chain SetParams and SetItemData, then call FetchData. The
 * service's completion reaches RequestCallbackFunc through ItemModelBase, which on a successful
 * event 219 fills postage, promotions and the trade item. It then builds the shipping choices for
 * the address given to SetParams, after which the base class raises the completion event named
 * AUCTION_TRADEBUYINFO_REQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.norvalia.belrivia;
using com.norvalia.common;
using LanroVik.Core;
using com.norvalia.communication;

namespace DorviNix.ViewModels
{
    public class AuctionTradeBuyInfoItemModel : ItemModelBase
    {
        /// <summary>
        /// 交易赋值接口
        /// </summary>
        TradeBuyInfoImp tradeBuyInfoImp;
        /// <summary>
        /// Target for results. It must be set through SetItemData before a successful response
        /// arrives, because the callback writes to it with no null check.
        /// </summary>
        AuctionTradeBuyInfoItemData itemData;
        List<BuyAuctionDeliverItem> _buyAuctionDeliverItems;

        /// <summary>
        /// Address kept from SetParams and used to pick the delivery entry once the response has
        /// arrived.
        /// </summary>
        string _requestAddressId = "";

        public AuctionTradeBuyInfoItemModel()
        {
            tradeBuyInfoImp = new TradeBuyInfoImp();
            SetImpPro(tradeBuyInfoImp);
        }

        public void FetchData()
        {
            tradeBuyInfoImp.FetchData(null);
        }

        /// <summary>
        /// Both setters return this so calls can be chained. A null or empty skuId leaves the
        /// service's SKU as it was, while item id and quantity are always passed on.
        /// </summary>
        public AuctionTradeBuyInfoItemModel SetParams(string skuId, string auctionId, string buyNum, string addressId)
        {
            if (!string.IsNullOrEmpty(skuId))
            {
                tradeBuyInfoImp.SetSkuId(skuId);
            }
            tradeBuyInfoImp.SetItemId(auctionId);
            tradeBuyInfoImp.SetQuantity(buyNum);
            _requestAddressId = addressId;
            return this;
        }

        public AuctionTradeBuyInfoItemModel SetItemData(AuctionTradeBuyInfoItemData itemdata)
        {
            itemData = itemdata;
            return this;
        }

        /// <summary>
        /// tradebuyinfo request callback
        /// </summary>
        /// <param name="eId"></param>
        /// <param name="rId"></param>
        override public void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 219:
                    // Set before the base class raises its completion event, so listeners receive
                    // this name.
                    SetMethod("AUCTION_TRADEBUYINFO_REQ");
                    if (rId == TbResultCode.RESULT_SUCCESS)
                    {
                        // Kept so AddShipToAuctionShippingCollection can be called again later
                        // with another address without fetching again.
                        _buyAuctionDeliverItems = tradeBuyInfoImp.GetDeliverList();
                        itemData.IsExistPostFee = true;
                        itemData.PromotionItemCollection = tradeBuyInfoImp.GetPromList();
                        itemData.TradeBuyInfoItem = tradeBuyInfoImp.GetTradeBuyInfoItem();

                        AddShipToAuctionShippingCollection(_requestAddressId);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 将运费信息, 添加到运费集合Shipping
        /// </summary>
        public void AddShipToAuctionShippingCollection(string addressId)
        {
            try
            {
                if (_buyAuctionDeliverItems != null)
                {
                    // The list is rebuilt on each call and opens with a zero-price placeholder
                    // whose ShippingType is -100, so the picker has a first entry even when no
                    // address matches.
                    itemData.AuctionShippingCollection = new System.Collections.ObjectModel.ObservableCollection<AuctionShipping>()
                    {
                        new AuctionShipping{Desc="请选择",Price=0,ShippingDesc="请选择",ShippingType= (TradeOrderParam.ShippingType)(-100)}
                    };

                    // Picks the first delivery entry whose DeliverId equals addressId; with no
                    // match only the placeholder remains.
                    BuyAuctionDeliverItem delieveItem = _buyAuctionDeliverItems.Where(w => w.Address.DeliverId == addressId).FirstOrDefault();
                    if (delieveItem != null)
                    {
                        //拿BuyAuctionDeliverItem.PostageItem中的邮费用于选择邮递方式。
                        for (int i = 0; i < delieveItem.Postage.Count; i++)
                        {
                            BuyAuctionDeliverItem.PostageItem posItem = delieveItem.Postage[i];
                            if (posItem.Shipping == TradeOrderParam.ShippingType.FREE)
                            {
                                // Free shipping shows the description alone, with no price suffix.
                                itemData.AuctionShippingCollection.Add(new AuctionShipping { Desc = posItem.Desc, Price = double.Parse(posItem.Price), ShippingType = posItem.Shipping, ShippingDesc = posItem.Desc });
                            }
                            else
                            {
                                // Non-FREE entries show the price with two decimals. Desc "EMS"
                                // with Price "12.5" gives "EMS ￥ 12.50". A price that fails to
                                // parse ends the loop in the catch, keeping the options added so
                                // far.
                                itemData.AuctionShippingCollection.Add(new AuctionShipping { Desc = posItem.Desc, Price = double.Parse(posItem.Price), ShippingType = posItem.Shipping, ShippingDesc = posItem.Desc + " ￥ " + string.Format("{0:0.00}", Convert.ToDouble(posItem.Price)) });
                            }
                        }
                    }
                }
            }
            catch { TBLog.WriteLine("AuctionTradeBuyInfoItemModel AddShipToAuctionShippingCollection have error!!!"); }
        }
    }
}
