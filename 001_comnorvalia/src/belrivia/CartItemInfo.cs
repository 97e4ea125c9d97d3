/*
 * Models a shopping cart read from JSON. A CartItemInfo group holds locally stored attributes, a
 * shared config with an id, a name and a seller-or-activity type, and a list of CartAuctionInfo
 * entries. Each entry splits into a display part (picture, promotional price, quantity, SKU text,
 * title) and a hidden part (cart, item and SKU ids, original price). Both prices arrive as JSON
 * numbers that PromPrice and RawPrice divide by 100, and IsPromotion compares the two to decide
 * whether an entry is discounted. Every class calls Reset from its constructor, so its defaults
 * live in one place.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using com.norvalia.datacache;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    //购物车的列表
    public class CartItemInfo
    {
        //构造函数
        public CartItemInfo()
        {
            Reset();
        }
        //重置
        public void Reset()
        {
            // Reset gives fresh empty collections but leaves CartConfig null, so code reading a
            // reset cart must check CartConfig before using it.
            Attributes = new Dictionary<string,string>();
            CartConfig = null;
            CartList = new List<CartAuctionInfo>();
        }
        //attribute字段（本地存储用)
        [JsonConverter(typeof(Json2DictConverter<Dictionary<string,string>>))]
        public Dictionary<string, string> Attributes { get; set; }
        //sellerid等字段
        public CartConfigItem CartConfig { get; set; }
        //购物车中的商品
        public List<CartAuctionInfo> CartList { get; set; }
        /// <summary>
        /// 购物车公共字段类
        /// </summary>
        public class CartConfigItem
        {
            //构造函数
            public CartConfigItem()
            {
                Reset();
            }
            //重置
            public void Reset()
            {
                Id = "";
                Name = "";
                // The enum uses 0 for SELLER and 1 for ACTIVITY, so NONE (-1) marks a type that
                // was never assigned.
                Type = CartConfigType.NONE;
            }
            //Id
            public string Id { get; set; }
            //卖家名字
            [JsonConverter(typeof(HtmlConverter))]
            public string Name { get; set; }
            /// <summary>
            /// 类型
            /// </summary>
            [JsonConverter(typeof(Num2EnumConverter<CartConfigType>))]
            public CartConfigType Type { get; set; }
            
        }
        /*
         * 购物车公共字段枚举值
         */
        public enum CartConfigType
        {
            NONE = -1,
            SELLER = 0,
            ACTIVITY = 1
        }
    }
    public class CartAuctionInfo
    {
        //构造函数
        public CartAuctionInfo()
        {
            Reset();
        }
        //重置
        public void Reset()
        {
            // While either part is null, IsPromotion reports false.
            CartItemDisplayPart = null;
            CartItemHiddenPart = null;
        }
        //是否优惠
        public bool IsPromotion
        {
            get
            {
                //加减均小于0.01，认为没优惠。
                if (CartItemDisplayPart != null && CartItemHiddenPart != null 
                    && CartItemDisplayPart.Quantity > 0)
                {
                    // This needs both parts and a positive Quantity. It treats PromPrice as the
                    // line total and compares it with unit price times quantity, allowing a
                    // difference of up to 0.01 for rounding. For example, oldPrice 1999 with
                    // quantity 2 gives 39.98, so promPrice 3998 (39.98) means no promotion, while
                    // promPrice 3500 (35.00) differs by 4.98 and counts as a promotion.
                    if (Math.Abs(CartItemDisplayPart.PromPrice - CartItemHiddenPart.RawPrice * CartItemDisplayPart.Quantity) < 0.01)
                        return false;
                    else return true;
                }
                else return false;
            }
        }
       /// <summary>
       /// 展示信息
       /// </summary>
        public CartItemDisplayInfo CartItemDisplayPart {get;set;}
       /// <summary>
        /// 隐藏信息
       /// </summary>
        public CartItemHiddenInfo CartItemHiddenPart { get; set; }
        /// <summary>
        /// 页面展示的信息
        /// </summary>
        public class CartItemDisplayInfo
        {
            public CartItemDisplayInfo()
            {
                Reset();
            }
            public void Reset()
            {
                // When no picture is assigned, NoPicPath stays in place. A picture read from JSON
                // passes through PixSizeConverter.
                pic = LocalUrlConfig.NoPicPath;
                JsonPromPrice = 0;
                Quantity = 0;
                SkuInfo = new Dictionary<string, string>();
                Title = "";
            }
            /// <summary>
            /// 路径
            /// </summary>
            [JsonConverter(typeof(PixSizeConverter))]
            public string pic { get; set; }

            /// <summary>
            /// 优惠价
            /// </summary>
            [JsonProperty(PropertyName = "promPrice")]
            public double  JsonPromPrice{get;set;}
            public double PromPrice
            {
                // This value is derived on every read from the JSON field promPrice; for example,
                // 3998 becomes 39.98. It has no setter, so change JsonPromPrice instead.
                get { return JsonPromPrice / 100.0; }
               
            }
            /// <summary>
            /// 数量
            /// </summary>
            public long Quantity { get; set; }
            /// <summary>
            /// skuInfo
            /// </summary>
            [JsonConverter(typeof(Str2DictConverter<Dictionary<string,string>>))]
            public Dictionary<string, string> SkuInfo { get; set; }
            /// <summary>
            /// 标题
            /// </summary>
            [JsonConverter(typeof(HtmlConverter))]
            public string Title { get; set; }
        }
        /// <summary>
        /// 隐藏的信息
        /// </summary>
        public class CartItemHiddenInfo
        {
            public CartItemHiddenInfo()
            {
                Reset();
            }
            public void Reset()
            {
                CartId = "";
                ItemId = "";
                JsonOldPrice = 0;
                SkuId = "";
            }
            /// <summary>
            /// cartid
            /// </summary>
            public string CartId { get; set; }
            /// <summary>
            /// id
            /// </summary>
            public string ItemId { get; set; }
            [JsonProperty(PropertyName="oldPrice")]
            public double JsonOldPrice { get; set; }
            public double RawPrice
            {
                // oldPrice divided by 100, so 1999 gives 19.99. IsPromotion multiplies this by the
                // display part's Quantity.
                get { return JsonOldPrice / 100.0; }
            }
            /// <summary>
            /// skuid
            /// </summary>
            public string SkuId { get; set; }
        }

    }
}
