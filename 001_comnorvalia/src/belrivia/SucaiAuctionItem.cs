/*
 * Data object for an auction item filled by Newtonsoft.Json deserialization. The constructor gives
 * every property an empty string, zero or an empty list, so properties missing from the JSON keep
 * these defaults rather than null. During conversion, ItemName and ShopName pass through
 * HtmlConverter and PicUrl passes through DetailPixSizeConverter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.communication;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    public class SucaiAuctionItem
    {
        public SucaiAuctionItem()
        {
            // Starts as an empty list, so callers can enumerate BuyerRate without a null check
            // when the JSON omits it.
            this.BuyerRate = new List<string>();
            FavPop = 0;
            ItemId = "";
            ItemName = "";
            MarketPrice = 0;
            MyRate = "";
            NormalPrice = 0;
            PicUrl = "";
            Pid = "";
            ShopId = "";
            ShopName = "";
            SoldAmount = 0;

        }
        /// <summary>
        /// Replaced as a whole by deserialization when the JSON contains this field.
        /// </summary>
        public List<string> BuyerRate { get; set; }

        public long FavPop { get; set; }

        public string ItemId { get; set; }

        [JsonConverter(typeof(HtmlConverter))]
        public string ItemName { get; set; }

        public double MarketPrice { get; set; }

        public string MyRate { get; set; }

        public double NormalPrice { get; set; }

        [JsonConverter(typeof(DetailPixSizeConverter))]
        public string PicUrl { get; set; }

        public string Pid { get; set; }

        public string ShopId { get; set; }

        [JsonConverter(typeof(HtmlConverter))]
        public string ShopName { get; set; }

        public double SoldAmount { get; set; }

    }
}
