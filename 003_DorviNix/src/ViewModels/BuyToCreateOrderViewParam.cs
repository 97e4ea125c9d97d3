/*
 * Plain property bag for an item, price, shop, quantity and SKU choice; only BuyNum is numeric.
 */
using System;

namespace DorviNix.ViewModels
{
  public class BuyToCreateOrderViewParam
    {
        public string AuctionId { get; set; }
        public string Title { get; set; }
        public string TotalPrice{get; set;}
        public string ShopName { get; set; }
        public Int32 BuyNum { get; set; }
        public string SelectedSkuStr { get; set; }
        public string SelectedSkuId{ get; set; }
    }
}
