/*
 * Maps one order line from snake_case JSON keys onto properties and keeps every value, including
 * fees and counts, as a string. Title passes through the HTML converter and pic_path through
 * PixSizeSlashConverter. Reading PicPath falls back to a placeholder path whenever no picture is
 * stored. Reset clears every property to an empty string.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class OrderItem
    {
        /// <summary>
        /// Backing field for PicPath, so the getter can substitute the placeholder without changing
        /// what was stored.
        /// </summary>
        private string picPath = "";

         [JsonProperty(PropertyName = "adjust_fee")]
        public string AdjustFee {get;set;}


        [JsonProperty(PropertyName = "buyer_rate")]
        public string BuyerRate{get;set;}


        [JsonProperty(PropertyName = "discount_fee")]
        public string DiscountFee{get;set;}


        [JsonProperty(PropertyName = "num")]
        public string Num{get;set;}

        [JsonProperty(PropertyName = "num_iid")]
        public string NumIid{get;set;}

        [JsonProperty(PropertyName = "oid")]
        public string Oid{get;set;}

        [JsonProperty(PropertyName = "payment")]
        public string Payment{get;set;}

        [JsonProperty(PropertyName = "pic_path")]
        [JsonConverter(typeof(PixSizeSlashConverter))]
        public string PicPath
        {
            // For a null or empty stored path, LocalUrlConfig.NoPicPath is returned, so after
            // Reset this property reads as the placeholder, never "".
            get { return Tools.IsNullOrEmpty(picPath) ? LocalUrlConfig.NoPicPath : picPath; }
            // The inequality check only skips assigning a value identical to the one already
            // stored.
            set { if (picPath != value) picPath = value; }
        }

        [JsonProperty(PropertyName = "price")]
        public string Price{get;set;}


        [JsonProperty(PropertyName = "refund_status")]
        public string RefundStatus{get;set;}


        [JsonProperty(PropertyName = "seller_rate")]
        public string SellerRate{get;set;}

        [JsonProperty(PropertyName = "seller_type")]
        public string SellerType{get;set;}

        [JsonProperty(PropertyName = "status")]
        public string Status{get;set;}

        [JsonProperty(PropertyName = "title")]
        [JsonConverter(typeof(HtmlConverter))]
        public string Title{get;set;}


        [JsonProperty(PropertyName = "total_fee")]
        public string TotalFee{get;set;}
        public OrderItem()
        {
            Reset();
        }

        public void Reset()
        {
            AdjustFee = "";
            BuyerRate = "";
            DiscountFee = "";
            Num = "";
            NumIid = "";
            Oid = "";
            Payment = "";
            // This stores "" in picPath, and the getter then reports the placeholder path.
            PicPath = "";
            Price = "";
            RefundStatus = "";
            SellerRate = "";
            SellerType = "";
            Status = "";
            Title = "";
            TotalFee = "";
        }
    }
}
