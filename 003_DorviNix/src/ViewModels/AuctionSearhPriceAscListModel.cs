/*
 * Supplies a paged list of search results sorted by price from low to high. The constructor
 * configures a search object and hands its data provider to the base list model. Callers then set
 * keyword, category and filters through chained setters. The two overrides create each row object
 * and copy fields from a raw Item into it.
 */
using System;
using SybeRo;
using com.norvalia.belrivia;
using LanroVik.ViewModels;

namespace DorviNix.ViewModels {
	public class AuctionSearhPriceAscListModel : TMPageListBoxModelBase {
		SearchImp _searchImp;

		public AuctionSearhPriceAscListModel()
			: base() {
			_searchImp = new SearchImp();
			_searchImp.setSearchFlag(true, false, false, false);
			// 排序规则SC_SORT_BY_PRICE_ASC 按价格小到大   SC_SORT_BY_PRICE_DESC  按价格大到小
			_searchImp.setOrderCriteria(SearchCriteria.SC_Type.SC_PRICE_RISE);
			// 设置数据内容的来源
			SetPageDataModel(_searchImp.DataProvider_SearchAuction);
		}

		/// <summary>
		/// Returns this so SetParams and SetAuctionFilterItemData can be chained; an omitted
		/// category passes an empty id.
		/// </summary>
		public AuctionSearhPriceAscListModel SetParams(string searchKey, string cateId = "") {
			_searchImp.setKeyword(searchKey);
			_searchImp.setCateId(cateId);
			return this;
		}

		public AuctionSearhPriceAscListModel SetAuctionFilterItemData(SearchAndFilterViewTwoWayParam fileterItemData) {
			if (fileterItemData != null) {
				// The all-regions label is sent as an empty location.
				if (fileterItemData.Location == "所有地区") {
					_searchImp.setLocation("");
				}
				else {
					_searchImp.setLocation(fileterItemData.Location);
				}

				// An empty bound becomes -1, so LowPrice "" with HighPrice "200" gives
				// setPriceFilter(-1, 200). Non-numeric text makes int.Parse throw.
				var lPrice = String.IsNullOrEmpty(fileterItemData.LowPrice) ? -1 : int.Parse(fileterItemData.LowPrice);
				var hPrice = String.IsNullOrEmpty(fileterItemData.HighPrice) ? -1 : int.Parse(fileterItemData.HighPrice);
				_searchImp.setPriceFilter(lPrice, hPrice);
			}

			return this;
		}

		// 设置每一项的数据获取策略
		public override TBListItemData CreateListItemData(int index) {
			return new AuctionSearchItemData(index);
		}

		// 设置每一项所有数据项的获取策略
		public override void InitListItemData(TBListItemData listItemData, object data) {
			// Any other pairing of types is ignored and leaves the row unchanged.
			if (listItemData is AuctionSearchItemData && data is Item) {
				var listItemDataAuctionSearchItem = listItemData as AuctionSearchItemData;
				// Prices drop the 元 suffix and gain a ￥ prefix, so "35元" becomes "￥35". The
				// discounted price is formatted to two decimals, so a numeric 12.5 gives "￥12.50".
				var dataAuctionSearchItem = data as Item;
				// 商家名称
				listItemDataAuctionSearchItem.Nick = dataAuctionSearchItem.Nick;
				// 商品标题
				listItemDataAuctionSearchItem.Title = dataAuctionSearchItem.Title;
				// 价格
				listItemDataAuctionSearchItem.Price = "￥" + dataAuctionSearchItem.ReservePrice.Replace("元", "");
				// 图片地址
				listItemDataAuctionSearchItem.PicUrl = dataAuctionSearchItem.Pic;
				// 商品Id
				listItemDataAuctionSearchItem.AuctionId = dataAuctionSearchItem.AuctionId;
				// 月销量
				listItemDataAuctionSearchItem.MonthSales = dataAuctionSearchItem.Biz30day.ToString();
				// 折扣价格
				listItemDataAuctionSearchItem.PriceWithRate = "￥" + string.Format("{0:0.00}", dataAuctionSearchItem.PriceWithRate);
			}
		}

		public override string GetMethod() {
			return RequestMethod.Search_priceasc_req;
		}
	}
}
