/*
 * Keeps one shared cache, reached through GetDataCacheInstance, that holds values in memory by
 * string key and can also persist them with IsolatedStorageHelper. The DataCacheType argument
 * picks the layer: PERSIST_FILE writes or deletes both memory and file, TEMP_FILE touches memory
 * only, and the INVALID default changes nothing on save or delete. Reads look in memory first and
 * then in the file.
 */
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Net.NetworkInformation;

using System.IO.IsolatedStorage;
using System.Windows.Controls;

using System.Windows;

using com.norvalia.def;
using com.norvalia.common;


namespace com.norvalia.datacache {
    /// <summary>
    /// 缓存管理类
    /// </summary>
    public class TBDataCache {

        protected static TBDataCache m_DataCache;

        protected Dictionary<string, object> m_DataCacheStore = new Dictionary<string, object>();


        public static TBDataCache GetDataCacheInstance() {

            if (m_DataCache == null) {
                m_DataCache = new TBDataCache();
            }
            return m_DataCache;
        }

        /// <summary>
        /// 同步从持久文件中获取数据
        /// </summary>
        public T SyncGetCacheData<T>(string key, DataCacheType fileCacheType = DataCacheType.INVALID) {

            if (m_DataCacheStore.ContainsKey(key)) {
                // The stored object is cast to T, so reading a key with a different T than it was
                // saved with throws InvalidCastException.
                return (T)m_DataCacheStore[key];
            }

            // Every type but TEMP_FILE, the INVALID default included, falls back to the file; a
            // value read this way is not put into memory.
            if (fileCacheType != DataCacheType.TEMP_FILE) {
                T objData = IsolatedStorageHelper.DeserializeWithSharpSerializer<T>(key);
                return objData;
            }
            return default(T);
        }

        /// <summary>
        /// 同步保存数据到持久文件
        /// </summary>
        public TbResultCode SyncSaveCacheData<T>(string key, T value, DataCacheType fileCacheType = DataCacheType.INVALID) {

            switch (fileCacheType) {
                case DataCacheType.PERSIST_FILE:
                    // Memory is updated before the file write, so after a failed write the value
                    // is still served from memory while TBR_INVALID_OPERATION is returned.
                    m_DataCacheStore[key] = value;
                    if (IsolatedStorageHelper.SerializeWithSharpSerializer<T>(value, key)) {
                        return TbResultCode.TBR_SUCCESS;
                    } else {
                        return TbResultCode.TBR_INVALID_OPERATION;
                    }
                case DataCacheType.TEMP_FILE:
                    m_DataCacheStore[key] = value;
                    break;
                default:
                    break;
            }
            return TbResultCode.TBR_SUCCESS;
        }

        /// <summary>
        /// 同步删除缓存到持久文件
        /// </summary>
        public TbResultCode SyncDeleteCacheData(string key, DataCacheType fileCacheType = DataCacheType.INVALID) {

            switch (fileCacheType) {

                case DataCacheType.PERSIST_FILE:
                    m_DataCacheStore.Remove(key);
                    if (IsolatedStorageHelper.DeleteSerializeFile(key)) {
                        return TbResultCode.TBR_SUCCESS;
                      } else {
                        return TbResultCode.TBR_INVALID_OPERATION;
                      }
                case DataCacheType.TEMP_FILE:
                    m_DataCacheStore.Remove(key);
                    break;
                default:
                    break;
            }
            return TbResultCode.TBR_SUCCESS;
        }

    }
}
