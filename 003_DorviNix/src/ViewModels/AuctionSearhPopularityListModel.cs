/*
 * Configures a paged item search ranked by popularity and turns each result into a list row. The
 * constructor fixes the search flags and the popular ordering and hands the search's data provider
 * to the paging base. Callers set the keyword, category and filters through the chainable setters.
 * InitListItemData maps each returned Item onto an AuctionSearchItemData created by
 * CreateListItemData.
 */
using System;
using com.norvalia.belrivia;
using com.norvalia.communication;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 按销量搜索 单列表Model
    /// </summary>
    public class AuctionSearhPopularityListModel : TMPageListBoxModelBase
    {
        private SearchImp _searchImp;

        public AuctionSearhPopularityListModel()
        {

            _searchImp = new SearchImp();
            //Biz30day 搜索，销量是经过过滤掉作弊因素计算出来的一个值，并非真实值

            _searchImp.setSearchFlag(true, false, false, false);

            _searchImp.setOrderCriteria(SearchCriteria.SC_Type.SC_POPULAR);

            SetPageDataModel(_searchImp.DataProvider_SearchAuction);

        }

        #region 请求搜索列表数据

        /// <summary>
        /// 设置筛选参数（地区、价格区间）
        /// </summary>
        /// <param name="fileterItemData">筛选条件</param>
        public AuctionSearhPopularityListModel SetAuctionFilterItemData(SearchAndFilterViewTwoWayParam fileterItemData)
        {
            // A null filter leaves the previous location and price settings untouched.
            if (fileterItemData != null)
            {
                // The all-regions label is sent as an empty location; any other text is passed on
                // as it is.
                if (fileterItemData.Location=="所有地区")
                {
                    _searchImp.setLocation("");
                }
                else
                {
                    _searchImp.setLocation(fileterItemData.Location);
                }

                // A blank bound becomes -1; otherwise int.Parse reads it, so text such as "9.5"
                // throws a FormatException here.
                int minPrice = string.IsNullOrEmpty(fileterItemData.LowPrice) ? -1 : int.Parse(fileterItemData.LowPrice);
                int maxPrice = string.IsNullOrEmpty(fileterItemData.HighPrice) ? -1 : int.Parse(fileterItemData.HighPrice);
                _searchImp.setPriceFilter(minPrice, maxPrice);                
            }
            return this;
        }

        /// <summary>
        /// 设置必要参数（搜索关键字、商品cid）
        /// </summary>
        /// <param name="searchKey">搜索关键字</param>
        /// <param name="cateId">商品cid</param>
        public AuctionSearhPopularityListModel SetParams(string searchKey, string cateId = "")
        {
            _searchImp.setKeyword(searchKey);

            // An empty cateId, the default, is passed straight through.
            _searchImp.setCateId(cateId);

            return this;
        }

        #endregion

        #region 将搜索到的数据项添加至页面视图数据

        /// <summary>
        /// 创建列表项视图显示数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override LanroVik.ViewModels.TBListItemData CreateListItemData(int index)
        {
            return new AuctionSearchItemData(index);
        }

        /// <summary>
        /// 将请求到的相关数据传入初始化列表项视图数据
        /// </summary>
        /// <param name="listItemData">相关列表项数据</param>
        /// <param name="data">请求得到的URI项数据</param>
        public override void InitListItemData(LanroVik.ViewModels.TBListItemData listItemData, object data)
        {
            // Rows or data of any other type are left unchanged.
            if (listItemData is AuctionSearchItemData && data is com.norvalia.belrivia.Item)
            {
                var vm = listItemData as AuctionSearchItemData;
                var oldVm = data as com.norvalia.belrivia.Item;
                vm.Title = oldVm.Title;
                // The unit "元" is stripped and a yuan sign prefixed, so "99元" shows as "￥99".
                vm.Price = "￥" + oldVm.ReservePrice.Replace("元", "");
                vm.Nick = oldVm.Nick;
                vm.PicUrl = oldVm.Pic;
                vm.MonthSales = oldVm.Biz30day.ToString();
                vm.PriceWithRate = "￥" + string.Format("{0:0.00}", oldVm.PriceWithRate);
                vm.AuctionId = oldVm.AuctionId;
            }
        }

        #endregion

        /// <summary>
        /// Web请求方法名
        /// </summary>
        /// <returns></returns>
        public override string GetMethod()
        {
            return "SEARCH_POPULARITY_REQ";
        }
    }
}
