/*
 * Keeps one process-wide image pool that pairs a cache mode with a list of image requests still in
 * flight. The cache mode is ImagePoolCacheMode unless another is given on first creation; it
 * answers GetImageByUrl and receives the pool as its Carrier. ImageProxy checks this cache, then
 * FindPoolRequestByUrl, before adding a new request with AddRequestIntoPool. Deactivated and Close
 * persist the cache mode's image-file relation, and Close also clears TEMP_FILE cache entries.
 * AssembleImageObj turns downloaded bytes into a TBImage named after the URL's last path segment.
 */
using System;
using System.Collections.Generic;
using com.norvalia.communication;
using com.norvalia.common;
using com.norvalia.datacache;
using System.IO.IsolatedStorage;

using Microsoft.Phone.Info;


namespace com.norvalia.belrivia
{
    public class ImagePool : BaseService
    {
        private const long MAX_MEMORY = 94371840; //90M

        public BaseCacheMode CacheMode;

        protected static ImagePool m_ImageMgr = null;

        /// <summary>
        /// The add, remove and find methods lock sync_obj around this list; code that touches the
        /// public field directly goes around that lock.
        /// </summary>
        public List<ApiRequest> RequestPool = new List<ApiRequest>();

        bool isBusy;

        /// <summary>
        /// The lock object is static, so every ImagePool instance shares the same lock.
        /// </summary>
        private static readonly object sync_obj = new Object();



        public ImagePool(BaseCacheMode cacheMode)
        {
            if (cacheMode == null)
            {
                CacheMode = new ImagePoolCacheMode();
            }
            else
            {
                CacheMode = cacheMode;
            }
            if (CacheMode != null)
            {
                CacheMode.Carrier = this;
            }
            _LoadImageFileRelation();
        }

        public void Deactivated()
        {
           _SaveImageFileRelation();
        }

        public void Close()
        {
            _SaveImageFileRelation();
            CacheMode.DeleteCache("",DataCacheType.TEMP_FILE);
        }

        /// <summary>
        /// The cacheMode argument only matters on the call that creates the instance; later calls
        /// return the existing pool and ignore it.
        /// </summary>
        public static ImagePool GetImagePoolInstance(BaseCacheMode cacheMode = null)
        {
            if (m_ImageMgr == null)
            {
                m_ImageMgr = new ImagePool(cacheMode);
            }
            return m_ImageMgr;
        }

        public void AddRequestIntoPool(ApiRequest req)
        {
            lock (sync_obj)
            {
                RequestPool.Add(req);
            }
        }

        public void RemoveRequestFromPool(ApiRequest req)
        {
            lock (sync_obj)
            {
                RequestPool.Remove(req);
            }
        }

        public ApiRequest FindPoolRequestByUrl(String url, DataCacheType fileCacheType)
        {
            lock(sync_obj)
            {
                foreach (ApiRequest request in RequestPool)
                {
                    ImageApiConnHelper imgRequest = request.CntrHlper as ImageApiConnHelper;
                    // Requests whose helper is not an ImageApiConnHelper are skipped. The first
                    // request with an equal full URL and an equal cache type is returned,
                    // otherwise null.
                    if (imgRequest != null && imgRequest.GetRequestFullUrl().Equals(url) && imgRequest.GetFileCahceType().Equals(fileCacheType))
                    {
                        return request;
                    }
                }
                return null;
            }
            
        }

        private void _SaveImageFileRelation()
        {
            // With a cache mode other than ImagePoolCacheMode, both saving and loading the
            // relation do nothing.
            if (CacheMode is ImagePoolCacheMode)
            {
                (CacheMode as ImagePoolCacheMode).SaveImageFileRelation();
            }
        }

        private void _LoadImageFileRelation()
        {
            if (CacheMode is ImagePoolCacheMode)
            {
                (CacheMode as ImagePoolCacheMode).LoadImageFileRelation();
            }
        }

        private String _GetImageName(String url)
        {
            int suffixpos = url.LastIndexOf('/');
            int parampos = url.LastIndexOf('?');

            if (suffixpos >= parampos)
            {
                String [] urlValue = url.Split('/');
                return urlValue[url.Split('/').Length-1];
            }
            else
            {
                String[] urlValue = url.Substring(0, parampos).Split('/');
                return urlValue[urlValue.Length - 1];
            }

        }

        public TBImage AssembleImageObj(String url, Byte[] data, DataCacheType CacheType)
        {
 
            String fileName = _GetImageName(url);

            TBImage reqImage = new TBImage(fileName);
            reqImage.SetCacheType(CacheType);

            reqImage.DecodeImage(data);
           return reqImage;
        }


        public TBImage GetImageByUrl(String url, DataCacheType fileCacheType)
        {
            if (CacheMode != null)
            {
                Object image = CacheMode.SyncFetchCache(fileCacheType, url);
                // A cached object that is not a TBImage comes back as null, just like a cache
                // miss.
                return image as TBImage;
            }
            return null;
        }

        private int _MenoryStrategy()
        {
            try
            {
                if (isBusy)
                {
                    return -1;
                }
      

                // Returns 1 when usage reaches 75% of MAX_MEMORY, that is 70,778,880 bytes or
                // more. Below that it returns 0, and it returns -1 when isBusy is set or reading
                // the device property throws.
                long current = (long)DeviceExtendedProperties.GetValue("ApplicationCurrentMemoryUsage");
                double exceedMemory = current / (double)MAX_MEMORY;

                if (exceedMemory >= 0.75)
                {
                    isBusy = true;
                    isBusy = false;
                    return 1;
                    
                }

            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }
    }
}
