/*
 * Pages remote data into a back pool (TBDataPool) and a smaller front pool of on-screen items, and
 * tells registered observers when a load ends. FetchData and RefreshData reset the provider and
 * call FirstData, which asks the TBRemoteDataSource for the first screens; MoreData either serves
 * the next screen from the back pool or requests the server page next to it. Each load ends in
 * onFinish, which adds the page to the back pool, updates PageInfo and the total, extends the
 * front window, marks the provider prepared, lets CacheMode adjust or suppress the result, and
 * then calls notifyDataDone. m_state moves from DPS_INIT to a preparing state and then to
 * DPS_PREPARED or DPS_FAILED, and the fetch methods check it to refuse overlapping loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using com.norvalia.communication;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.datacache
{
    /**
     * 调用端页面数据提供 provider
     * @brief 定义了页面中请求远程数据和对数据操作的接口
     */
    public class TBRemoteDataProvider: TBIDataProvider, TBIRDSCallback ,IPageDataModel
    {
        public const int DEFAULT_PAGESIZE = 8;		//*< 默认页大小
        public const int DEFAULT_PAGECAPACITY = 16;	//*< 默认页数
        public const int INIT_FETCH_PAGES = 1;		//*< 默认初始化页数
        public const int DEFAULT_LOAD_ITEM_CAPACITY = 100;  //< 默认加载数据量上线
        protected TBDataPool m_dataPool = null;
        protected TBRemoteDataSource m_rmtDataSrc = null;
        
        protected FrontDataPool m_frontPool;								//*< 当屏提供的数据池

        /// <summary>
        /// Tracks a contiguous window [startPos, endPos] of the back pool's item list by index;
        /// startPos 0 with endPos -1 means the window is empty.
        /// </summary>
        public class FrontDataPool 
        {
            public const int FRONT_DISPLAY_COUNT = -1;				//*< 当屏显示数据池大小
            public int startPos = 0;                                //*< 数据池在整个数据中的开始位置
            public int endPos = -1;                                 //*< 数据池在整个数据中的结束位置
            public List<Object> itemList = new List<Object>();		//*< 当屏数据列表

            /** clear the font data pool */
            public void clear()
            {
                if (null != itemList) { itemList.Clear(); startPos = 0; endPos = -1; }
            }
            /** 刷新当屏数据池数据**/
            public void addDataIntoPool(TBRemoteDataProvider m_DataProvider_Selected)
            {
                if (itemList == null) return;
                // Extends the window by up to m_frontPageSize items in the back pool's current
                // direction: POOL_UP inserts items before startPos and POOL_DOWN appends items
                // after endPos, stopping quietly at either end of the list. For example, endPos 7
                // with a list of 12 and a front size of 8 adds items 8 to 11 and leaves endPos at
                // 11.
                int displayCount = m_DataProvider_Selected.m_frontPageSize;
                for (int i = 0; i < displayCount; i++)
                {
                    if (m_DataProvider_Selected.getPool().GetDirection() == Pool_Direction.POOL_UP)
                    {
                        if (startPos - 1 >= 0)
                        {
                            itemList.Insert(0, m_DataProvider_Selected.GetDataList()[startPos - 1]);
                            startPos--;
                        }
                    }
                    else if (m_DataProvider_Selected.getPool().GetDirection() == Pool_Direction.POOL_DOWN)
                    {
                        if (m_DataProvider_Selected.GetDataList().Count > endPos + 1)
                        {
                            itemList.Add(m_DataProvider_Selected.GetDataList()[endPos + 1]);
                            endPos++;
                        }
                    }
                }
            }
        }

        protected PageInfo m_pi;                                                //*< 页面信息
        /// <summary>
        /// Starts at 1 and is overwritten from PageInfo.unitCount in onFinish; getCount returns it
        /// only in the prepared, more-preparing and failed states.
        /// </summary>
        protected int m_total = 1;                                              //*< 记录总数
        protected int m_pageSize = 0;                                           //*< 页大小――与当屏显示页数不同
        protected int m_PageCapacity = DEFAULT_PAGECAPACITY;                    //*< 与m_pageSize共同决定池大小
        protected int m_initPges = INIT_FETCH_PAGES;                            //*< 默认初始化请求页数
        protected BaseParam m_Param;                                            //*< 业务逻辑参数

        /// <summary>
        /// When set with a valid CacheType, FetchData tries the cache first and onFinish passes
        /// results through its CallBackStrategy.
        /// </summary>
        public BaseCacheMode CacheMode;                                         //*< 缓存使用模式
        
        public int m_frontPageSize = DEFAULT_PAGESIZE;                          //*< 几页用作当屏显示
        /// <summary>
        /// Scratch list that FetchData and MoreData clear and refill before handing it to onFinish.
        /// </summary>
        private List<Object> m_data = new List<Object>();                       //*< 数据集合

        /**
         * 设置的事件处理器，主要处理回调得到的结果
         */
        public event EventHandler<TBEventArgs> HandleTBEvent
        {
            add
            {
                // A handler already in the invocation list is ignored, so each delegate is added
                // at most once; removal is unconditional.
                if (null == handleTBEvent || !handleTBEvent.GetInvocationList().Contains(value))
                {
                    handleTBEvent += value;
                }
            }
            remove
            {
                handleTBEvent -= value;
            }
        }
        public EventHandler<TBEventArgs> handleTBEvent;

        public RequestStatusType RequestStatus
        {
            get
            {
                // Without a data source the request counts as finished.
                if (m_rmtDataSrc != null)
                {
                    return m_rmtDataSrc.RequestStatus;
                }
                return RequestStatusType.RequestFinished;
            }
        }

        public bool IsNeedEscape
        {
            get
            {
                return m_rmtDataSrc != null && m_rmtDataSrc.IsNeedEscape;
            }
            set
            {
                if (m_rmtDataSrc != null)
                {
                    m_rmtDataSrc.IsNeedEscape = value;
                }
            }
        }

        /// <summary>
        /// Created on the first registerObserver call; register, remove and the copy in
        /// notifyDataDone all lock on this provider.
        /// </summary>
        private List<TBIRDPCallback> m_obsList;

        public TBRemoteDataProvider(ConnectorHelper connHelper)
        {
            m_rmtDataSrc = new TBRemoteDataSource(this, connHelper);
            m_pageSize = DEFAULT_PAGESIZE;
            m_PageCapacity = DEFAULT_PAGECAPACITY;
            m_initPges = INIT_FETCH_PAGES;
            // The back pool is created later, by setSourceData or onFinish.
            m_dataPool = null;
            m_total = 1;

            m_frontPool = new FrontDataPool();
        }

        ~TBRemoteDataProvider()
        {
            m_rmtDataSrc = null;
            m_dataPool = null;
        }

        /**
         * 请求第一页数据(当屏)数据
         */
        public TbResultCode FetchData(int pageSize = 0, Object context = null)
        {
            // Applies the page sizes and resets the back pool's data before either the cache path
            // or the remote path runs.
            InitDataProvider(pageSize);

            // With a valid cache type no remote request is made here and the cache fetch's own
            // result code is discarded; a miss later starts RefreshData through CallBackStrategy.
            if (CacheMode != null && CacheMode.CacheType != DataCacheType.INVALID)
            {
                CacheMode.AsyncFetchCache(context);

                return TbResultCode.TBR_GET_CACHE;
            }

            // NOTE:	每个商品详情都对应一个Remote，所以其DataPool不会变
            // NOTE:	每次请求商品详情List都不同，所以Remote的Param每次不能相同，但是DataPool中keys不变
            /// 1. 如果DataPool中有之前keys的数据，则直接从DataPool中返回数据
            /// 2. 如果DataPool为空或部分，则Remote进行请求(param一定不同)
            /// 3. Remote请求成功，DataPool添加数据(keys一定不同)

            // NOTE：	Remote请求结果采取静默结束
            if (m_Param != null &&
                m_Param.IsEqual(m_Param.PrevParam))
            {
                // With unchanged params, a load still in flight is not repeated, and a prepared
                // provider that has items on screen answers at once instead of requesting again.
                if (TBDPState.DPS_PREPARING == getState() ||
                    TBDPState.DPS_MORE_PREPARING == getState())
                {
                    return TbResultCode.TBR_NOT_SEND_REQUEST;
                }
                else if (getData() != null && getData().Count > 0 && TBDPState.DPS_PREPARED == getState())
                {
                    // An empty list at start -1 keeps onFinish from zeroing unitCount, which it
                    // does only for an empty page at a start of 0 or more.
                    m_data.Clear();
                    this.onFinish(m_rmtDataSrc.apiConnHelper.ReqType, TbResultCode.TBR_SUCCESS, null, -1, m_data, m_pi, context);
                    return TbResultCode.TBR_NOT_SEND_REQUEST;
                }
                else
                {
                    RefreshData(pageSize, context);
                }
            }
            else
            {
                RefreshData(pageSize, context);
            }

            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        public TbResultCode RefreshData(int pageSize = 0, Object context = null)
        {
            // clearData puts the state back to DPS_INIT, which FirstData requires before it will
            // send anything.
            clearData();
            m_pageSize = pageSize;
            InitDataProvider(m_pageSize);

            if (CacheMode != null && CacheMode.CacheType != DataCacheType.INVALID)
            {
                // The caller's context is wrapped so that CallBackStrategy can store the remote
                // result under CacheKey and unwrap the context afterwards.
                context = new CacheContext(CacheMode.CacheKey, m_frontPageSize, context, CacheMode.CacheType);
            }
            if (TBDPState.DPS_INIT == getState())
            {
                if (m_Param != null)
                    m_Param.SetPrevKey();
                // Any FirstData failure, including a missing data source, is reported as
                // TBR_INVALID_OPERATION.
                if (TbResultCode.TBR_ASYNC_SUCCESS != FirstData(context))
                    return TbResultCode.TBR_INVALID_OPERATION;
            }
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        /**
         * 请求下一页数据(当屏）数据
         */
        public TbResultCode FetchMore(Object context = null)
        {
            // Reports TBR_ASYNC_SUCCESS even when MoreData serves the screen from the pool or
            // stops at the last page; observers learn the real outcome.
            MoreData(Pool_Direction.POOL_DOWN, context);

            return TbResultCode.TBR_ASYNC_SUCCESS;
        }
        public int GetTotalItemsCount()
        {
            return getPageInfo().unitCount;
        }
        public bool HasMoreData()
        {
            // Reports no more data when the front pool holds at least unitCount items, when the
            // current page equals a non-zero page count, or when unitCount is 0 or less; in each
            // of these cases unitCount is overwritten with the number of items on screen.
            if ((getData().Count >= getPageInfo().unitCount && getPageInfo().unitCount > 0)
                || (getPageInfo().curPage == getPageInfo().pageCount && getPageInfo().pageCount > 0)
                || (getPageInfo().unitCount <= 0))
            {
                getPageInfo().unitCount = m_frontPool.itemList.Count;
                return false;
            }
            return true;
        }
        public List<object> GetSourceList()
        {
            return getData();
        }

		/**
		* 用给定的数据源初始化POOL
		*/
		/// @param pageSize 页大小
		public void InitDataProvider(int pageSize, ItemCollection sourceList = null, int frontPageSize = 0, int initPages = TBRemoteDataProvider.INIT_FETCH_PAGES)
        {
            // Sizes are set first so that a pool created by setSourceData picks them up.
            setPoolSize(pageSize, frontPageSize, initPages);
            setSourceData(sourceList);
	    }
    
        /**
         * 设置池大小
         */
        public override void setPoolSize(int pageSize, int frontPageSize = 0, int initPages = INIT_FETCH_PAGES)
        {
            m_pageSize = pageSize;
            // A front page size of 0 makes one screen equal to one server page.
            if (frontPageSize == 0)
            {
                m_frontPageSize = pageSize;
            }
            else
            {
                m_frontPageSize = frontPageSize;
            }
		    m_initPges = initPages;
		    if (m_pageSize > 0) {
			    // For example, a page size of 8 gives 100 / 8 + 3 = 15 pages in integer
			    // arithmetic; a page size of 0 or less keeps the previous capacity.
			    m_PageCapacity = DEFAULT_LOAD_ITEM_CAPACITY / m_pageSize +3;//*< default load item capatibilitit
		    }
            if (m_dataPool != null)
            {
                m_dataPool.SetPoolCapacity(m_PageCapacity);
            }
	    }
	
        /**
		 * 设置数据源
		 */
		/// @param sourceList 请求的数据列表
        public void setSourceData(ItemCollection sourceList)
        {
            if (m_dataPool == null)
            {
                // A new pool takes the current page size and capacity; an existing one only gets
                // the page size here, because setPoolSize already updated its capacity.
                m_dataPool = new TBDataPool(m_pageSize, m_PageCapacity);
            }
            else
            {
                m_dataPool.SetPageSize(m_pageSize);
            }
            
            if (m_frontPool == null)
            {
                m_frontPool = new FrontDataPool();
            }

            m_dataPool.setPoolData(null);
        }

		/**
		 * 第一次请求技术(前几页)。
		 * 通过contex传递rdp对象
		 */
        public override TbResultCode FirstData(Object context = null)
        {
            // Because the state moves to PREPARING straight after this check, a repeated call made
            // before the result arrives fails with TBR_INVALID_STATE.
            if (m_state != TBDPState.DPS_INIT)
            {
                return TbResultCode.TBR_INVALID_STATE;
            }

            m_state = TBDPState.DPS_PREPARING;

            if (m_rmtDataSrc == null)
            {
                LogMgr.error("no data source");
                return TbResultCode.TBR_ERROR_NO_REMOTE_DATA_SOURCE;
            }

            //数据提供Provider设置Param
            if (m_rmtDataSrc != null)
            {
                m_rmtDataSrc.setParam(m_Param);
            }

            //if m_initPges > m_PageCapacity, then invoke "copyTo" will throw exception
            if (m_initPges > m_PageCapacity)
            {
                m_initPges = m_PageCapacity;
            }
            // Requests enough items from index 0 for m_initPges screens; for example, a front size
            // of 8 with 1 initial page asks for 8 items.
            m_rmtDataSrc.fetchData(0, m_frontPageSize * m_initPges, context);
            
		    return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        
        /**
         * 按照数据向当屏池中添加数据(同时顺序加数据，后台也添加――因为有缓存，所以当前后台数据池常常是满的状态)
         */
        /// @param Pool_Direction direction 加载的方向(这个暂时只提供了下拉接口)
        /// @param context 请求数据标识
		public void MoreData(Pool_Direction direction, Object context = null, DataCacheType cacheType = DataCacheType.INVALID, String key = "")
        {
            int pos = 0;
            // The resume position is the front window's endPos, the index of the last item shown;
            // the end of the server range is used only when the front list is null.
            if (getfrontPool().itemList == null)
            {
                pos = getPool().GetServerStartPos() + getPool().GetServerCount();
            }
            else
            {
                pos = getfrontPool().endPos;
            }
			MoreData(pos, Pool_Direction.POOL_DOWN, context, cacheType, key);
        }

        public override void MoreData(int pos, Pool_Direction direction, Object context = null, DataCacheType cacheType = DataCacheType.INVALID, String key = "") {
			// This cache context travels only with a remote request; the in-pool, first-page and
			// last-page paths pass the caller's plain context.
			CacheContext cacheContext = new CacheContext(key, m_frontPageSize, context, cacheType);

            m_data.Clear();
            if (m_rmtDataSrc == null)
            {
                LogMgr.error("no data source");
                return;
            }

            //第一页
            if ((direction == Pool_Direction.POOL_UP && pos < 0))
            {
                // Moving up from a negative position means the top has been reached: observers get
                // TBR_SUCCESS, no request is made and the state is left as it was.
                LogMgr.error("first page!");
                notifyDataDone(m_rmtDataSrc.apiConnHelper.ReqType, TbResultCode.TBR_SUCCESS, null, context);
                return;
            }
            //最后
            if ((direction == Pool_Direction.POOL_DOWN && m_pi != null && m_pi.curPage == m_pi.pageCount && m_pi.pageCount != 0))
            {
                // Reaching the last known page, with a non-zero page count, likewise ends in a
                // success notification without a request.
                LogMgr.error("last page!");
                notifyDataDone(m_rmtDataSrc.apiConnHelper.ReqType, TbResultCode.TBR_SUCCESS, null, context);
                return;
            }

            // Set before the range checks; the in-pool path below sets the state back to PREPARED.
            m_state = TBDPState.DPS_MORE_PREPARING;
            int startPos = 0;
            int endPos = 0;
            int reqStart = 0;
            bool needRequest = false;
            if (m_dataPool != null)
            {
                startPos = m_dataPool.GetServerStartPos();
                // The inclusive server range held by the back pool; for example, start 0 with
                // count 16 gives 0 to 15.
                endPos = m_dataPool.GetServerStartPos() + m_dataPool.GetServerCount() - 1;
                
                if (pos < startPos)
                {
                    // Requests the page just before the pool, clamped at 0: start 16 with page
                    // size 8 requests from 8, and start 5 requests from 0.
                    if (startPos >= m_pageSize)
                    {
                        reqStart = startPos - m_pageSize;
                    }
                    else
                    {
                        reqStart = 0;
                    }
                    needRequest = true;
                }
                else if (pos > endPos)
                {
                    // A position past the pool requests the items directly after it.
                    reqStart = endPos + 1;
                    needRequest = true;
                }
                else if (direction == Pool_Direction.POOL_DOWN && pos + m_frontPageSize > endPos)
                {
                    // For example, a pool holding 0 to 7, a front endPos of 7 and a front size of
                    // 8 give 7 + 8 > 7, so one page is requested from 8.
                    reqStart = endPos + 1;
                    needRequest = true;
                }
                else if (direction == Pool_Direction.POOL_UP && pos - m_frontPageSize < startPos && pos - m_frontPageSize >= 0)
                {
                    // Moving up when the previous screen would start before the pool loads the
                    // page before it, with the same clamping at 0.
                    if (startPos >= m_pageSize)
                    {
                        reqStart = startPos - m_pageSize;
                    }
                    else
                    {
                        reqStart = 0;
                    }
                    needRequest = true;
                }
                else
                {
                    LogMgr.error("should already in the pool!");

                    // Served from the pool without a request, so the provider counts as prepared
                    // again at once.
                    m_state = TBDPState.DPS_PREPARED;

                    // Lets addDataIntoPool in onFinish extend the front window in the same
                    // direction.
                    m_dataPool.setDirection(direction);
                    if (direction == Pool_Direction.POOL_DOWN)
                    {
                        for (int i = 0; i < m_frontPageSize; i++)
                        {
                            // Copies up to m_frontPageSize items starting at pos; items past the
                            // end of the list are skipped, so the list can be short.
                            if (m_dataPool.getPoolData().Count > pos + i)
                            {
                                m_data.Add(m_dataPool.getPoolData()[pos + i]);
                            }
                        }

                        this.onFinish(m_rmtDataSrc.apiConnHelper.ReqType, TbResultCode.TBR_SUCCESS, null, pos, m_data, m_pi, context);
                        return;
                    }
                    else if (direction == Pool_Direction.POOL_UP)
                    {
                        for (int i = 0; i < m_frontPageSize; i++)
                        {
                            // Moving up copies the screen that ends just before pos and reports
                            // its first index as start; for example, pos 16 with a front size of 8
                            // copies items 8 to 15 with start 8.
                            if ((pos - m_frontPageSize) >= 0)
                            {
                                m_data.Add(m_dataPool.getPoolData()[pos - m_frontPageSize + i]);
                            }
                        }

                        this.onFinish(m_rmtDataSrc.apiConnHelper.ReqType, TbResultCode.TBR_SUCCESS, null, (pos - m_frontPageSize), m_data, m_pi, context);
                    }
                }
            }

            if (needRequest)
            {
                // Asks for one server page from reqStart; the answer comes back to onFinish
                // carrying the cache context.
                m_rmtDataSrc.fetchData(reqStart, m_pageSize, cacheContext);
            }
        }

        /// 查询本地数据
		/// @param cacheKey 本地数据的key值
		/// @param cacheType 缓存类型
        public List<object> SyncFetchData(string cacheKey = "", DataCacheType cacheType = DataCacheType.INVALID)
        {
            // Reads only through the cache; with no valid cache type, no stored item or a non-pool
            // item, the result is a new empty list.
            if (CacheMode != null && CacheMode.CacheType != DataCacheType.INVALID)
            {
                object data = CacheMode.SyncFetchCache(cacheType, cacheKey);
                if (null != data && data is TBCacheDataItem<TBDataPool>)
                {
                    TBDataPool pool = (data as TBCacheDataItem<TBDataPool>).CacheData;
                    if (null != pool)
                    {
                        return pool.getPoolData();
                    }
                }
            }
            return new List<object>();
        }

        public override int getCount()
        {
            // -1 means the count is not yet known.
            if (m_state == TBDPState.DPS_PREPARED ||
                m_state == TBDPState.DPS_MORE_PREPARING ||
                m_state == TBDPState.DPS_FAILED)
            {
                return m_total;
            }
            return -1;
        }

        /**
         * 清楚池中数据
         */
        public override void clearData()
        {

            // Only an existing pool is replaced by an empty one of the current sizes; a null pool
            // stays null until setSourceData or onFinish creates one.
            if (m_dataPool != null)
            {
                m_dataPool = new TBDataPool(m_pageSize, m_PageCapacity);

            }
            if (null != m_frontPool)
            {
                m_frontPool.clear();
            }
            if (m_rmtDataSrc != null)
            {
                m_rmtDataSrc.clear();
            }
            // Returning to DPS_INIT lets FirstData run again.
            m_state = TBDPState.DPS_INIT;
        }
        public void clearPool()
        {

            // Unlike clearData, this drops the back pool to null and leaves the data source
            // untouched.
            if (m_dataPool != null)
            {
                m_dataPool = null;
            }
            if (null != m_frontPool)
            {
                m_frontPool.clear();
            }
            m_state = TBDPState.DPS_INIT;
        }

        public override void setParam(BaseParam param) { m_Param = param; }
        public BaseParam getParam() { return m_Param; }
        public override void setState(TBDPState state) { m_state = state; }
        public override int getStartPos() {
            if (m_dataPool != null)
            {
                return m_dataPool.GetStartPos();
            }
            return 0;
        }
        public override int getEndPos() {
            // The end is exclusive, the start plus the item count, and it is 0 when there is no
            // pool.
            int endPos = 0;
            if (m_dataPool != null)
            {
                endPos = m_dataPool.GetStartPos() + m_dataPool.GetItemCount();
            }
            return endPos;
        }
        public int getServerStartPos()
        {
            if (m_dataPool != null)
            {
                return m_dataPool.GetServerStartPos();
            }
            return 0;
        }
        public int getServerEndPos()
        {
            int endPos = 0;
            if (m_dataPool != null)
            {
                // The end is exclusive, one past the last server index, unlike the inclusive end
                // MoreData computes.
                endPos = m_dataPool.GetServerStartPos() + m_dataPool.GetServerCount();
            }
            return endPos;
        }
        public int getFetchStartPos()
        {
            if (m_dataPool != null)
            {
                return m_dataPool.GetFetchStartPos();
            }
            return 0;
        }
        public int getFetchCountPos()
        {
            if (m_dataPool != null)
            {
                return m_dataPool.GetFetchCount();
            }
            return 0;
        }

        public FrontDataPool getfrontPool() { return m_frontPool;}
        public PageInfo getPageInfo() {
            // Created with zeros on first use so callers never get null; onFinish replaces it with
            // each result's page info.
            if (null == m_pi)
            {
                m_pi = new PageInfo(0, 0, 0);
            }
            return m_pi; 
        }
        public override List<object> getData() { return m_frontPool.itemList; }
        public List<object> GetDataList()
        {
            // Null when no back pool exists yet.
            if (m_dataPool != null)  {return m_dataPool.getPoolData();}
            else  {return null;} 
        }

        public TBDataPool getPool() { return m_dataPool;}
        public void SetPool(TBDataPool dataPool) { m_dataPool = dataPool;}
        public TBRemoteDataSource GetDataSource() { return m_rmtDataSrc; }
        /** 获取pageSize	*/
        public int GetPageSize() { return m_pageSize; }
        /** 当获得数据 resultInt == TBR_SUCCESS 时进行的操作 */
		/// @param start 数据在服务器pool中的开始位置(若失败会传入负数)
		/// @param data  请求得到的数据
		/// @param pi 当返回数据时就包含流量等信息
		/// @param context 请求的时候带下来的context
        public virtual void onFinish(int reqType, TbResultCode resultInt, String desc, int start, List<Object> data, PageInfo pi, Object context)
        {
            // Any result other than success or a cache hit marks the provider failed and lets
            // CacheMode decide; a false return, as for a cache miss being retried remotely,
            // suppresses the notification.
            if (resultInt != TbResultCode.TBR_SUCCESS && resultInt != TbResultCode.TBR_GET_CACHE_SUCCESS)
            {
                m_state = TBDPState.DPS_FAILED;
                //cache necessary
                if ((CacheMode != null) &&
                    (CacheMode.CallBackStrategy(reqType, ref resultInt, ref context, m_dataPool) == false))
                {
                    return;
                }
                notifyDataDone(reqType, resultInt, desc, context);
                return;
            }

            // Pools are created on demand because a result can arrive after clearPool has set the
            // back pool to null.
            if (m_dataPool == null)
            {
                m_dataPool = new TBDataPool(m_pageSize, m_PageCapacity);
            }
            if (m_frontPool == null)
            {
                m_frontPool = new FrontDataPool();
            }

            m_dataPool.AddPageIntoPool(start, data); 
            m_pi = pi;
            // For those rdp which do not contain the key of pageInfo in JSON data
            // we should set up some default value for them.
            if (null != pi && m_pageSize <= 0)
            {
                pi.curPage = 1;
            }
            else if (null != pi && pi.curPage == 0)
            {
                // Derives the current page from the exclusive server end; for example, 24 items
                // held with a page size of 8 gives page 3, and the branch above rules out a page
                // size of 0.
                pi.curPage = getServerEndPos() / m_pageSize;
            }

          
            if (pi != null)
            {
                // Taken before unitCount may be zeroed below, so m_total keeps the server's total.
                m_total = pi.unitCount; //给总数赋值
            }
            if(pi!=null && data.Count <= 0 && start >= 0)
            {
                // An empty page at a real start position means the list has no items; FetchData's
                // start of -1 avoids this.
                pi.unitCount = 0;
            }

            if (m_frontPageSize <= 0)
            {
                // With no front size set, one screen is the whole back pool.
                m_frontPageSize = GetDataList().Count;
            }

            if (m_frontPool != null)
            {
                // Extends the on-screen window from the back pool in the pool's current direction.
                m_frontPool.addDataIntoPool(this);
            }

            // Set before CallBackStrategy runs, so a cache-miss refresh started there resets the
            // state itself through clearData.
            m_state = TBDPState.DPS_PREPARED;

            // The cache strategy may store the pool, turn a cache hit into success and unwrap the
            // context before observers see them.
            if ((CacheMode != null) &&
                (CacheMode.CallBackStrategy(reqType, ref resultInt, ref context, m_dataPool) == false))
                return;

            notifyDataDone(m_rmtDataSrc.apiConnHelper.ReqType, resultInt, desc, context);
            
        }

        public virtual void registerObserver(TBIRDPCallback obs) {
            // Null observers are logged and ignored, and an observer already in the list is not
            // added twice.
            lock (this)
            {
                if (obs == null)
                {
                    LogMgr.log(1, "null search observer");
                    return;
                }

                if (m_obsList == null)
                {
                    m_obsList = new List<TBIRDPCallback>();
                }
                if (!m_obsList.Contains(obs))
                {
                    m_obsList.Add(obs);
                }
            }
	    }
	    public virtual void removeObserver(TBIRDPCallback obs) {
            lock (this)
            {
                if (m_obsList == null)
                {
                    return;
                }
                m_obsList.Remove(obs);
            }
	    }

        public virtual void notifyDataDone(int reqType, TbResultCode result, String description, Object context) {
            if (m_obsList == null)
            {
                return;
            }
            int i, j;
            TBIRDPCallback sb;
            // Observers are called on a copy made under the lock, so a callback that registers or
            // removes an observer does not disturb the loop.
            TBIRDPCallback[] tempList = new TBIRDPCallback[m_obsList.Count];
            lock (this)
            {
                m_obsList.CopyTo(tempList);
            }
            j = tempList.Length;
            for (i = 0; i < j; i++)
            {
                // An exception from one observer is logged and the remaining observers are still
                // called.
                try
                {
                    sb = tempList[i];
                    sb.AsyncDataCallback(reqType, result, description, context);
                }
                catch (Exception ex)
                {
                    LogMgr.log(1, ex.StackTrace);
                    LogMgr.log(0, "ex:"+ex.Message);
                }
            }
            tempList = null;

        }
    }
}
