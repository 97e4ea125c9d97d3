/*
 * Runs a paged item search within one shop through a single TBRemoteDataProvider, built in the
 * constructor with this object registered as its observer. Each setter writes one criterion into
 * the shared m_ShopAuctionParam and then hands that whole object to the provider again. Getters
 * read straight from the same object. FetchData, RefreshData and FetchMore start asynchronous
 * loads and return the need-async code. Results are read through GetSourceList and GetItemPageInfo
 * after AsyncDataCallback, which attaches the provider's event handler before passing control to
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 信息流宝贝搜索接口实现
    /// </summary>
    /// <remarks>2012-07-15</remarks>
    public class SearchShopAuctionImp : BaseBusiness
    {
        /// <summary>
        /// Current search criteria, shared with the provider through setParam and replaced as a
        /// whole by SetParams.
        /// </summary>
        private SearchShopAuctionParam m_ShopAuctionParam = new SearchShopAuctionParam();
        public TBRemoteDataProvider DataProvider_SearchShopAuction = null;
        public SearchShopAuctionImp()
        {
            DataProvider_SearchShopAuction = new TBRemoteDataProvider(new SearchShopAuctionConnHelper());
            DataProvider_SearchShopAuction.registerObserver(this);
        }

        /// <summary>
        /// 重置搜索时数据并归还给系统
        /// </summary>
        /// <param name="isAll">isAll 是否全部重置，首先跳转过来，应该全部重置数据</param>
        /// <remarks>2012-07-15</remarks>
        public TbResultCode resetSearchData(Boolean isAll = true)
        {
            // Only cached results are dropped; the criteria in m_ShopAuctionParam stay, unlike in
            // Clear, whatever isAll is.
            if (DataProvider_SearchShopAuction != null)
            {
                //清除当前活动搜索的缓存
                DataProvider_SearchShopAuction.clearData();
            }
            // The common OK code is cast through int because it belongs to a different enum than
            // TbResultCode.
            return (TbResultCode)(int)CommonResCode.ResultOK;
        }

        /// <summary>
        /// 清除搜索数据
        /// </summary>
        public TbResultCode Clear()
        {
            if (DataProvider_SearchShopAuction != null)
            {
                //清除当前活动搜索的缓存
                DataProvider_SearchShopAuction.clearData();
            }
            // Criteria go back to their defaults after the provider's data is cleared.
            if (m_ShopAuctionParam != null)
            {
                m_ShopAuctionParam.resetParams();
            }
            return (TbResultCode)(int)CommonResCode.ResultOK;
        }

        /// <summary>
        /// 搜索操作
        /// </summary>
        /// <param name="pageSize">分页长度</param>
        /// <param name="context">上下文参数</param>
        /// <remarks>2012-07-15</remarks>
        public TbResultCode FetchData(int pageSize = 0, Object context = null)
        {
            //业务操作
            if (pageSize > 0)
            {
                // A pageSize of zero or less keeps the stored size. For example, FetchData() with
                // the default 0 loads pages of m_PageSize items.
                m_ShopAuctionParam.m_PageSize = pageSize;
            }
            DataProvider_SearchShopAuction.FetchData(m_ShopAuctionParam.m_PageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode RefreshData(int pageSize = 0, Object context = null)
        {
            //业务操作
            if (pageSize > 0)
            {
                m_ShopAuctionParam.m_PageSize = pageSize;
            }
            // Same page-size rule as FetchData, but the provider is asked to refresh instead of
            // fetch.
            DataProvider_SearchShopAuction.RefreshData(m_ShopAuctionParam.m_PageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode FetchMore(Object context = null)
        {
            // No page size is passed; the provider continues from its own paging state.
            DataProvider_SearchShopAuction.FetchMore(context);
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public void SetUid(string uid)
        {
            m_ShopAuctionParam.m_Uid = uid;
            // After each change the whole param object is handed to the provider, not just the
            // changed field.
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }
        public string GetUid()
        {
            return m_ShopAuctionParam.m_Uid;
        }

        public void SetKeyword(string keyWord)
        {
            m_ShopAuctionParam.m_KeyValue = keyWord;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }
        public string GetKeyword()
        {
            return m_ShopAuctionParam.m_KeyValue;
        }
        public void SetOrderCriteria(SearchShopAuctionCriteria.SC_Type criteria)
        {
            m_ShopAuctionParam.m_SortType = criteria;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }

        public SearchShopAuctionCriteria.SC_Type GetOrderCriteria()
        {
            return m_ShopAuctionParam.m_SortType;
        }
        public void SetNewDays(string newDays)
        {
            m_ShopAuctionParam.m_NewDays = newDays;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }
        public string GetNewDays()
        {
            return m_ShopAuctionParam.m_NewDays;
        }
        public void SetCatId(string catId)
        {
            m_ShopAuctionParam.m_CatId = catId;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }
        public string GetCatId()
        {
            return m_ShopAuctionParam.m_CatId;
        }
        public void SetPageSize(int pageSize)
        {
            m_ShopAuctionParam.m_PageSize = pageSize;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }

        public int GetPageSize()
        {
            return m_ShopAuctionParam.m_PageSize;
        }

        //设置价格区间
        public TbResultCode SetPriceFilter(int downLimit, int upLimit)
        {
            // Both bounds are stored as given, with no ordering or range check between them.
            m_ShopAuctionParam.m_StartPrice = downLimit;
            m_ShopAuctionParam.m_EndPrice = upLimit;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
            return (TbResultCode)(int)CommonResCode.ResultOK;
        }
        //获取区间值
        public virtual int GetPriceUpLimit()
        {
            return m_ShopAuctionParam.m_EndPrice;
        }
        public virtual int GetPriceDownLimit()
        {
            return m_ShopAuctionParam.m_StartPrice;
        }
        //! 业务参数的设置
        /*!
         * \param [in] param 业务参数
           \remark 父类方法实现
       */
        public override void SetParams(BaseParam param)
        {
            // The as cast yields null for any BaseParam that is not a SearchShopAuctionParam, and
            // that value is passed on to the provider as well.
            m_ShopAuctionParam = param as SearchShopAuctionParam;
            DataProvider_SearchShopAuction.setParam(m_ShopAuctionParam);
        }
        //! 业务参数的获取
        public BaseParam GetParams()
        {
            return m_ShopAuctionParam;
        }
        public List<Object> GetSourceList()
        {
            // Returns the provider's current result list, which the clear calls above empty.
            return DataProvider_SearchShopAuction.getData();
        }
        public PageInfo GetItemPageInfo()
        {
            // With no provider, an all-zero PageInfo is reported instead of calling through.
            if (DataProvider_SearchShopAuction == null)
            {
                return new PageInfo(0, 0, 0);
            }
            else
            {
                return DataProvider_SearchShopAuction.getPageInfo();
            }
        }

        //! 业务回调
        /*!
         * \param [in] reqType 业务处理类型
         * \param [in] resultInt 错误编码
         */
        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            // The provider's handler is attached before the base call, so it is already subscribed
            // when the base class processes this callback.
            HandleTBEvent += DataProvider_SearchShopAuction.handleTBEvent;
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
    }
}
