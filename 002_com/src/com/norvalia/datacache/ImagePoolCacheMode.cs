/*
 * Image cache with three tiers, looked up in a fixed order: weakly held in-memory images, temp
 * files, then persisted files. Each tier is a map keyed by URL, and the files sit in isolated
 * storage. CallBackStrategy unwraps a CacheContext after a download and queues the image for
 * storage in the tier it names. Async fetches and full deletes report back to the owning ImagePool
 * through AsyncRequestCallback. The URL-to-file map for persisted images is saved to and restored
 * from an XML index. All maps are guarded by m_StoreLock because thread-pool work writes them.
 */
using com.norvalia.common;
using com.norvalia.belrivia;
using com.norvalia.communication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Media.Imaging;

/// <summary>
/// 该接口的子类实现，该接口将被 view组件和ImagePool共有使用
/// 该接口实现的缓存策略，对ImagePool不可见，需要向View部分公开
/// </summary>
namespace com.norvalia.datacache
{
    public class ImagePoolCacheMode : BaseCacheMode
    {
        /// <summary>
        /// Weak references let the garbage collector reclaim images; dead entries are pruned when
        /// looked up.
        /// </summary>
        protected Dictionary<string, WeakReference> m_MemStore = new Dictionary<string, WeakReference>();
        protected Dictionary<string, string> m_PersistFileStore = new Dictionary<string, string>();
        protected Dictionary<string, TBImage> m_PersistMemStore = new Dictionary<string, TBImage>();
        protected Dictionary<string, string> m_TempFileStore = new Dictionary<string, string>();
        /// <summary>
        /// Guards all URL maps, which are read by callers and written from thread-pool items.
        /// </summary>
        private readonly object m_StoreLock = new object();
        /// <summary>
        /// Holds the serialized m_PersistFileStore, so persisted images can be found again in a
        /// later run.
        /// </summary>
        private const string Img_Relation_Path = @"TBImages\Persist\TBImageLocalRelation.xml";
        private const string Img_Data_Persist_Path = @"TBImages\Persist\";
        private const string Img_Data_Temp_Path = @"TBImages\Temp\";
        private const string Img_Data_Path = @"TBImages\";

        protected ImagePool ImagePooler
        {
            get
            {
                // Null when the carrier is not an ImagePool.
                return (Carrier as ImagePool);
            }
        }

        private MemoryStream _LoadImgStreamFromFile(string filePath)
        {
            MemoryStream stream = IsolatedStorageHelper.LoadFile(filePath);
            // Rewinds the stream so image decoding starts at the first byte.
            if (stream != null) stream.Position = 0;
            return stream;
        }

        public override object SyncFetchCache(DataCacheType cacheType = DataCacheType.INVALID, string url = "")
        {
            // The lock is held while files load, so writers from AddImageByUrl wait until the
            // lookup ends.
            lock (m_StoreLock)
            {
            if (m_MemStore.ContainsKey(url))
            {
                TBImage memImage = m_MemStore[url] != null ? (TBImage)m_MemStore[url].Target : null;
                // A memory entry counts only if its target is alive and its bitmap has a positive
                // height; otherwise it is removed and the file tiers are tried.
                if (memImage != null &&
                    memImage.GetImage() != null &&
                    ((BitmapSource)memImage.GetImage()).PixelHeight > 0)
                {
                    return memImage;
                }
                else
                {
                    m_MemStore.Remove(url);
                }
            }

            if (m_TempFileStore.ContainsKey(url))
            {
                if (m_TempFileStore[url] == null)
                {
                    m_TempFileStore.Remove(url);
                }
                else
                {
                    MemoryStream stream = _LoadImgStreamFromFile(m_TempFileStore[url]);

                    if (stream != null)
                    {
                        // A file hit yields a new image object with an empty name, tagged with the
                        // cache type the caller asked for rather than the tier it came from.
                        TBImage imageData = new TBImage("");

                        imageData.SetStream(stream);
                        imageData.SetCacheType(cacheType);

                        return imageData;
                    }
                    else
                    {
                        // A file that no longer loads drops its entry, so the next lookup skips
                        // it.
                        m_TempFileStore.Remove(url);
                    }
                }
            }

            if (m_PersistFileStore.ContainsKey(url))
            {
                if (m_PersistFileStore[url] == null)
                {
                    m_PersistFileStore.Remove(url);
                }
                else
                {
                    MemoryStream stream = _LoadImgStreamFromFile(m_PersistFileStore[url]);

                    if (stream != null)
                    {
                        TBImage imageData = new TBImage("");

                        imageData.SetStream(stream);
                        imageData.SetCacheType(cacheType);
                        return imageData;
                    }
                    else
                    {
                        m_PersistFileStore.Remove(url);
                    }
                }
            }
            return null;
            }
        }

