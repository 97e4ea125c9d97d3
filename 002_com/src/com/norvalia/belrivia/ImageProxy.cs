/*
 * Fetches images for callers asynchronously, with ImageObj as a plain holder of a URL, a caller
 * context and a cache type. FetchImage only queues _RequestUrlImage on the thread pool. That
 * worker asks the shared ImagePool's cache first. On a miss it attaches to an in-flight request
 * for the same URL and cache type, and only otherwise creates, pools and sends a new ApiRequest.
 * Results reach AsyncRequestCallback, which lets the pool's cache mode adjust the result code and
 * context before the base service dispatches them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.norvalia.communication;
using com.norvalia.common;
using com.norvalia.datacache;


namespace com.norvalia.belrivia
{
    /// <summary>
    /// Fields start as an empty URL, a null context and DataCacheType.INVALID, and the constructor
    /// overwrites all three.
    /// </summary>
    public class ImageObj
    {
        public Object context = null;
        public String url = "";
        public DataCacheType fileCacheType = DataCacheType.INVALID;
        public ImageObj(String _url, Object _context, DataCacheType _fileCacheType)
        {
            url = _url;
            context = _context;
            fileCacheType = _fileCacheType;
        }
    }

    public class ImageProxy : BaseService
    {

        /**
         * FetchImage
         * 
         * @param url
         *            图片链接URL
         * @param context
         *            上下文，由应用透传
         * @param imgType
         *            默认为DataCacheType.INVALID，防止业务对图片进行缓存设置时的额外参数
         * @return “请求被提交”或“TBResultCode.TBR_UNKNOW_ERROR”
         */
        public TbResultCode FetchImage(String url, Object context, DataCacheType fileCacheType = DataCacheType.INVALID)
        {
            // The CacheContext carries the URL, caller context and cache type to the worker
            // thread. TBR_ASYNC_SUCCESS is returned before any lookup runs, so a null context
            // object or an empty URL is dropped later on the worker with no callback at all.
            ThreadPool.QueueUserWorkItem(_RequestUrlImage, new CacheContext(url, 0, context, fileCacheType));
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }


        private void _RequestUrlImage(Object imgContext)
        {
            CacheContext context = imgContext as CacheContext;
            if (context == null)
            {
                return;
            }
            
            String url = context.Key;
            Object appContext = context.Context;
            DataCacheType fileCacheType = context.CacheType;
            if (url == null || url.Length == 0) 
            {
                return;
            }
            //从ImagePool查找对应的图片，有的话直接返回
            ImagePool IS_Pool = ImagePool.GetImagePoolInstance();
            TBImage reqImage = IS_Pool.GetImageByUrl(url, fileCacheType);
            Dictionary<string, object> hashtable = new Dictionary<string, object>();
            hashtable.Add("resultData", reqImage);
            if (reqImage != null)
            {
                // Cache hit: answered at once with FETCH_PICTUR and no network request.
                AsyncRequestCallback(BaseRequestType.FETCH_PICTUR, TbResultCode.TBR_SUCCESS, null, appContext, hashtable);
                return;
            }
            //从请求池找是否有未请求完的相同请求，有的话添加监听器直接返回
            ApiRequest request = IS_Pool.FindPoolRequestByUrl(url, fileCacheType);
            if (request != null)
            {
                LogMgr.fatal("find image request in Pool ");
                request.registerObserver(this);
                return;
            }
            //否则，发起新的请求
            ApiRequest apiRequest = new ApiRequest(new ImageApiConnHelper());
            apiRequest.registerObserver(this);
            (apiRequest.CntrHlper as ImageApiConnHelper).setImageURL(url);
            (apiRequest.CntrHlper as ImageApiConnHelper).SetFileCacheType(fileCacheType);
            // Pooling the request before sending it lets a concurrent call for the same URL and
            // cache type find it and register as an observer instead of sending its own.
            IS_Pool.AddRequestIntoPool(apiRequest);
            apiRequest.SendApiRequest(imgContext, 3);
        }

        public void AsyncDeleteImgCache()
        {
            ImagePool IS_Pool = ImagePool.GetImagePoolInstance();
            IS_Pool.CacheMode.DeleteCache("", DataCacheType.INVALID);
        }
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, String description, Object context, Dictionary<string, Object> auctionResult)
        {
            ImagePool IS_Pool = ImagePool.GetImagePoolInstance();
            // auctionResult["resultData"] is read with the dictionary indexer, so a result
            // dictionary without that key throws KeyNotFoundException before base dispatch is
            // reached.
            IS_Pool.CacheMode.CallBackStrategy(reqType, ref resultInt, ref context, auctionResult["resultData"]);
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
