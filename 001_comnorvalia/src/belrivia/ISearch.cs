/*
 * Contract for a configurable item search. A keyword, flags, price range, location, category and
 * sort order are kept through paired setters and getters. FetchData, RefreshData and FetchMore
 * then load pages, whose state getItemPageInfo and getCurrentPage expose. Results come back
 * through GetSourceList, and events through HandleTBEvent.
 */
using com.norvalia.common;
using System;
using System.Collections.Generic;
namespace com.norvalia.belrivia
{
	public interface ISearch : EventNotifier
	{
		void clear();

        List<object> GetSourceList();

		/// <summary>
		/// isSupport_cod defaults to false, so a three-argument call leaves that flag off.
		/// </summary>
		com.norvalia.common.TbResultCode setSearchFlag(bool isTMall, bool isShipping, bool isLimitPromotion, bool isSupport_cod= false);

	    int GetPageSize();

        com.norvalia.common.TbResultCode SetPageSize(int pageSize);
		
		
		/// <summary>
		/// Price bounds are whole numbers, with the lower limit given first.
		/// </summary>
		com.norvalia.common.TbResultCode setPriceFilter(int downLimit, int upLimit);
		
		int getPriceUpLimit();

        int getPriceDownLimit();
		
		com.norvalia.common.TbResultCode setLocation(string location);

		string getLocation();

		#region 设置搜索结果分类
		com.norvalia.common.TbResultCode setCateId(string cateId);

		string getCateId();
		#endregion
		
		com.norvalia.common.TbResultCode setOrderCriteria(SearchCriteria.SC_Type criteria);

		SearchCriteria.SC_Type getOrderCriteria();

		/// <summary>
		/// isAll defaults to true when the caller omits it.
		/// </summary>
		com.norvalia.common.TbResultCode resetSearchData(bool isAll = true);

		com.norvalia.common.TbResultCode FetchData(int pageSize = 0, object context = null);

		com.norvalia.common.TbResultCode RefreshData(int pageSize = 0, object context = null);

        com.norvalia.common.TbResultCode FetchMore(object context = null);
        int getCurrentPage();

	    void setKeyword(string keyWord);

        string getKeyword();

		PageInfo getItemPageInfo();

		/// <summary>
		/// 初始化
		/// </summary>
		com.norvalia.common.TbResultCode Init();
		com.norvalia.common.TbResultCode shutdown();
		
		event EventHandler<TBEventArgs> HandleTBEvent;
	}
}
