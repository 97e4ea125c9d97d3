/*
 * Carries one search result row for a paged list as string auto-properties: item ID, picture URL,
 * title, seller nickname, price, price with rate and monthly sales. The row index is passed
 * through to TBPageListItemData.
 */
using LanroVik.ViewModels;

namespace DorviNix.ViewModels
{
    public class AuctionSearchItemData : TBPageListItemData
    {
        public AuctionSearchItemData(int index)
            : base(index)
        {
        }
        //商品ID
        public string AuctionId { get; set; }
        // 商品图片地址
        public string PicUrl { get; set; }
        //商品标题
        public string Title { get; set; }
        //商品掌柜名称
        public string Nick { get; set; }
        //商品的价格
        public string Price { get; set; }
        //商品的价格
        public string PriceWithRate { get; set; }
        //月销售量
        public string MonthSales { get; set; }
    };
}
