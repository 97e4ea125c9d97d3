/*
 * Runs item searches by keeping one SearchParam object, which holds the keyword, price range,
 * location, category, flags, sort order and page size, and handing it to a TBRemoteDataProvider
 * built on a SearchConnHelper. Setters change that object and push it to the provider with
 * setParam. FetchData, FetchMore and RefreshData start loads whose return code does not carry the
 * outcome. Completion goes through AsyncDataCallback, and GetSourceList and getItemPageInfo read
 * the loaded list and paging. Init restores the saved keyword, and shutdown drops the provider.
 */
using System;
using System.Collections.Generic;
using com.norvalia.communication;
using com.norvalia.common;
using com.norvalia.datacache;
using Newtonsoft.Json;
namespace com.norvalia.belrivia
{
    public class SearchImp:BaseBusiness, ISearch, EventNotifier
	{
        /// <summary>
        /// Created in InitBlock with this object registered as its observer. shutdown sets it to
        /// null, and only some methods check for that.
        /// </summary>
        public TBRemoteDataProvider DataProvider_SearchAuction;
        private ImageProxy m_ImageProxy;
		/// <summary>
		/// search 结果存储
		/// </summary>
		private Dictionary<string, object> m_result;
		/// <summary>
		/// This single parameter object is shared by every setter and getter. SetParams can replace
		/// it with another instance.
		/// </summary>
		private SearchParam m_SearchParam = new SearchParam();
		/// <summary>
		/// 搜索词？
		/// </summary>
		private string m_keyword = "";
        /// <summary>
        /// 搜索结果类型
        /// </summary>
        private int m_SRType;
        private int m_SCType;
		public SearchImp()
		{
            InitBlock();
		}
        /// <summary>
        /// Initiailize the following fields.
        /// </summary>
        private void InitBlock()
        {
            m_SearchParam.m_SortType = SearchCriteria.SC_Type.SC_POPULAR;
            //默认是搜索宝贝
            m_SRType = -1;
            // -1 means nothing has been chosen yet. m_SRType is never assigned anywhere else, so
            // getSearchResultType keeps returning -1.
            m_SCType = -1;
            DataProvider_SearchAuction = new TBRemoteDataProvider(new SearchConnHelper());
            DataProvider_SearchAuction.IsNeedEscape = true;
            // Registering this instance lets the provider report completed requests back to this
            // object.
            DataProvider_SearchAuction.registerObserver(this);
        }
        /// <summary>
        /// 初始化Search接口数据库. <br/>
        /// NOTE: 返回<code><b>RESULT_OK</b></code>表示成功, <br/>
        ///       返回<br/>
        ///       <code>RESULT_DB_NOT_CREATED    </code>初始化失败, 应重装系统. 可能是内部存储减少<br/>
        /// 
        /// </summary>
        /// <returns>成功则返回RESULT_OK, 其他返回代码见上</returns>
        public virtual TbResultCode Init()
        {
            // The saved keyword goes into the search parameter, which getKeyword reads.
            m_keyword = Convert.ToString(PersistMgr.getInstance().load("SK"));
            LogMgr.log((int)ErrorLevelEnum.Info, "keyword:" + m_keyword);
            
            if (m_keyword == null)
            {
                m_keyword = "";
            }
            // Init only stores the keyword in the parameter object and does not call setParam. The
            // provider sees the keyword when a later setter or SetParams pushes the parameters.
            m_SearchParam.m_KeyValue = m_keyword;

            return TbResultCode.RESULT_OK;
        }
        public virtual TbResultCode shutdown()
        {
            // FetchData, GetSourceList and the setters use the provider without a null check, so
            // they must not be called after shutdown.
            DataProvider_SearchAuction = null;

            m_result = null;

            return TbResultCode.RESULT_OK;
        }

        public int GetPageSize()
        {
            return m_SearchParam.m_PageSize;
        }
        /// <summary>
        /// 设置分页大小.<br/>
        /// NOTE: 必需置成正确数值，否则其他操作 ：如FetchData、fetchMore、fetchPrev 不能正确执行。
        /// </summary>
        /// <param name="pageSize">返回的条数</param>
        /// <returns>成功则返回RESULT_OK, 否则返回RESULT_INVALID_PARAM</returns>
        public TbResultCode SetPageSize(int pageSize)
        {
            // No range check is made. Any value, including zero or a negative, is stored and
            // RESULT_OK is returned. The value is not pushed to the provider; FetchData and
            // RefreshData pass it on their own.
            m_SearchParam.m_PageSize = pageSize;
            return TbResultCode.RESULT_OK;
        }
        /// <summary>
        /// 价格下限表示只返回商品价格在上下限之间的商品列表
        /// </summary>
        /// <param name="downLimit">价格下限，单位是分，临时写死为0，表示没有限制</param>
        /// <param name="upLimit">价格上限，单位是分，临时写死为0，表示没有限制</param>
        /// <returns>成功则返回RESULT_OK, 否则返回RESULT_INVALID_PARAM</returns>
        public virtual TbResultCode setPriceFilter(int downLimit, int upLimit)
        {
            m_SearchParam.m_StartPrice = downLimit;
            m_SearchParam.m_EndPrice = upLimit;
            // Each setter follows the same pattern: change one field, then push the whole
            // parameter object so the next load uses it.
            DataProvider_SearchAuction.setParam(m_SearchParam);
            return TbResultCode.RESULT_OK;
        }

