/*
 * Connects a TBRemoteDataProvider to a data cache so that pages can be loaded from the cache
 * before going remote. AsyncFetchCache moves the provider to DPS_PREPARING and asks its
 * DataCacheProxy for a stored pool, wrapping the caller's context in a CacheContext. The proxy
 * raises an event that CacheHandleMsg handles: it installs the cached pool and calls the
 * provider's onFinish. onFinish then calls CallBackStrategy, which stores fresh remote pools,
 * rewrites a cache hit to plain success, or, on a miss, starts a remote refresh and suppresses the
 * notification. The CacheContext carries the key, front page size and cache type along the way and
 * is unwrapped before observers see the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.datacache
{
    /// <summary>
    /// Carrier, CacheKey and CacheType act as defaults: the fetch methods fall back to them when
    /// given an empty key or an INVALID type.
    /// </summary>
    public abstract class BaseCacheMode
    {
        public object Carrier = null;

        public string CacheKey = "";
        public DataCacheType CacheType = DataCacheType.INVALID;

        public abstract object SyncFetchCache(DataCacheType cacheType = DataCacheType.INVALID, string cacheKey = "");
        public abstract TbResultCode AsyncFetchCache(object context = null, DataCacheType cacheType = DataCacheType.INVALID, string cacheKey = "");
        public abstract bool CallBackStrategy(int reqType, ref TbResultCode resultInt, ref object context, object callbackData);
        public abstract void DeleteCache(string cacheKey, DataCacheType cacheType);
    }

    public class DataProviderCacheMode: BaseCacheMode
    {
        protected TBRemoteDataProvider DataProviderCarrier
        {
            get
            {
                return Carrier as TBRemoteDataProvider;
            }
        }

        /// <summary>
        /// Each instance owns its own proxy and subscribes to it in the constructor, so cache
        /// results come back through CacheHandleMsg.
        /// </summary>
        private DataCacheProxy m_DataCache = new DataCacheProxy();
        /// <summary>
        /// When true, a cache hit reported as TBR_GET_CACHE_SUCCESS is rewritten to TBR_SUCCESS
        /// before observers are notified.
        /// </summary>
        public bool NeedChangeResultCode = true;

        public DataProviderCacheMode(TBRemoteDataProvider carrier, DataCacheType cacheType = DataCacheType.INVALID, string cacheKey = "", bool needChangeResultCode = true)
        {
            Carrier = carrier;
            CacheKey = cacheKey;
            CacheType = cacheType;
            NeedChangeResultCode = needChangeResultCode;

            m_DataCache.HandleTBEvent += new EventHandler<TBEventArgs>(CacheHandleMsg);
        }

        public override object SyncFetchCache(DataCacheType cacheType = DataCacheType.INVALID, string cacheKey = "")
        {
            // An empty key or INVALID type means the defaults given at construction are used.
            if (cacheKey.Equals(""))
            {
                cacheKey = CacheKey;
            }
            if (cacheType.Equals(DataCacheType.INVALID))
            {
                cacheType = CacheType;
            }
            // Reads synchronously from the TBDataCache singleton rather than this instance's
            // proxy; the result is returned untyped and the caller checks its type.
            return TBDataCache.GetDataCacheInstance().SyncGetCacheData<TBCacheDataItem<TBDataPool>>(cacheKey, cacheType);
        }

        public override TbResultCode AsyncFetchCache(object context = null, DataCacheType cacheType = DataCacheType.INVALID, string cacheKey = "")
        {
            if (null != DataProviderCarrier)
            {
                // A cache fetch may start only from DPS_INIT, DPS_FAILED or DPS_PREPARED; a
                // provider that is already loading gets TBR_INVALID_STATE.
                if (TBDPState.DPS_INIT != DataProviderCarrier.getState() && TBDPState.DPS_FAILED != DataProviderCarrier.getState() && TBDPState.DPS_PREPARED != DataProviderCarrier.getState())
                {
                    return TbResultCode.TBR_INVALID_STATE;
                }

                // Set before the fetch is issued, so a second call made before the result arrives
                // is refused by the check above.
                DataProviderCarrier.setState(TBDPState.DPS_PREPARING);
                if (cacheKey.Equals(""))
                {
                    cacheKey = CacheKey;
                }
                if (cacheType.Equals(DataCacheType.INVALID))
                {
                    cacheType = CacheType;
                }

                // The caller's context is wrapped with the key, front page size and type so that
                // CallBackStrategy can later store, retry or unwrap it.
                CacheContext cacheContext = new CacheContext(cacheKey, DataProviderCarrier.m_frontPageSize, context, cacheType);

                m_DataCache.AsyncGetCacheData<TBCacheDataItem<TBDataPool>>(cacheKey, cacheType, cacheContext);
            }
            else
            {
                return TbResultCode.TBR_BAD_PARAM;
            }

            // Returned as soon as the request is issued; the outcome arrives later through
            // CacheHandleMsg.
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        public void CacheHandleMsg(object sender, TBEventArgs e)
        {
            // Event ids other than the one handled below are ignored.
            int event_id = e.m_EventId;

            switch (event_id)
            {
                //下载完成后事件：
                case 4:
                    {
                        // The cached pool replaces the provider's pool only on success or a cache
                        // hit; for every result onFinish is still called, so a miss reaches
                        // CallBackStrategy and starts a remote load.
                        if (e.m_Result == TbResultCode.TBR_SUCCESS || e.m_Result == TbResultCode.TBR_GET_CACHE_SUCCESS)
                        {
                            if (e.m_Data is TBCacheDataItem<TBDataPool>)
                            {
                                DataProviderCarrier.SetPool((e.m_Data as TBCacheDataItem<TBDataPool>).CacheData);
                            }
                        }
                        // Passes an empty list at start 0 because any cached items already sit in
                        // the installed pool; e.m_Context is the CacheContext built in
                        // AsyncFetchCache.
                        DataProviderCarrier.onFinish(DataProviderCarrier.GetDataSource().apiConnHelper.ReqType, e.m_Result, null, 0, new List<Object>(), DataProviderCarrier.getPageInfo(), e.m_Context);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns false when the caller must not notify observers. On return a CacheContext is
        /// normally replaced by the caller's own context that it holds.
        /// </summary>
        public override bool CallBackStrategy(int reqType, ref TbResultCode resultInt, ref object context, object callbackData)
        {
            CacheContext cacheContext = context as CacheContext;

            if (null != cacheContext)
            {
                // A fresh remote result whose context carries a cache type is written back to the
                // cache under the context's key with a zero TimeSpan; the save passes no context.
                if (resultInt == TbResultCode.TBR_SUCCESS)
                {
                    if (cacheContext.CacheType != DataCacheType.INVALID)
                    {
                        if (callbackData is TBDataPool)
                        {
                            m_DataCache.AsyncSaveCacheData<TBCacheDataItem<TBDataPool>>(cacheContext.Key, new TBCacheDataItem<TBDataPool>((callbackData as TBDataPool), new TimeSpan()), cacheContext.CacheType, null);
                        }
                    }
                }
                else if (resultInt == TbResultCode.TBR_GET_CACHE_SUCCESS)
                {
                    if (NeedChangeResultCode)
                    {
                        resultInt = TbResultCode.TBR_SUCCESS;
                    }
                }
                else if (resultInt == TbResultCode.TBR_GET_CACHE_FAILURE)
                {
                    // A cache miss falls back to a remote load with the CacheContext as its
                    // context, and returning false keeps observers from being told about the miss.
                    DataProviderCarrier.RefreshData(cacheContext.PageSize, cacheContext);

                    context = cacheContext;
                    return false;
                }

                // Success, a cache hit and any other failure all unwrap to the caller's original
                // context before notification.
                context = cacheContext.Context;
                return true;
            }
            else
            {
                // Any other context is already the caller's own and is handed on as it is.
                return true;
            }
        }

        public override void DeleteCache(string cacheKey, DataCacheType cacheType)
        {
            // Deletion is asynchronous and passes no context.
            m_DataCache.AsyncDeleteCache(cacheKey, cacheType, null);
        }
    }
}
