/*
 * Turns the synchronous TBDataCache get, save and delete operations into thread-pool work items.
 * Each public method queues a worker and returns at once. The worker calls the shared cache
 * instance, picks a result code from the outcome, and reports it through AsyncRequestCallback,
 * tagged with FETCH_CACHE_DATA, SAVE_CACHE_DATA or DELETE_CACHE_DATA. The caller's context travels
 * with the work item, unchanged, into that callback. Because the callback runs on a pool thread,
 * listener code runs apart from the thread that made the call.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using com.norvalia.belrivia;
using com.norvalia.communication;
using System.Threading;
using com.norvalia.common;

namespace com.norvalia.datacache
{
    public class DataCacheProxy : BaseService
    {
        /// <summary>
        /// 基于线程池获取数据的方式
        /// </summary>
        public TbResultCode AsyncGetCacheData<T>(String key, DataCacheType cacheType, object context = null)
        {
            // The lambda captures key, cacheType and context, and the work item runs later on a
            // pool thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                this._AsyncGetCacheData<T>(key, cacheType, context);
            });

            // TBR_ASYNC_SUCCESS (2) only says the read was queued. Whether it hit or missed is
            // reported later, as 1 or 510.
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        private void _AsyncGetCacheData<T>(String key, DataCacheType cacheType, object context)
        {
            T value = TBDataCache.GetDataCacheInstance().SyncGetCacheData<T>(key, cacheType);
            Dictionary<String, Object> resultData = new Dictionary<String, Object>();
            // The entry is written even when the value is null, so a listener always finds the
            // "resultData" key.
            resultData["resultData"] = value;

            // For a non-nullable value type T this test is always true. So the 510 failure branch
            // can be reached only when T is a reference or nullable type.
            if(value != null)
            {
                AsyncRequestCallback(BaseRequestType.FETCH_CACHE_DATA,
                                     TbResultCode.TBR_GET_CACHE_SUCCESS,
                                     null, context, resultData);
            }
            else
            {
                // A miss reports TBR_GET_CACHE_FAILURE (510) and still passes the dictionary,
                // which holds null.
                AsyncRequestCallback(BaseRequestType.FETCH_CACHE_DATA,
                                     TbResultCode.TBR_GET_CACHE_FAILURE,
                                     null, context, resultData);
            }
        }

        /// <summary>
        /// 基于线程池保存数据的方式
        /// </summary>
        public TbResultCode AsyncSaveCacheData<T>(String key, T value, DataCacheType fileCacheType = DataCacheType.INVALID, object context = null)
        {
            // fileCacheType defaults to INVALID and is passed on as is. The private method takes
            // context before fileCacheType, so the arguments are reordered here.
            ThreadPool.QueueUserWorkItem(state =>
            {
                this._AsyncSaveCacheData<T>(key, value, context, fileCacheType);
            });

            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        private void _AsyncSaveCacheData<T>(String key, T value, object context, DataCacheType fileCacheType = DataCacheType.INVALID)
        {
            // Passed on empty, so save listeners receive a dictionary with no entries.
            Dictionary<String, Object> requestResult = new Dictionary<String, Object>();
            // A return of 0 counts as saved. Any other value is reported as TBR_BAD_RESPONSE_DATA
            // (502).
            if(TBDataCache.GetDataCacheInstance().SyncSaveCacheData<T>(key, value, fileCacheType) == 0)
            {
                AsyncRequestCallback(BaseRequestType.SAVE_CACHE_DATA, TbResultCode.TBR_SUCCESS, null, context, requestResult);
            }
            else
            {
                AsyncRequestCallback(BaseRequestType.SAVE_CACHE_DATA, TbResultCode.TBR_BAD_RESPONSE_DATA, null, context, requestResult);
            }
        }

        /// <summary>
        /// delete cache data asynchronously in thread pool
        /// </summary>
        public void AsyncDeleteCache(String key, DataCacheType fileCacheType, object context = null)
        {
            // Unlike get and save, no code is returned. Completion is known only from the
            // DELETE_CACHE_DATA callback.
            ThreadPool.QueueUserWorkItem(state =>
            {
                this._asyncDeleteCache(key, fileCacheType, context);
            });
        }

        private void _asyncDeleteCache(String key, DataCacheType fileCacheType, object context)
        {
            Dictionary<String, Object> requestResult = new Dictionary<String, Object>();
            // The same 0 rule as for saving applies: 0 reports success, and anything else reports
            // 502.
            if (TBDataCache.GetDataCacheInstance().SyncDeleteCacheData(key, fileCacheType) == 0)
            {
                AsyncRequestCallback(BaseRequestType.DELETE_CACHE_DATA, TbResultCode.TBR_SUCCESS, null, context, requestResult);
            }
            else
            {
                AsyncRequestCallback(BaseRequestType.DELETE_CACHE_DATA, TbResultCode.TBR_BAD_RESPONSE_DATA, null, context, requestResult);
            }
        }

        /// <summary>
        /// Forwards all arguments unchanged to the BaseService implementation.
        /// </summary>
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, String description, Object context, Dictionary<String, Object> auctionResult)
        {
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
