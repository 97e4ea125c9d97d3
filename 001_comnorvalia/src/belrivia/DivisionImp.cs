/*
 * Loads administrative division lists for a page model: the top-level province list when the
 * parameter's division code is empty, otherwise the children of that code. Requests go out
 * asynchronously through two lazily created ApiRequest objects, and each fetch returns
 * RESULT_WAITTING at once. AsyncRequestCallback stores the parsed list and then hands the result
 * to the base class. The province list is kept in one field and child lists in a dictionary keyed
 * by division code, so GetSourceList and GetTotalItemsCount read whichever list the current code
 * selects. FetchMore only replays the last successful result on the dispatcher.
 */
using System;
using System.Collections.Generic; 
using com.norvalia.communication;
using com.norvalia.common;
using System.Windows.Threading;
using System.Windows;

namespace com.norvalia.belrivia
{
    public class DivisionImp : BaseBusiness, IPageDataModel
    {
        /// <summary>
        /// Created on the first province fetch and then reused. This object is registered as its
        /// observer before each send and unregistered when a successful province result arrives.
        /// </summary>
        private ApiRequest m_GetProvinceReq = null; 

        private ApiRequest m_GetDivisionChileReq = null;
        
        /// <summary>
        /// Supplies DivisionCode, which chooses province or child mode in FetchData, FetchMore,
        /// GetTotalItemsCount and GetSourceList. The code must be non-null there, because each of
        /// them calls Equals on it.
        /// </summary>
        DivisionParam m_DivisionParam = new DivisionParam(); 
        
        List<object> m_ProvinceList = new List<object>();

        /// <summary>
        /// Child lists keyed by parent division code. An entry is overwritten each time that code
        /// is fetched successfully again.
        /// </summary>
        Dictionary<string,List<object>> m_DivisionDic = new Dictionary<string,List<object>>();

        private Boolean hasMoreData = true;
        private Boolean refreshStatus = false;
        /// <summary>
        /// Last successful result dictionary, which FetchMore replays. Failed results leave it as
        /// it was.
        /// </summary>
        private Dictionary<string, Object> m_AuctionResult = new Dictionary<string, Object>();

        public override void SetParams(BaseParam param)
        {
            m_DivisionParam = param as DivisionParam;
        }
        public BaseParam GetParams()
        { 
            return m_DivisionParam;
        }
        /// <summary>
        /// Only changes the mode; nothing is fetched until FetchData or RefreshData is called.
        /// </summary>
        public void SetDivisionCode(string divisionCode)
        {
            m_DivisionParam.DivisionCode = divisionCode;
        }
        /// <summary>
        /// pageSize is ignored and the whole list for the current code is requested. Example:
        /// DivisionCode "" goes to fetchProvinceData, while "110000" goes to
        /// fetchDivisionData("110000").
        /// </summary>
        public TbResultCode FetchData(int pageSize = 0, Object context = null)
        {
            if (m_DivisionParam.DivisionCode.Equals(""))
            {
                return fetchProvinceData(context);
            }
            else
            {
                return fetchDivisionData(m_DivisionParam.DivisionCode, context);
            }
            
        }
        /// <summary>
        /// Same as FetchData: there is no separate refresh path and no cache is read first.
        /// </summary>
        public TbResultCode RefreshData(int pageSize = 0, Object context = null)
        {
            return FetchData(pageSize, context);
        }

