/*
 * Wraps a remote paged data provider for shop search and keeps all search settings in one
 * SearchShopParam. Each setter changes a field on that object and hands the whole object to the
 * provider again, so the next refresh or fetch uses it. RefreshData, FetchData and FetchMore start
 * requests and return RESULT_PENDING right away. Results come back to AsyncDataCallback, which
 * attaches the provider's event handler before passing the callback to the base class; the loaded
 * rows are then read through GetSourceList and GetItemPageInfo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    public class SearchShopImp : BaseBusiness
    {
        /// <summary>
        /// Shared by all setters and passed to the provider by reference; SetParams replaces it
        /// outright.
        /// </summary>
        private SearchShopParam m_SearchShopParam = new SearchShopParam();
        public TBRemoteDataProvider DataProvider_SearchShop;
       
        public SearchShopImp()
        {
            DataProvider_SearchShop = new TBRemoteDataProvider(new SearchShopConnHelper());
            // Registering here makes the provider report its results to AsyncDataCallback below.
            DataProvider_SearchShop.registerObserver(this);
        }

        /// <summary>
        /// Clears the loaded results but keeps the search parameters, unlike Clear, which resets
        /// both.
        /// </summary>
        public TbResultCode resetSearchData(bool isAll = true)
        {
            if (DataProvider_SearchShop != null)
            {
                DataProvider_SearchShop.clearData();
            }
            return TbResultCode.RESULT_SUCCESS;
        }        

        public TbResultCode Clear()
        {
            if (DataProvider_SearchShop != null)
            {
                DataProvider_SearchShop.clearData();
            }
            
            if (m_SearchShopParam != null)
            {
                m_SearchShopParam.resetParams();
            }

            return TbResultCode.RESULT_SUCCESS;
        }

        /// <summary>
        /// A pageSize of 0 or less keeps the stored size; e.g. RefreshData(20) stores 20 and a
        /// later RefreshData() sends 20 again.
        /// </summary>
        public TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            if(pageSize > 0)
            {
                m_SearchShopParam.m_PageSize = pageSize;
            }
            //count为0则表示使用后台默认pageSize
            DataProvider_SearchShop.RefreshData(m_SearchShopParam.m_PageSize, context);
            return TbResultCode.RESULT_PENDING;
        }

        /// <summary>
        /// Same page-size handling as RefreshData, but asks the provider to fetch rather than
        /// refresh.
        /// </summary>
        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            if (pageSize > 0)
            {
                m_SearchShopParam.m_PageSize = pageSize;
            }
            
            DataProvider_SearchShop.FetchData(m_SearchShopParam.m_PageSize, context);
            return TbResultCode.RESULT_PENDING;
        }

        public TbResultCode FetchMore(object context = null)
        {            
            // Continues from the provider's own paging state and leaves the stored page size
            // alone.
            DataProvider_SearchShop.FetchMore(context);
            return TbResultCode.RESULT_PENDING;
        }

        public void SetKeyword(string keyWord)
        {
            m_SearchShopParam.m_KeyValue = keyWord;
            DataProvider_SearchShop.setParam(m_SearchShopParam);
        }
        public string GetKeyword()
        {
            return m_SearchShopParam.m_KeyValue;
        }

        public void SetOrderCriteria(SearchShopCriteria.SC_Type criteria)
        {
            m_SearchShopParam.m_SortType = criteria;
            DataProvider_SearchShop.setParam(m_SearchShopParam);
        }
        public SearchShopCriteria.SC_Type GetOrderCriteria()
        {
            return m_SearchShopParam.m_SortType;
        }

        public void SetType(string type)
        {
            m_SearchShopParam.m_Type = type;
            DataProvider_SearchShop.setParam(m_SearchShopParam);
        }
        /// <summary>
        /// This method hides object.GetType(), so called through a SearchShopImp reference it
        /// returns the search type string, not the runtime Type.
        /// </summary>
        public string GetType()
        {
            return m_SearchShopParam.m_Type;
        }

        public void SetLoction(string location)
        {
            m_SearchShopParam.m_Location = location;
            DataProvider_SearchShop.setParam(m_SearchShopParam);
        }
        public string GetLocation()
        {
            return m_SearchShopParam.m_Location;
        }

        public void SetPageSize(int pageSize)
        {
            m_SearchShopParam.m_PageSize = pageSize;
            DataProvider_SearchShop.setParam(m_SearchShopParam);
        }
        public int GetPageSize()
        {
            return m_SearchShopParam.m_PageSize;
        }
        
        public override void SetParams(BaseParam param)
        {
            // SearchShopParam is a reference type, so the caller's object is kept and later
            // setters here change it too.
            m_SearchShopParam = param as SearchShopParam;
            DataProvider_SearchShop.setParam(m_SearchShopParam);
        }

        public BaseParam GetParams()
        {
            return m_SearchShopParam;
        }

        public List<object> GetSourceList()
        {
            return DataProvider_SearchShop.getData();
        }

        public PageInfo GetItemPageInfo()
        {
            // Without a provider the page info is all zeros.
            if(DataProvider_SearchShop == null)
            {
                return new PageInfo(0, 0, 0);
            }
            return DataProvider_SearchShop.getPageInfo();
        }
        
        //-----------------------------------CallBackFromDataProvider----------------------------------
        public override void AsyncDataCallback(Int32 reqType, TbResultCode resultInt, string desc, object context)
        {
            // Removing before adding leaves exactly one subscription of the provider's handler
            // however many callbacks arrive, since removing a handler that is not attached does
            // nothing.
            HandleTBEvent -= DataProvider_SearchShop.handleTBEvent;
            HandleTBEvent += DataProvider_SearchShop.handleTBEvent;
            
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
    }
}
