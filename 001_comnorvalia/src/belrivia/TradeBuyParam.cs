/*
 * Models the data used to place a purchase. TradeBuyInfoItem groups payment, promotion, virtual
 * and extension element lists, which ElementListConverter reads into BaseElementType subclasses.
 * It also holds hidden form fields, product details and delivery options. Every class resets
 * itself in its constructor to empty strings, zero prices and empty lists, while Hidden, ItemInfo
 * and ExtInfo start as null until deserialization or a caller sets them. PointPrice derives the
 * chosen points discount from the checked button among the promotion elements and caches it.
 */
using System.Collections.Generic;
using com.norvalia.common;
using Newtonsoft.Json;
using com.norvalia.belrivia;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class TradeBuyInfoItem
    {

        /// <summary>
        /// Cached points discount. A value of 0 means not yet found, so the getter keeps rescanning
        /// PromInfo for as long as it stays 0.
        /// </summary>
        private double pointPrice = 0.0;

        public void Reset()
        {
            NeedAddress = false;
            PayInfo = new List<BaseElementType>();
            // Unlike the lists, these three start as null, so readers must check them before use.
            Hidden = null;
            ItemInfo = null;
            PromInfo = new List<BaseElementType>();
            ExtInfo = null;
            VirtualInfo = new List<BaseElementType>();
            DeliverList = new List<BuyAuctionDeliverItem>();
        }

        public TradeBuyInfoItem()
        {
            Reset();
        }
        
        /// <summary>
        /// 是否需要地址
        /// </summary>
        public bool NeedAddress
        {
            get;
            set;
        }
        
        /// <summary>
        /// 支付方式信息
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.ElementListConverter))]
        public List<BaseElementType> PayInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 隐藏域item
        /// </summary>
        public HiddenItem Hidden
        {
            get;
            set;
        }

        /// <summary>
        /// 商品信息项
        /// </summary>
        public AuctionInfoItem ItemInfo
        {
            get;
            set;
        }
        
        /// <summary>
       /// 优惠信息String
       /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.ElementListConverter))]
        public List<BaseElementType> PromInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 返回所选择的积分优惠
        /// </summary>
        public double PointPrice
        {
            get
            {
                // Example: if PromInfo holds a CheckButtonElement whose Feature is checked with
                // Price 5.0, the first read returns 5.0 and stores it. Later reads return 5.0
                // without rescanning, even if the button has since been unchecked.
                if (0 == pointPrice)
                {
                    foreach (BaseElementType e in PromInfo)
                    {
                        // Only the first CheckButtonElement that has a checked Feature counts.
                        // Other element types and unchecked buttons are skipped, and if none
                        // qualifies the result stays 0.
                        if (e is CheckButtonElement)
                        {
                            CheckButtonElement cbe = e as CheckButtonElement;
                            if (cbe.Feature != null && cbe.Feature.Checked)
                            {
                                pointPrice = cbe.Feature.Price;
                                break;
                            }
                        }
                    }
                }
                return pointPrice;
            }
            set
            {
                // Setting 0 clears the cache, so the next read scans PromInfo again.
                if (value != pointPrice)
                {
                    pointPrice = value;
                }
            }
        }

        /// <summary>
        /// 扩展信息
        /// </summary>
        public ExtInfoItem ExtInfo
        {
            get;
            set;
        }
        
        /// <summary>
        /// 虚拟信息
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.ElementListConverter))]
        public List<BaseElementType> VirtualInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 配送方式
        /// </summary>
        public List<BuyAuctionDeliverItem> DeliverList
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// 隐藏域item实体类
    /// </summary>
    public class HiddenItem
    {
        public void Reset()
        {
            // All hidden values are strings that reset to empty rather than null.
            SkuId = "";
            InsureData = "";
            Quantity = "";
            ItemId = "";
            OutOrderId = "";
        }

        public HiddenItem()
        {
            Reset();
        }


        public string SkuId
        {
            get;
            set;
        }

        public string InsureData
        {
            get;
            set;
        }

        public string Quantity
        {
            get;
            set;
        }

        public string ItemId
        {
            get;
            set;
        }

        public string OutOrderId
        {
            get;
            set;
        }

    }
    
    /// <summary>
    /// 商品信息item实体类
    /// </summary>
    public class AuctionInfoItem
    {
        public void Reset()
        {
            PicUrl = "";
            // Prices are doubles reset to 0, while Quantity stays a string.
            Price = 0;
            PromPrice = 0;
            Quantity = "";
            Title = "";
        }

        public AuctionInfoItem()
        {
            Reset();
        }

        public string PicUrl
        {
            get;
            set;
        }

        public double Price
        {
            get;
            set;
        }

        public double PromPrice 
        {
            get;
            set;
        }

        public string Quantity
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 下单扩展信息项实体类
    /// </summary>
    public class ExtInfoItem
    {
        public void Reset()
        {
            CheckCode = "";
            // Ext starts as an empty list so it can be iterated before any JSON is applied.
            Ext = new List<BaseElementType>();
        }

        public ExtInfoItem()
        {
            Reset();
        }



        public string CheckCode 
        {
            get;
            set;
        }

        [JsonConverter(typeof(com.norvalia.communication.ElementListConverter))]
        public List<BaseElementType> Ext
        {
            get;
            set;
        }
    }
}