        public virtual int getPriceUpLimit()
        {
            return m_SearchParam.m_EndPrice;
        }

        public virtual int getPriceDownLimit()
        {
            return m_SearchParam.m_StartPrice;
        }

        public virtual TbResultCode setLocation(string loc)
        {
            m_SearchParam.m_Location = loc;
            

            DataProvider_SearchAuction.setParam(m_SearchParam);
            return TbResultCode.RESULT_OK;
        }

        public virtual string getLocation()
        {
            return m_SearchParam.m_Location;
        }

        public virtual TbResultCode setSearchFlag(bool isTMall, bool isShipping, bool isLimitPromotion, bool isSupport_cod=false)
        {
            // Callers that pass only three arguments send false for isSupport_cod.
            m_SearchParam.SetSearchFlag(isTMall, isShipping, isLimitPromotion, isSupport_cod);
            DataProvider_SearchAuction.setParam(m_SearchParam);
            return TbResultCode.RESULT_OK;
        }
        /// <summary>
        /// 设定搜索的排序标准.<br/>
        /// </summary>
        /// <param name="criteria">排序标准</param>
        /// <returns>成功则返回RESULT_OK, 否则返回RESULT_INVALID_PARAM</returns>
        public virtual TbResultCode setOrderCriteria(SearchCriteria.SC_Type criteria)
        {
            // SetParams with a BaseParam that is not a SearchParam leaves this field null through
            // its as cast. This is the only method that rebuilds it, with default values.
            if (m_SearchParam == null)
            {
                m_SearchParam = new SearchParam();
            }
            m_SearchParam.m_SortType = criteria;
            DataProvider_SearchAuction.setParam(m_SearchParam);
            m_SCType = (int)criteria;
            return TbResultCode.RESULT_OK;
        }

        public virtual TbResultCode setCateId(string cateId)
        {
            m_SearchParam.m_cateId = cateId;
            DataProvider_SearchAuction.setParam(m_SearchParam);
            return TbResultCode.RESULT_OK;
        }
        public virtual string getCateId()
        {
            return m_SearchParam.m_cateId;
        }
        public virtual SearchCriteria.SC_Type getOrderCriteria()
        {
            // The stored sort type goes through Enum.ToObject, so a number outside the enum still
            // comes back as an SC_Type with that value.
            return (SearchCriteria.SC_Type)Enum.ToObject(typeof(SearchCriteria.SC_Type), m_SearchParam.m_SortType);
        }
        public BaseParam GetParams()
        {
            return m_SearchParam;
        }
        public override void SetParams(BaseParam searchParam)
        {
            // A non-SearchParam argument yields null here, and that null is also what gets pushed
            // to the provider.
            m_SearchParam = searchParam as SearchParam;
            DataProvider_SearchAuction.setParam(m_SearchParam);
        }
        /// <summary>
        /// 清空搜索结果数据
        /// </summary>
        /// <returns></returns>
        public TbResultCode resetSearchData(bool isAll = true)
        {
            // Drops the loaded data and cached result but keeps the parameters, so the next fetch
            // repeats the same search. isAll does not change what happens.
            if (DataProvider_SearchAuction != null)
            {
                DataProvider_SearchAuction.clearData();
            }
            m_result = null;

            return TbResultCode.RESULT_OK;
        }
        public void clear()
        {
            if (DataProvider_SearchAuction != null)
            {
                DataProvider_SearchAuction.clearData();
            }

            m_result = null;

            if (m_SearchParam != null)
            {
                // Unlike resetSearchData, clear also resets the parameter object. The reset values
                // are not pushed to the provider here.
                m_SearchParam.resetParams();
            }
        }
        /// <summary>
        /// 系统API调用,查询网络数据时调用，回去宝贝数据，供UI显示用。
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            // A pageSize of zero or less keeps the stored page size. For example, FetchData(20)
            // stores 20, and a later RefreshData() also loads 20.
            if (pageSize > 0)
                m_SearchParam.m_PageSize = pageSize;
            DataProvider_SearchAuction.FetchData(m_SearchParam.m_PageSize, context);
            
