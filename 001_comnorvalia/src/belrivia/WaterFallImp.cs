/*
 * Supplies the waterfall feed list for a page, reading a file-persisted cache first and the
 * network second. FetchData asks DataCacheProxy for the stored feed, and CacheHandleMsg turns the
 * reply into an AsyncRequestCallback call. A not-found reply makes the callback start RefreshData.
 * RefreshData needs the feed URL from temporary key-value storage; when the URL is absent, it
 * first requests it and then reruns itself once the URL arrives. A network success replaces the
 * list, is saved back to the cache when its context carries a cache type, and clears needRresh so
 * the next FetchData reads the cache again.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using com.norvalia.common; 
using com.norvalia.communication;
using System.Windows.Threading;
using System.Windows;
using com.norvalia.datacache; 

using Newtonsoft.Json.Linq;


/// <summary>
/// waterfall page module
/// </summary>
namespace com.norvalia.belrivia
{
    public class WaterFallImp:BaseBusiness,IPageDataModel
    {
        private string h5Url = "http://wap.norvalia.com/go/rgn/mobile/all4.html";

        /// <summary>
        /// Key under which the feed URL is kept in TaoUtils temporary storage between RefreshData
        /// calls.
        /// </summary>
        private String waterfallUrlKey = "auctionWaterfall";
        private ApiRequest m_GetWFUrlReq = null;
        private ApiRequest m_GetWaterFallReq = null;
        private List<Object> m_WaterFallList = new List<object>();
        private Boolean hasMoreData = true;
        /// <summary>
        /// Set when a network fetch starts and cleared only after a result is saved to the cache.
        /// While it is set, FetchData skips the cache and refreshes.
        /// </summary>
        private bool needRresh = false;
        /// <summary>
        /// Page size of the last network refresh, returned by GetPageSize.
        /// </summary>
        private int m_PageSize;

        private Boolean refreshStatus = false;
        private Dictionary<string, Object> m_AuctionResult = new Dictionary<string, Object>();
        
        //首页首屏数据load：先本地获取，如没有本地再在线获取数据。
        public TbResultCode FetchData(int pageSize=0,Object context=null)
        {
            // Each FetchData switches the cache type to PERSIST_FILE. RefreshData checks that type
            // before wrapping its context in a CacheContext.
            SetCacheType(DataCacheType.PERSIST_FILE);
            if (needRresh)
                return RefreshData(pageSize, context);

            DataCacheProxy proxy = new DataCacheProxy();
            proxy.HandleTBEvent -= CacheHandleMsg;
            proxy.HandleTBEvent += CacheHandleMsg;
            // RefreshData builds its CacheContext from store_key, so network results are saved
            // under the key set here.
            store_key = "WaterFallData";
            // Carries the page size and the caller context, so a cache miss can start RefreshData
            // with the same arguments.
            CacheContext cacheContext = new CacheContext(store_key, pageSize, context, CacheType);
            proxy.AsyncGetCacheData<List<Object>>(store_key, DataCacheType.PERSIST_FILE, cacheContext);
            return TbResultCode.RESULT_WAITTING;
        }

        /// <summary>
        /// The cache's answer: the feed found (a success) or not found (RESULT_DATA_NULL).
        /// </summary>
        private void CacheHandleMsg(object sender, TBEventArgs e)
        {
            // The cached value goes under resultData, the key a network result uses, so the
            // callback handles both sources alike.
            Dictionary<string, Object> cached = new Dictionary<string, Object>();
            cached["resultData"] = e.m_Data;
            AsyncRequestCallback(e.m_EventId, e.m_Result == TbResultCode.TBR_GET_CACHE_SUCCESS ? TbResultCode.RESULT_SUCCESS : TbResultCode.RESULT_DATA_NULL, e.m_Description, e.m_Context, cached);
        }

        public TbResultCode RefreshData(int pageSize = 0, Object context = null)
        {
            // Holds the URL saved by an earlier WF_URL callback. While it is null, no feed request
            // can be built.
            String url = TaoUtils.GetTempKeyValue<String>(waterfallUrlKey); 
            //mtop瀑布流接口
            if (url == null)
            {
                if (null == m_GetWFUrlReq)
                {
                    m_GetWFUrlReq = new ApiRequest(new TmsConnHelper(HttpRequestType.REQUEST_TYPE_WF_URL));
                }
                m_GetWFUrlReq.setMtopApiParams("route", "rgn.mobile.wp7-waterfall-urlmanager");
                m_GetWFUrlReq.registerObserver(this);
                // This request answers as REQUEST_TYPE_WF_URL, whose callback stores the URL and
                // calls RefreshData again.
                m_GetWFUrlReq.SendApiRequest(context, ApiRequest.REQUEST_TYPE_ASYNCHRONOUS);

                return TbResultCode.RESULT_WAITTING;
            }
            // Set before sending, so a FetchData made while this request is pending goes to the
            // network instead of the cache.
            needRresh = true;
            m_PageSize = pageSize;
            if (null == m_GetWaterFallReq)
            {
                m_GetWaterFallReq = new ApiRequest(new WaterFallConnHelper());
            }
            ((WaterFallConnHelper)m_GetWaterFallReq.CntrHlper).SetRequestUrl(url);

            m_GetWaterFallReq.registerObserver(this);
            // The context is wrapped only for the file cache type, which is what lets the callback
            // save the result. Otherwise the caller's context is passed as is and nothing is
            // saved.
            if (CacheType == DataCacheType.PERSIST_FILE)
            {
                CacheContext cacheContext = new CacheContext(store_key, pageSize, context, CacheType);
                m_GetWaterFallReq.SendApiRequest(cacheContext, ApiRequest.REQUEST_TYPE_ASYNCHRONOUS);
            }
            else
            {
                m_GetWaterFallReq.SendApiRequest(context, ApiRequest.REQUEST_TYPE_ASYNCHRONOUS);
            }
            
            return TbResultCode.RESULT_WAITTING;
        }
        
        //瀑布流业务处理更多数据的接口
        public TbResultCode FetchMore(Object context= null)
        {
            /**
             * 模拟异步调用
             */
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Replays m_AuctionResult through the callback on the dispatcher with description
                // "more", which sets refreshStatus to false; no request is sent.
                AsyncRequestCallback((int)HttpRequestType.REQUEST_TYPE_WF_MORE, TbResultCode.RESULT_SUCCESS, "more", context, m_AuctionResult); 
            });
            return TbResultCode.RESULT_WAITTING;
        }

        public int GetTotalItemsCount()
        {
            return m_WaterFallList.Count;
        }
        
        public int GetPageSize()
        {
            return m_PageSize;
        }

        public Boolean RefreshStatus()
        {
            return refreshStatus;
        }
        //是否还有更多数据的判断接口
        public Boolean HasMoreData()
        {
            return hasMoreData;
        }

       //获取ListBox中DataSource对应的list接口
        public List<object> GetSourceList()
        {
            return m_WaterFallList;
        }

        /// <summary>
        /// Results arrive from three sources: the URL request, the feed request, and the cache
        /// reply through CacheHandleMsg. RESULT_OP_SUCCESS is treated like RESULT_SUCCESS, and
        /// RESULT_DATA_NULL restarts from the network. Any other code goes straight to the base
        /// class with the state unchanged.
        /// </summary>
        public override void AsyncRequestCallback(int reqType, TbResultCode _resultInt, String description, object context, Dictionary<string, Object> auctionResult)
        {
            //from cache
            CacheContext _cacheContext = context as CacheContext;
            if (_resultInt == TbResultCode.RESULT_SUCCESS || _resultInt == TbResultCode.RESULT_OP_SUCCESS )
            {
                switch (reqType)
                {
                    case (int)HttpRequestType.REQUEST_TYPE_WF_URL:
                        if (!auctionResult.ContainsKey("resultData"))
                            break;
                        List<object> resultData = (List<object>)auctionResult["resultData"];
                        // Every item writes to the same key, so when the list holds several URLs
                        // the last one is kept. For example, items A then B leave B stored.
                        foreach (UrlInfoItem item in resultData)
                        {
                            //save temp
                            TaoUtils.SaveTempKeyValue<String>(waterfallUrlKey, item.url);
                        }
                        // With no URL the feed cannot be requested, so the result is passed to the
                        // base class as WF_MORE instead of rerunning RefreshData.
                        if(resultData==null||resultData.Count <=0)
                        {
                            reqType = (int)HttpRequestType.REQUEST_TYPE_WF_MORE;
                            break;
                        }
                        // RefreshData is queued on the dispatcher rather than called inline, and
                        // the method returns without notifying the base class. Observers hear only
                        // the later feed result.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshData(0, context);
                        });
                        return;
                    //ignore cache
                    case (int)HttpRequestType.REQUEST_TYPE_WF_SINGLE:
                    case (int)HttpRequestType.REQUEST_TYPE_WF_MORE:
                        if (_resultInt == TbResultCode.RESULT_OP_SUCCESS)
                        {
                            _resultInt = TbResultCode.RESULT_SUCCESS;
                        }
                        // After any feed result no further page is offered, so HasMoreData becomes
                        // false.
                        hasMoreData = false;
                        //指示刷新数据还是刷新界面
                        if (description != null && description.Equals("more"))
                        {
                            refreshStatus = false;
                        }
                        else
                        {
                            refreshStatus = true;
                        }
                        // Only WF_MORE results drop the observer; a WF_SINGLE result leaves it
                        // registered.
                        if (reqType == (int)HttpRequestType.REQUEST_TYPE_WF_MORE && (null != m_GetWaterFallReq))
                        {
                            m_GetWaterFallReq.removeObserver(this);
                        }

                        m_AuctionResult = auctionResult;
                        if (auctionResult.ContainsKey("resultData"))
                        {
                            // The list is replaced as a whole, not appended to.
                            m_WaterFallList = (List<Object>)auctionResult["resultData"];
                            // A result is saved only when it is not the cache's own answer and
                            // its context is a CacheContext with a non-NULL cache type. A
                            // FetchMore replay is saved again only if its context is one.
                            if (reqType != (int)HttpRequestType.REQUEST_TYPE_WF_SINGLE
                                && _cacheContext != null
                                && _cacheContext.CacheType != DataCacheType.INVALID)
                            {
                                TBDataCache.GetDataCacheInstance().SyncSaveCacheData<List<Object>>(_cacheContext.Key, m_WaterFallList, _cacheContext.CacheType);
                                // Clearing the flag here means the next FetchData reads the cache
                                // again.
                                needRresh = false;
                            }

                        }
                        break;
                    default:
                        break;
                }
            }
            else if (_resultInt == TbResultCode.RESULT_DATA_NULL)
            {
                // A cache miss carries a CacheContext, so RefreshData runs with the same page size
                // and caller context; without one, nothing follows. In both cases observers are
                // not told about the empty result.
                if (_cacheContext != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        RefreshData(_cacheContext.PageSize, _cacheContext.Context);
                    });
                }
                return;
            } 
            base.AsyncRequestCallback(reqType, _resultInt, description, context, auctionResult);
        }
        
    }
}