        //能力中业务处理更多数据的接口
        public TbResultCode FetchMore(Object context = null)
        {
            /**
             * 模拟异步调用
             */
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Reports the stored result again under the request type that matches the current
                // mode, with description "more". Observers see a success without a new network
                // call.
                if (m_DivisionParam.DivisionCode.Equals(""))
                {
                    AsyncRequestCallback((int)HttpRequestType.REQUEST_TYPE_DIVISION, TbResultCode.RESULT_SUCCESS, "more", context, m_AuctionResult);
                }
                else
                {
                    AsyncRequestCallback((int)HttpRequestType.REQUEST_TYPE_DIVISIONCHILD, TbResultCode.RESULT_SUCCESS, "more", context, m_AuctionResult);
                }
            });
            return TbResultCode.RESULT_WAITTING;
        }

        public int GetTotalItemsCount()
        {
            if (m_DivisionParam.DivisionCode.Equals(""))
            {
                return getProvinceList().Count;
            }
            else
            {
                return getDivListById(m_DivisionParam.DivisionCode).Count;
            } 
        }

        //是否还有更多数据的判断接口
        public Boolean HasMoreData()
        {
            // Division lists are loaded whole, so paging is never offered.
            return false;
        }
        public Boolean RefreshStatus()
        {
            return true;
        }
        //获取ListBox中DataSource对应的list接口
        public List<object> GetSourceList()
        {
            if (m_DivisionParam.DivisionCode.Equals(""))
            {
                return getProvinceList();
            }
            else
            {
                return getDivListById(m_DivisionParam.DivisionCode);
            } 
        }


        /// <summary>
        /// Sends the province request with the caller's context unchanged. The answer arrives later
        /// in AsyncRequestCallback as REQUEST_TYPE_DIVISION.
        /// </summary>
        public TbResultCode fetchProvinceData(object context=null)
        {
            if (null == m_GetProvinceReq)
            {
                m_GetProvinceReq = new ApiRequest(new GetProvinceConnHelper());
            }
            m_GetProvinceReq.registerObserver(this);
            m_GetProvinceReq.SendApiRequest(context, ApiRequest.REQUEST_TYPE_ASYNCHRONOUS);
             
            return TbResultCode.RESULT_WAITTING;
        }
         
        public List<Object> getProvinceList()
        {
            return m_ProvinceList;
        }
          
        public TbResultCode fetchDivisionData(String divisionCode, Object context=null)
        {
            if (null == m_GetDivisionChileReq)
            {
                m_GetDivisionChileReq = new ApiRequest(new GetDivisionChildConnHelper());
            }
            // The division code travels with the request inside DivContext. This tells the
            // callback which dictionary key the returned list belongs to, since one request object
            // serves every code.
            DivContext divContext = new DivContext(divisionCode, context);
            // The code is also sent as an API parameter so the server answers with that division's
            // children.
            m_GetDivisionChileReq.setMtopApiParams("divisionCode", divisionCode);
            m_GetDivisionChileReq.registerObserver(this);
            m_GetDivisionChileReq.SendApiRequest(divContext, ApiRequest.REQUEST_TYPE_ASYNCHRONOUS);

            return TbResultCode.RESULT_WAITTING;
        }
        /// <summary>
        /// A code that has not been fetched yet yields a new empty list that is not stored, so
        /// adding to it does not change the dictionary.
        /// </summary>
        public List<Object> getDivListById(String divisionCode)
        {
            if (m_DivisionDic.ContainsKey(divisionCode))
            {
                return m_DivisionDic[divisionCode];
            }
            return new List<Object>();

        }

        /// <summary>
        /// On success the list is cast from auctionResult["resultData"], which must hold a
        /// List&lt;Object&gt;, and stored by request type. For any other result code the lists stay
        /// unchanged and the observer stays registered.
        /// </summary>
        public override void AsyncRequestCallback(int reqType, TbResultCode _resultInt, String description, object context, Dictionary<string, Object> auctionResult)
        {
            if (_resultInt == TbResultCode.RESULT_SUCCESS)
            {
                m_AuctionResult = auctionResult;
                switch (reqType)
                {
                    case (int)HttpRequestType.REQUEST_TYPE_DIVISION:
                        if (null != m_GetProvinceReq)
                        {
                            m_GetProvinceReq.removeObserver(this);
                        }
                        m_ProvinceList = (List<Object>)auctionResult["resultData"];
                        break;
                    case (int)HttpRequestType.REQUEST_TYPE_DIVISIONCHILD:
                        if (null != m_GetDivisionChileReq)
                        {
                            m_GetDivisionChileReq.removeObserver(this);
                        }

                        if (context is DivContext)
                        {
                            // A context that is not a DivContext leaves the dictionary untouched,
                            // even on success.
                            m_DivisionDic[(context as DivContext).divisionCode] = (List<Object>)auctionResult["resultData"];
                        }
                        break;
                    default:
                        break;

                }
                
            } 
            // Reached for every result, failures included. The original caller context is
            // unwrapped, so the base and observers get what was passed to fetchDivisionData.
            if (context is DivContext) context = (context as DivContext).context;
            base.AsyncRequestCallback(reqType, _resultInt, description, context, auctionResult);
        }


        private class DivContext
        {
            public Object context;
            public string divisionCode = "";
            public DivContext(string _divisionCode, object _context)
            {
                divisionCode = _divisionCode;
                context = _context;
            }
        }
    }
}