            // The same code comes back whatever the request does. The outcome arrives through
            // AsyncDataCallback, not through this return value.
            return TbResultCode.RESULT_USER_CANCEL;
        }

        public TbResultCode FetchMore(object context = null)
        {
            // After shutdown there is no provider, and RESULT_NODATA is returned instead of
            // starting a load.
            if (DataProvider_SearchAuction == null)
            {
                return TbResultCode.RESULT_NODATA;
            }

            DataProvider_SearchAuction.FetchMore(context);

            return TbResultCode.RESULT_USER_CANCEL;
        }

        private TbResultCode fetchPrev(object context = null)
        {
            if (DataProvider_SearchAuction == null)
            {
                return TbResultCode.RESULT_NODATA;
            }

            if (DataProvider_SearchAuction.getState() != TBDPState.DP_LOADING)
            {
                DataProvider_SearchAuction.registerObserver(this);
                DataProvider_SearchAuction.MoreData(DataProvider_SearchAuction.getfrontPool().startPos,
                                       Pool_Direction.TB_POOL_BOTH,context);
            }
            return TbResultCode.RESULT_USER_CANCEL;
        }
        /// <summary>
        /// 刷新商品列表
        /// </summary>
        /// <returns></returns>
        public virtual TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            LogMgr.info("start search");
            if (pageSize > 0)
                m_SearchParam.m_PageSize = pageSize;

            if (DataProvider_SearchAuction == null)
            {
                return TbResultCode.RESULT_NODATA;
            }
            
            // Refreshes with the stored page size, which may have been updated just above.
            DataProvider_SearchAuction.RefreshData(m_SearchParam.m_PageSize, context);

            return TbResultCode.RESULT_USER_CANCEL;
        }

        /// <summary>
        /// 获得宝贝列表（外部API, 仅获取列表，不刷新数据。 若列表为空，调用FetchData方法，再获取列表，UI刷新）。
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<object> GetSourceList()
        {
            
            // Returns the provider's list directly, with no null check.
            return DataProvider_SearchAuction.getData();
       }



        public virtual void setKeyword(string keyWord)
        {
            m_SearchParam.m_KeyValue = keyWord;
            
            DataProvider_SearchAuction.setParam(m_SearchParam);
        }

        public virtual string getKeyword()
        {
            return m_SearchParam.m_KeyValue;
        }

        /// <summary>
        /// 获得发现宝贝信息
        /// </summary>
        /// <returns>宝贝信息</returns>
        public virtual PageInfo getItemPageInfo()
        {
            // After shutdown, callers get a zeroed page info instead of a null.
            if (DataProvider_SearchAuction == null)
            {
                return new PageInfo(0, 0, 0);
            }
            
            return DataProvider_SearchAuction.getPageInfo();
        }

        public virtual bool supportSyncFetch()
        {
            return false;
        }

        /// <summary>
        /// Pairs with supportSyncFetch returning false: synchronous fetching is refused and the
        /// list is left untouched.
        /// </summary>
        public virtual TbResultCode syncFetchItems(int hashCode, int start, int count, System.Collections.Generic.List<PageUnit> items)
        {
            return TbResultCode.RESULT_UNSUPPORT;
        }

        //获取搜索结果类型
        public virtual int getSearchResultType()
        {
            return m_SRType;
        }

        /// <summary>
        /// 获取当前是第几页
        /// </summary>
        /// <returns></returns>
        public int getCurrentPage()
        {
            if (DataProvider_SearchAuction != null)
            {
                // Reads the current page from the provider's page info, or 0 when the provider has
                // been dropped.
                return DataProvider_SearchAuction.getPageInfo().curPage;
            }
            else
            {
                return 0;
            }
        }
        #region FeatureList没有实现
        public virtual bool hasItemList()
        {
            return true;
        }

        public virtual bool canRemoveItem()
        {
            return false;
        }

        public virtual void onReomoveItemAt(int pos)
        {
        }

        public virtual void onCleanUp()
        {
        }
        #endregion
        
        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            // The list is read for every result, but dataChange only receives it on RESULT_OK.
            System.Collections.Generic.List<object> tempList = DataProvider_SearchAuction.getData();
            
            if (resultInt == TbResultCode.RESULT_OK)
            {
                dataChange(tempList, resultInt, desc, context);

            }
            //注册数据库信息通知远端事件
            this.HandleTBEvent -= DataProvider_SearchAuction.handleTBEvent;
            // Removing the handler before adding it keeps one subscription, however many callbacks
            // arrive.
            this.HandleTBEvent += DataProvider_SearchAuction.handleTBEvent;

            // The base class is told of every result, successful or not, after the local handling.
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
        private void dataChange(System.Collections.Generic.List<object> tempList, TbResultCode resultInt, string desc, object context)
        {
        }



    }
}
