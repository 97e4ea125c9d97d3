/*
 * Page list model for auction search results ordered by sales volume. The constructor configures a
 * SearchImp and hands its search-auction data provider to the base through SetPageDataModel.
 * Callers then chain SetParams and SetAuctionFilterItemData, both of which return this, to set the
 * keyword, category, location and price range on that same SearchImp. The overrides build an
 * AuctionSearchItemData per index, copy one Item into it, and name the request used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TMSDK.TmClient;
using LanroVik.ViewModels;
using com.norvalia.belrivia;
using com.norvalia.communication;

namespace DorviNix.ViewModels
{
    public class AuctionSearhVolumeListModel : TMPageListBoxModelBase
    {
        /// <summary>
        /// Holds every search setting. Each setter below writes into it, so values stay until they
        /// are overwritten by a later call.
        /// </summary>
        private SearchImp _searchImp;
        public AuctionSearhVolumeListModel()
        {
            _searchImp = new SearchImp();
            //排序方式设为按销量排序
            _searchImp.setSearchFlag(true, false, false, false);
            _searchImp.setOrderCriteria(SearchCriteria.SC_Type.SC_QUANTITIY);
            // Runs after the flags and order are set, so the provider handed to the base belongs
            // to the already configured SearchImp.
            SetPageDataModel(_searchImp.DataProvider_SearchAuction);
        }

        /// <summary>
        /// cateId defaults to empty and is passed to setCateId unchanged.
        /// </summary>
        public AuctionSearhVolumeListModel SetParams(string searchKey, string cateId = "")
        {
            _searchImp.setKeyword(searchKey);
            _searchImp.setCateId(cateId);

            return this;
        }

        /// <summary>
        /// A null argument leaves the location and price filter as they were.
        /// </summary>
        public AuctionSearhVolumeListModel SetAuctionFilterItemData(SearchAndFilterViewTwoWayParam fileterItemData)
        {
            /*
             * 所在地区地域  setLocation string
             * 价格空间  setPriceFilter int int
             */
            if (fileterItemData != null)
            {
                // The all-regions label is sent as an empty location; any other text is passed
                // through as is.
                if (fileterItemData.Location == "所有地区")
                {
                    _searchImp.setLocation("");
                }
                else
                {
                    _searchImp.setLocation(fileterItemData.Location);
                }
                try
                {
                    if (!string.IsNullOrEmpty(fileterItemData.LowPrice))
                        int.Parse(fileterItemData.LowPrice);
                    if (!string.IsNullOrEmpty(fileterItemData.HighPrice))
                        int.Parse(fileterItemData.HighPrice);
                }
                catch (Exception e)
                {
                }
                finally
                {
                    // An empty bound becomes -1. For example, LowPrice "10" with HighPrice ""
                    // gives setPriceFilter(10, -1); the low value goes first.
                    int high = string.IsNullOrEmpty(fileterItemData.HighPrice) ? -1 : int.Parse(fileterItemData.HighPrice);

                    int low = string.IsNullOrEmpty(fileterItemData.LowPrice) ? -1 : int.Parse(fileterItemData.LowPrice);
                    _searchImp.setPriceFilter(low, high);
                }
            }
            return this;
        }

        public override LanroVik.ViewModels.TBListItemData CreateListItemData(int index)
        {
            return new AuctionSearchItemData(index);
        }

        public override void InitListItemData(LanroVik.ViewModels.TBListItemData listItemData, object data)
        {
            // Any other pairing of item type and data is ignored and leaves the item unchanged.
            if (listItemData is AuctionSearchItemData && data is Item)
            {
                AuctionSearchItemData item = listItemData as AuctionSearchItemData;
                Item data1 = data as Item;
                item.Nick = data1.Nick;
                item.Title = data1.Title;
                // Strips the unit character and prefixes the currency sign, so "25元" becomes
                // "￥25".
                item.Price = "￥" + data1.ReservePrice.Replace("元", "");
                item.PicUrl = data1.Pic; //从服务端得来的真正url
                item.AuctionId = data1.AuctionId;
                item.MonthSales = data1.Biz30day.ToString();
                // Always two decimals, so 25.5 becomes "￥25.50".
                item.PriceWithRate = "￥" + string.Format("{0:0.00}", data1.PriceWithRate);
            }
        }

        public override string GetMethod()
        {
            return "SEARCH_VOLUME_REQ"; //设置请求地址
        }

    }
}