        /// <summary>
        /// Looks the image up on the thread pool, as SyncFetchCache does, and reports it to the
        /// pool with FETCH_CACHE_DATA: TBR_GET_CACHE_SUCCESS with the image, or
        /// TBR_GET_CACHE_FAILURE on a miss.
        /// </summary>
        public override TbResultCode AsyncFetchCache(object context = null, DataCacheType cacheType = DataCacheType.INVALID, string cacheKey = "")
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                object image = SyncFetchCache(cacheType, cacheKey);
                Dictionary<string, object> resultData = new Dictionary<string, object>();
                resultData["resultData"] = image;
                ImagePooler.AsyncRequestCallback(BaseRequestType.FETCH_CACHE_DATA,
                    image != null ? TbResultCode.TBR_GET_CACHE_SUCCESS : TbResultCode.TBR_GET_CACHE_FAILURE,
                    null, context, resultData);
            });
            // Returned at once, before the lookup runs; the actual result arrives only through the
            // pool callback.
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        private bool _SaveImgStreamToFile(MemoryStream menStream, string filePath)
        {
            if (menStream == null)
                return false;

            return IsolatedStorageHelper.SaveFile(filePath, menStream);
        }

        private TbResultCode QueueAddImgByUrl(string url, TBImage imageData, DataCacheType CacheType)
        {
            ThreadPool.QueueUserWorkItem(state => AddImageByUrl(url, imageData, CacheType));
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        private void AddImageByUrl(string url, TBImage imageData, DataCacheType CacheType)
        {
            // The name from GetImgName alone decides the file path, so two URLs whose images share
            // a name write to the same file.
            if (imageData == null)
            {
                return;
            }

            string strFilename = imageData.GetImgName();

            switch (CacheType)
            {
                case DataCacheType.PERSIST_FILE:
                    // A URL is recorded for a file tier only after the save succeeds.
                    if (_SaveImgStreamToFile(imageData.GetStream(), Img_Data_Persist_Path + strFilename))
                    {
                        lock (m_StoreLock) { m_PersistFileStore[url] = (Img_Data_Persist_Path + strFilename); }
                    }
                    break;
                case DataCacheType.TEMP_FILE:
                    if (_SaveImgStreamToFile(imageData.GetStream(), Img_Data_Temp_Path + strFilename))
                    {
                        lock (m_StoreLock) { m_TempFileStore[url] = (Img_Data_Temp_Path + strFilename); }
                    }
                    break;
                default:
                    // INVALID and any other type keep the image only in the weak memory map, so it
                    // survives only while something else holds it.
                    lock (m_StoreLock) { m_MemStore[url] = new WeakReference(imageData); }
                    break;
            }
        }

        public override bool CallBackStrategy(int reqType, ref TbResultCode resultInt, ref object context, object callbackData)
        {
            // Only requests wrapped in a CacheContext are cached or unwrapped here.
            CacheContext cacheContext = context as CacheContext;

            if (cacheContext != null)
            {
                if (resultInt == TbResultCode.TBR_SUCCESS)
                {
                    // Storing runs on the thread pool, so the caller's callback is not delayed by
                    // file writes.
                    QueueAddImgByUrl(cacheContext.Key, callbackData as TBImage, cacheContext.CacheType);
                }
                else if (resultInt == TbResultCode.TBR_GET_CACHE_SUCCESS)
                {
                    // A cache hit is reported to the caller as plain success, the same as a
                    // download.
                    resultInt = TbResultCode.TBR_SUCCESS;
                }

                // Restores the caller's own context before the callback continues.
                context = cacheContext.Context;
                return true;
            }
            // Without a CacheContext, as on a hit in the image pool, context is the caller's own.
            return true;
        }

        private void _asyncDeleteImgCache(DataCacheType cacheType)
        {
            switch (cacheType)
            {
                // Wipes the whole image folder and the persist index, then notifies the pool with
                // DELETE_CACHE_DATA.
                case DataCacheType.INVALID:
                    SyncDeleteImgCache();
                    lock (m_StoreLock) { m_PersistFileStore.Clear(); }
                    ImagePooler.AsyncRequestCallback(BaseRequestType.DELETE_CACHE_DATA, TbResultCode.TBR_SUCCESS, null, null);
                    break;
                case DataCacheType.TEMP_FILE:
                    // Only the folder is removed; m_TempFileStore keeps its entries until
                    // SyncFetchCache fails to load them and drops them.
                    IsolatedStorageHelper.DeleteDirectoryRecursive(Img_Data_Temp_Path);
                    break;
                case DataCacheType.PERSIST_FILE:
                    // PERSIST_FILE and other types delete nothing and send no callback.
                    break;
                default:
                    break;
            }
        }

        private void SyncDeleteImgCache()
        {
            IsolatedStorageHelper.DeleteDirectoryRecursive(Img_Data_Path);
        }

        /// <summary>
        /// cacheKey is not used; deletion works by cache type only.
        /// </summary>
        public override void DeleteCache(string cacheKey, DataCacheType cacheType)
        {
            ThreadPool.QueueUserWorkItem(state => _asyncDeleteImgCache(cacheType));
        }

        public void LoadImageFileRelation()
        {
            // A missing or unreadable index leaves an empty map rather than null.
            m_PersistFileStore = IsolatedStorageHelper.DeserializeObject<Dictionary<string, string>>(Img_Relation_Path);
            if (m_PersistFileStore == null)
            {
                m_PersistFileStore = new Dictionary<string, string>();
            }
        }

        public void SaveImageFileRelation()
        {
            // Nothing is written for an empty map; after a full delete, the index file goes with
            // the TBImages folder.
            if (m_PersistFileStore.Count > 0)
            {
                lock (m_StoreLock) { IsolatedStorageHelper.SerializeObject(m_PersistFileStore, Img_Relation_Path); }
            }
        }
    }

    /// <summary>
    /// Wraps the caller's context with the URL key and target cache type for the trip through the
    /// pool, and CallBackStrategy unwraps it.
    /// </summary>
    public class CacheContext
    {
        public string Key = "";
        public int PageSize = 0;
        public object Context = null;
        public DataCacheType CacheType = DataCacheType.INVALID;

        public CacheContext(string _key, int _pageSize, object _context, DataCacheType _cacheType)
        {
            Key = _key;
            PageSize = _pageSize;
            Context = _context;
            CacheType = _cacheType;
        }
    }
}
