/*
 * Paged list of search results ordered by the SC_PRICE_DOWN criterion. SetParams sets the keyword
 * and category, and SetAuctionFilterItemData applies the location and price bounds.
 * InitListItemData turns each Item into display strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.ViewModels;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class AuctionSearhPriceDescListModel : TMPageListBoxModelBase
    {
        SearchImp _searchImp;
        public AuctionSearhPriceDescListModel()
        {
            _searchImp = new SearchImp();
            _searchImp.setSearchFlag(true, false, false, false);
            _searchImp.setOrderCriteria(SearchCriteria.SC_Type.SC_PRICE_DOWN);
            this.SetPageDataModel(_searchImp.DataProvider_SearchAuction);
        }

        /// <summary>
        /// Both setters return this so callers can chain them; an omitted category is passed as an
        /// empty string.
        /// </summary>
        public AuctionSearhPriceDescListModel SetParams(string searchKey, string cateId = "")
        {
            _searchImp.setKeyword(searchKey);
            _searchImp.setCateId(cateId);
            return this;
        }

        public AuctionSearhPriceDescListModel SetAuctionFilterItemData(SearchAndFilterViewTwoWayParam fileterItemData)
        {
            // A null filter leaves the location and price settings as they were.
            if (fileterItemData != null)
            {
                // "所有地区" is mapped to an empty location, and any other text is passed through.
                if (fileterItemData.Location == "所有地区")
                {
                    _searchImp.setLocation("");
                }
                else
                {
                    _searchImp.setLocation(fileterItemData.Location);
                }

                // Empty or null bounds become -1, so LowPrice "" and HighPrice "500" give (-1,
                // 500). Non-numeric text makes int.Parse throw FormatException.
                int lowPrice = string.IsNullOrEmpty(fileterItemData.LowPrice) ? -1 : int.Parse(fileterItemData.LowPrice);
                int highPrice = string.IsNullOrEmpty(fileterItemData.HighPrice) ? -1 : int.Parse(fileterItemData.HighPrice);
                _searchImp.setPriceFilter(lowPrice, highPrice);
            }
            return this;
        }

        public override TBListItemData CreateListItemData(int index)
        {
            return new AuctionSearchItemData(index);
        }


        public override void InitListItemData(TBListItemData listItemData, object data)
        {

            if (listItemData is AuctionSearchItemData && data is Item)
            {
                AuctionSearchItemData itemData = listItemData as AuctionSearchItemData;
                Item item = data as Item;
                itemData.Nick = item.Nick;
                itemData.Title = item.Title;
                // Removes every "元" and adds a "￥" prefix, so "99元" becomes "￥99".
                itemData.Price = "￥" + item.ReservePrice.Replace("元", "");
                itemData.PicUrl = item.Pic;
                itemData.AuctionId = item.AuctionId;
                itemData.MonthSales = item.Biz30day.ToString();
                // Formatted with the 0.00 pattern, so a numeric 12.5 shows as ￥12.50.
                itemData.PriceWithRate = "￥" + String.Format("{0:0.00}",item.PriceWithRate); 
            }
        }

        public override string GetMethod()
        {
            return "SEARCH_PRICEDESC_REQ";
        }

    }
}
