/*
 * Declares the contract of a page data provider. The state starts at DPS_INIT and is read through
 * getState, while setState and every pool operation are left to subclasses.
 */
using System;
using System.Collections.Generic;
using com.norvalia.belrivia;
using com.norvalia.common;

namespace com.norvalia.datacache
{
    /// <summary>
    /// A page data provider: its state and the pool operations TBRemoteDataProvider fills in.
    /// </summary>
    public abstract class TBIDataProvider
    {
        protected TBDPState m_state = TBDPState.DPS_INIT;

        public TBDPState getState()
        {
            return m_state;
        }

        public abstract void setState(TBDPState state);

        /// <summary>
        /// The defaults let callers pass only the page size, giving no front pages and one initial
        /// page.
        /// </summary>
        public abstract void setPoolSize(int pageSize, int frontPageSize = 0, int initPages = 1);

        public abstract TbResultCode FirstData(Object context = null);

        /// <summary>
        /// Callers may leave out context, cache type and key; the defaults are INVALID and an empty
        /// key.
        /// </summary>
        public abstract void MoreData(int pos, Pool_Direction direction, Object context = null, DataCacheType cacheType = DataCacheType.INVALID, String key = "");

        public abstract int getCount();

        public abstract void clearData();

        public abstract void setParam(BaseParam param);

        public abstract int getStartPos();

        public abstract int getEndPos();

        public abstract List<object> getData();
    }
}
