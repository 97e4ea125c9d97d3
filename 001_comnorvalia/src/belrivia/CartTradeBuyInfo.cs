/*
 * Defines the object tree for a cart checkout answer read from JSON. A top item holds the delivery
 * address, a list of order parts and a manifest with order-wide hidden data. Each order part
 * carries its seller config, its item entries, an order-level price block and its shipping
 * options. Every class calls Reset from its constructor, so a fresh object starts with empty lists
 * or dictionaries where Reset creates them, and with null nested parts that the caller or the
 * deserializer must fill. Amounts arrive as whole numbers, and read-only properties divide them by
 * 100.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using com.norvalia.communication;
using com.norvalia.common;
using System;

namespace com.norvalia.belrivia
{
    public class CartTradeBuyInfoItem
    {
        public CartTradeBuyInfoItem()
        {
            Reset();
        }
        /// <summary>
        /// A new list is created on each call, so Reset also discards any order parts added
        /// earlier.
        /// </summary>
        public void Reset()
        {
            AddressPart = null;
            CartOrderManifestPartList = new List<CartOrderManifestPart>();
            ManifestPart = null;
        }
        public AddressListItem AddressPart { get; set; }
        public List<CartOrderManifestPart> CartOrderManifestPartList { get; set; }
        public ManifestInfo ManifestPart { get; set; }
    }

    /// <summary>
    /// 订单信息包括
    /// configId   卖家Id 同CartItemInfo中的id
    /// type       订单类型 同CartItemInfo中的type
    /// </summary>
    public class CartOrderManifestPart
    {
        public CartOrderManifestPart()
        {
            Reset();
        }
        public void Reset()
        {
            CartConfig = null;
            CartItemManifestPartList = new List<CartAuctionManifestPart>();
            CartOrderLevelPart = null;
            CartOrderPostPart = null;
        }
        public string OrderIdentity
        {
            get 
            {
                // OrderIdentity reads CartConfig without a null check, so CartConfig must be set
                // first; after Reset it is null.
                if (CartConfig.Type.Equals(CartItemInfo.CartConfigType.SELLER))
                {
                    // For a seller config with Id "123" and a type whose integer value is n, this
                    // gives "123:n|". Configs of any other type give an empty string.
                    return CartConfig.Id + ":" + ((int)CartConfig.Type).ToString() + "|";
                }
                else
                {
                    return "";
                }
            }
        }
        //卖家信息
        public CartItemInfo.CartConfigItem CartConfig { get; set; }

        //商品清单信息
        public List<CartAuctionManifestPart> CartItemManifestPartList { get; set; }

        //订单主题信息
        public CartOrderLevelPart CartOrderLevelPart { get; set; }

        //邮寄方式信息
        public CartOrderPostPart CartOrderPostPart { get; set; }
    }

    public class CartAuctionManifestPart
    {
        public CartAuctionManifestPart()
        {
            Reset();
        }
        public void Reset()
        {
            CartItemDisplayPart = null;
            CartItemHiddenPart = null;
            CartItemHiddenData = null;
        }
        public CartAuctionInfo.CartItemDisplayInfo CartItemDisplayPart { get; set; }
        public CartAuctionInfo.CartItemHiddenInfo CartItemHiddenPart { get; set; }
        public CartAuctionHiddenData CartItemHiddenData { get; set; }
        public class CartAuctionHiddenData
        {
            public CartAuctionHiddenData()
            {
                Reset();
            }
            public void Reset()
            {
                // Attributes starts as an empty dictionary rather than null, so it can be read and
                // added to before deserialization fills it.
                Attributes = new Dictionary<string, string>();
            }
            [JsonConverter(typeof(Json2DictConverter<Dictionary<string, string>>))]
            public Dictionary<string, string> Attributes { get; set; }
        }
    }
    public class CartOrderLevelPart
    {
        public CartOrderLevelPart()
        {
            Reset();
        }
        public void Reset()
        {
            CartOrderDisplayPart = null;
            CartOrderHiddenData = null;
        }
        public CartOrderDisplayInfo CartOrderDisplayPart { get; set; }
        public CartOrderHiddenInfo CartOrderHiddenData { get; set; }
        public class CartOrderDisplayInfo
        {
            public CartOrderDisplayInfo()
            {
                Reset();
            }
            public void Reset()
            {
                JsonOldPrice = 0;
            }
            //订单对应的总价
            [JsonProperty(PropertyName = "orderTotalPrice")]
            public double JsonOldPrice { get; set; }
            public double OrderTotalPrice
            {
                get
                {
                    // A JSON value of 1250 gives 12.5. Dividing by 100.0 keeps the result a double
                    // even for whole inputs.
                    return JsonOldPrice / 100.0;
                }
            }
        }
        public class CartOrderHiddenInfo
        {
            public CartOrderHiddenInfo()
            {
                Reset();
            }
            public void Reset()
            {
                Attributes = new Dictionary<string, string>();
            }
            [JsonConverter(typeof(Json2DictConverter<Dictionary<string, string>>))]
            public Dictionary<string, string> Attributes { get; set; }
        }
    }

    public class CartOrderPostPart
    {
        public CartOrderPostPart()
        {
            Reset();
        }
        public void Reset()
        {
            OrderPostInfoPart = null;
            OrderPostInfoPartList = new List<OrderPostInfo>();
        }
        public OrderPostInfo OrderPostInfoPart { get; set; }
        public List<OrderPostInfo> OrderPostInfoPartList { get; set; }
        public class OrderPostInfo
        {
            public OrderPostInfo()
            {
                Reset();
            }
            public void Reset()
            {
                // Reset puts Mode at INVALID, so an option whose mode was never read stays apart
                // from the real shipping types.
                Mode = TradeOrderParam.ShippingType.INVALID;
                Name = "";
                JsonPostFee = 0;
            }
            [JsonConverter(typeof(Num2EnumConverter<TradeOrderParam.ShippingType>))]
            public TradeOrderParam.ShippingType Mode { get; set; }
            public string Name{ get; set; }
            [JsonProperty(PropertyName = "postFee")]
            public double JsonPostFee { get; set; }
            public double PostFee
            {
                get
                {
                    // Uses the same scaling as the order total: a postFee of 800 gives a PostFee
                    // of 8.0.
                    return JsonPostFee / 100.0;
                }
            }
        }
    }

    public class ManifestInfo
    {
        public ManifestInfo()
        {
            Reset();
        }
        public void Reset()
        {
            // Both nested parts start null, unlike the dictionaries elsewhere in this file, so
            // readers must check them before use.
            CartAllOrderHiddenData = null;
            CartAllOrderHiddenPart = null;
        }
        public CartAllOrderHiddenDataInfo CartAllOrderHiddenData { get; set; }
        public CartAllOrderHiddenPartInfo CartAllOrderHiddenPart { get; set; }
        public class CartAllOrderHiddenDataInfo
        {
            public CartAllOrderHiddenDataInfo()
            {
                Reset();
            }
            public void Reset()
            {
                // Attributes itself is null after Reset. An AttributesInfo starts with empty
                // strings once one is created.
                Attributes = null;
            }
            public AttributesInfo Attributes { get; set; }

            public class AttributesInfo
            {
                public AttributesInfo()
                {
                    Reset();
                }
                public void Reset()
                {
                    OrderInfoString = "";
                    CartIds = "";
                }
                public string OrderInfoString { get; set; }
                public string CartIds { get; set; }
            }
        }
        public class CartAllOrderHiddenPartInfo   
        {
            public CartAllOrderHiddenPartInfo()
            {
                Reset();
            }
            public void Reset()
            {
                // Both strings start empty rather than null.
                AlipayPayUrl = "";
                TmallPoint = "";
            }
            public string AlipayPayUrl { get; set; }
            public string TmallPoint { get; set; }
        }
    }
}
