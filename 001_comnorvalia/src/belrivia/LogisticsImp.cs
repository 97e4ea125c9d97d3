/*
 * Pages logistics brief records from a remote data provider behind the IPageDataModel interface.
 * RefreshData creates the provider on first use, clears its data and pool, and starts the first
 * request only when the provider reports its init state. FetchMore and _moreRequest ask for the
 * block that follows the pool's last server-loaded position. Replies come back through
 * AsyncDataCallback, which accepts only request type 262, updates hasMoreData and refreshStatus,
 * and chains further requests until m_PageSize callbacks have arrived before forwarding to base.
 * FetchMore and GetTotalItemsCount use the provider without a null check, so FetchData or
 * RefreshData must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using com.norvalia.communication;
using com.norvalia.common;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    public class LogisticsImp : BaseBusiness, IPageDataModel
    {
        /// <summary>
        /// Callbacks with any other request type are dropped in AsyncDataCallback without reaching
        /// base.
        /// </summary>
        private const int LOGISTICS_BRIEF_REQ_TYPE = 262;

        private TBRemoteDataProvider m_DataProvider_LogisticsItem = null;
        /// <summary>
        /// Used both as the provider's pool size and as the number of chained callbacks per
        /// forwarded callback.
        /// </summary>
        private int m_PageSize = 1;
        private int requestCount = 0;
        private bool hasMoreData = true;
        /// <summary>
        /// Saved by FetchMore so that requests chained from AsyncDataCallback reuse the caller's
        /// context.
        /// </summary>
        private object mContext = null;
        private bool refreshStatus = false;
        /// <summary>
        /// Counts consecutive callbacks in the current chain; it is reset to 0 when a chain
        /// completes and in the init branch of RefreshData.
        /// </summary>
        private int callBackCount = 0;
        #region IPageDataModel
        /// <summary>
        /// request data 
        /// </summary>
        /// <param name="pageSize">size</param>
        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            // A zero or negative pageSize keeps the previous page size.
            if (pageSize > 0)
            {
                m_PageSize = pageSize;
            }

            return RefreshData(m_PageSize, context);
        }

        /// <summary>
        /// request latest data.
        /// </summary>
        /// <param name="pageSize">size</param>
        public TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            if (pageSize > 0)
            {
                m_PageSize = pageSize;
            }
            // Resets the running request target to a single page.
            requestCount = m_PageSize;

            if (m_DataProvider_LogisticsItem == null)
            {
                // create data provider
                m_DataProvider_LogisticsItem = new TBRemoteDataProvider(new GetLogisticsBriefConnHelper());
            }

            // clear data for refresh
            m_DataProvider_LogisticsItem.clearData();
            m_DataProvider_LogisticsItem.setPoolSize(m_PageSize,0,1);
            m_DataProvider_LogisticsItem.setSourceData(null);
            // The first request starts only in DPS_INIT. Otherwise nothing is sent here, but
            // RESULT_CONNECTING is still returned below.
            if (m_DataProvider_LogisticsItem.getState() == TBDPState.DPS_INIT)
            {
                //getdata
                m_DataProvider_LogisticsItem.registerObserver(this);
                this.hasMoreData = true;
                this.callBackCount = 0;

                // Any start result other than RESULT_CONNECTING is reported to the caller as
                // RESULT_NOT_INIT.
                if (m_DataProvider_LogisticsItem.FirstData(context) != TbResultCode.RESULT_CONNECTING)
                {
                    return TbResultCode.RESULT_NOT_INIT;
                }
            }
           
            return TbResultCode.RESULT_CONNECTING;
        }

        public TbResultCode FetchMore(object context = null)
        {
            this.mContext = context;
            // Grows the target by one page only while the page count exceeds it. For example, with
            // m_PageSize 3, requestCount 3 and pageCount 10, requestCount becomes 6.
            if (this.m_DataProvider_LogisticsItem.getPageInfo().pageCount > requestCount)
            {
                requestCount = requestCount + m_PageSize;
            }

            return _moreRequest(context);
        }

        private TbResultCode _moreRequest(object context = null)
        {

            if (m_DataProvider_LogisticsItem == null)
            {
                // With no provider, success is returned and no request is sent.
                return TbResultCode.RESULT_SUCCESS;
            }

            // While the provider is busy no new request is issued, yet RESULT_CONNECTING is still
            // returned.
            if (m_DataProvider_LogisticsItem.getState() != TBDPState.DPS_BUSY)
            {
                m_DataProvider_LogisticsItem.registerObserver(this);
                TBDataPool pool = m_DataProvider_LogisticsItem.getPool();
                // Starts just past the last server-loaded item. For example, server start 0 and
                // count 5 request from position 5 onward.
                m_DataProvider_LogisticsItem.MoreData(pool.GetServerStartPos() + pool.GetServerCount(), Pool_Direction.PD_FORWARD, null, DataCacheType.CT_END, "");
            }
            
            return TbResultCode.RESULT_CONNECTING;
        }

        public int GetTotalItemsCount()
        {
            // Returns the provider's page count, not the number of loaded items.
            return m_DataProvider_LogisticsItem.getPageInfo().pageCount;
        }

        /// <summary>
        /// get orginal data source list
        /// </summary>
        public List<object> GetSourceList()
        {
            if (m_DataProvider_LogisticsItem == null)
            {
                return null;
            }

            return m_DataProvider_LogisticsItem.getData();
        }

        public bool RefreshStatus()
        {
            return refreshStatus;
        }

        public bool HasMoreData()
        {
            return this.hasMoreData;
        }
        #endregion

        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            if (reqType != LOGISTICS_BRIEF_REQ_TYPE)
            {
                return;
            }

            // Once the current page reaches the page count, hasMoreData stays false until
            // RefreshData's init path sets it back to true.
            if (m_DataProvider_LogisticsItem != null
                && m_DataProvider_LogisticsItem.getPageInfo().curPage == m_DataProvider_LogisticsItem.getPageInfo().pageCount)
            {
                this.hasMoreData = false;
            }

            // True while the provider holds at most one page of data, that is, right after a
            // refresh.
            if (m_DataProvider_LogisticsItem.getData().Count <= m_PageSize)
            {
                this.refreshStatus = true;
            }
            else
            {
                this.refreshStatus = false;
            }

            // While pages remain, each callback requests the next block instead of notifying base,
            // until m_PageSize callbacks have arrived. With m_PageSize 3, callbacks 1 and 2 chain,
            // and the third resets the counter and falls through to base.
            if (m_DataProvider_LogisticsItem.getPageInfo().curPage < m_DataProvider_LogisticsItem.getPageInfo().pageCount)
            {
                this.callBackCount++;
                if (this.callBackCount < m_PageSize)
                {
                    _moreRequest(this.mContext);
                    return;
                }
                this.callBackCount = 0;
            }

            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }

        public LogisticsItem GetCurrentItem()
        {
            if (m_DataProvider_LogisticsItem == null)
            {
                return null;
            }

            TBDataPool pool = m_DataProvider_LogisticsItem.getPool();
            // The current item is the last server-loaded element. With server start 0 and count 5
            // this is index 4.
            return (LogisticsItem)m_DataProvider_LogisticsItem.getData()[pool.GetServerStartPos() + pool.GetServerCount() - 1];
        }

        public List<object> GetAllItem()
        {
            if (m_DataProvider_LogisticsItem == null)
            {
                return null;
            }

            return m_DataProvider_LogisticsItem.getData();
        }

        public PageInfo GetPageInfo()
        {
            if (m_DataProvider_LogisticsItem == null)
            {
                return null;
            }

            return m_DataProvider_LogisticsItem.getPageInfo();
        }
    }
}
