/*
 * Request helper for image downloads. The caller sets the full image URL, which GetRequestFullUrl
 * returns unchanged. The raw response bytes are turned into an image object by the shared
 * ImagePool, tagged with the cache type set through SetFileCacheType.
 */
using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.belrivia;
using System;
using System.Collections.Generic;
namespace com.norvalia.communication
{
    public class ImageApiConnHelper : ConnectorHelper
    {
        private DataCacheType m_fileCacheType = DataCacheType.INVALID;

        private string m_ImageURL = "";

        /// <summary>
        /// The URL is supplied later through setImageURL.
        /// </summary>
        public ImageApiConnHelper()
            : base()
        {
            // Request type 3 is the only type SyncPaser turns into an image.
            this.ReqType = 3;
        }

        public void setImageURL(string url)
        {
            this.m_ImageURL = url;
        }

        public override string GetRequestFullUrl()
        {
            return this.m_ImageURL;
        }

        public void SetFileCacheType(DataCacheType cacheType)
        {
            this.m_fileCacheType = cacheType;
        }

        public DataCacheType GetFileCahceType()
        {
            return this.m_fileCacheType;
        }

        /// <summary>
        /// The result always holds "resultData". It is null for other request types, or when
        /// assembly throws, in which case "errCode" is 502. Input that is not a byte array reaches
        /// AssembleImageObj as null.
        /// </summary>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            object obj2 = null;
            int num = reqType;
            if (num == 3)
            {
                try
                {
                    ImagePool pool = ImagePool.GetImagePoolInstance();
                    obj2 = pool.AssembleImageObj(this.m_ImageURL, jsonObj as byte[], this.m_fileCacheType);
                }
                catch (Exception e)
                {
                    LogMgr.log(1, "获取图片:" + e.ToString());
                    dictionary["errCode"] = 502;
                }
            }
            dictionary["resultData"] = obj2;
            return dictionary;
        }
    }
}
