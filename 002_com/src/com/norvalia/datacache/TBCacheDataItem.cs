/*
 * Holds one cached value with the moment it was stored and a lifetime. The value constructor
 * stamps DateTime.Now and uses TimeSpan.Zero when no lifetime is given; the parameterless one
 * leaves all three at their defaults, and nothing here checks expiry.
 */
using System;

using com.norvalia.common;

namespace com.norvalia.datacache {
	/// <summary>
	/// 数据缓存条目
	/// </summary>
    public class TBCacheDataItem<T> {

        public TBCacheDataItem() {
        }

		public TBCacheDataItem( T cacheData , TimeSpan expireTime = default(TimeSpan)) {
			this.RegisterDataTime = DateTime.Now;
			this.ExpireTime = expireTime;
			this.CacheData = cacheData;
		}

		/// <summary>
		/// 获取或设置数据时间
		/// </summary>
        public DateTime RegisterDataTime {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置条目过期时间
        /// </summary>
        public TimeSpan ExpireTime {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置缓存的内容
        /// </summary>
        public T CacheData {
            get;
            set;
        }
	}
}
