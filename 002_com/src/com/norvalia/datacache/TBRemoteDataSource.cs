/*
 * Fetches one page of remote data for a caller and hands the parsed result back through a
 * TBIRDSCallback. The two-argument constructor builds an ApiRequest around the given
 * ConnectorHelper. setParam then lets the helper write business parameters for that request, and
 * fetchData lets it set the page start and length, registers this object as observer and sends a
 * REQ_REFRESH request. When the reply arrives, AsyncRequestCallback reads the keys the helper's
 * parser filled and calls onFinish once. The parameterless constructor leaves helper and request
 * null, so setParam and fetchData need the other constructor.
 */
namespace com.norvalia.datacache {
	using System.Collections.Generic;
	using com.norvalia.communication;
	using com.norvalia.belrivia;
	using com.norvalia.common;

	/*
	 * 远程数据源类，从远程获取数据
	 */
    public class TBRemoteDataSource: IApiRequestListener {

        protected TBIRDSCallback m_callback = null ;
        //发起请求的类
        protected ApiRequest m_ApiReq;
        protected int m_iStart;
        protected int m_iPageLen;
        protected object m_BusinessParam;
        //解析数据的类
        public ConnectorHelper apiConnHelper;

		/// <summary>
		/// 允许得到请求状态
		/// </summary>
        public RequestStatusType RequestStatus {
            get {
                if (m_ApiReq != null) {
                    return m_ApiReq.RequestStatus;
                }
                return RequestStatusType.RequestFinished;
            }
        }


        public TBRemoteDataSource() {}

		/// <summary>
		/// 是否需要将参数中encode，默认需要
		/// </summary>
        public bool IsNeedEscape {
            get { return (m_ApiReq!=null)?m_ApiReq.IsNeedEscape:false; }
            set { 
                if(m_ApiReq!=null) m_ApiReq.IsNeedEscape = value;
            }
        }

		public TBRemoteDataSource( TBIRDSCallback callback ,  ConnectorHelper connHelper ) {
			m_callback = callback ;
			this.apiConnHelper = connHelper;

            if (this.m_ApiReq == null)
            {
                this.m_ApiReq = new ApiRequest(connHelper);
            }
		}

		~TBRemoteDataSource() {
			
		}

		/**
	     * 设置回调对象,在获取数据过程中回调
	     *
	     * @param callback
	     *            回调对象
	     */
		public void setRDSCallback( TBIRDSCallback callback ) {
			m_callback = callback ;
		}

        /**
          * 业务参数
          */
		public void setParam( object param ) {
			this.m_BusinessParam = param;
			this.apiConnHelper.SetBusinessParam(m_BusinessParam,m_ApiReq);
		}

        /**
          * 业务参数
          */
        public object getParam() {
            return m_BusinessParam;
        }

		public void fetchData( int start , int len , object context) {
			this.m_iStart = start;
			this.m_iPageLen = len;
            this.apiConnHelper.SetPageSizeAndNo(start,len,m_ApiReq);
            m_ApiReq.registerObserver(this);
            m_ApiReq.SendApiRequest(context, (int)ApiRequestType.REQ_REFRESH);
        }

		/**
	     * 清除RDS中的数据和缓存
	     */
		public void clear() {
			// Only this object's fields are reset; whatever setParam passed to the helper is not
			// undone here.
			m_iStart = 0;
			m_iPageLen = 0;
            m_BusinessParam = null;
		}

		/**
	     * 释放请求的数据
	     */
		public void destory() {
			clear();
		}

		public virtual void AsyncRequestCallback( int reqType, TbResultCode result, string description, 
                object context, Dictionary<string, object> auctionResult)
        {
            PageInfo pageInfo = null;
			// Missing keys fall back to an empty page (0, 0, 0) and an empty list, so absent keys
			// still yield non-null values.
			if (auctionResult.ContainsKey("pageInfo"))
            {
				pageInfo = (PageInfo)auctionResult["pageInfo"];
			} else {
				pageInfo = new PageInfo(0, 0, 0);
			}

			List<object> netData = null;
			if (auctionResult.ContainsKey("resultData")) {
				netData = (List<object>) auctionResult["resultData"];
			} else {
				netData = new List<object>();
			}

			TbResultCode code;
			// The parser's errCode wins over the result argument. ParseJsonRet always sets it, so
			// for helpers using that method, success is decided here.
			if (auctionResult.ContainsKey("errCode")) {
				code = (TbResultCode)auctionResult["errCode"];
			} else {
				code = result;
			}

			if (code != TbResultCode.TBR_SUCCESS) {
				// errorinfo replaces the description even when it is still the empty string
				// ParseJsonRet starts with.
				if (auctionResult.ContainsKey("errorinfo")) {
					description = (string)auctionResult["errorinfo"];
				}
				m_callback.onFinish(reqType , code , description , this.m_iStart , netData , pageInfo , context);
				return;
			}

			// On success the original result is reported, not errCode, unless Status marks no
			// search result.
			if (auctionResult.ContainsKey("Status") && (TbResultCode)auctionResult["Status"] == TbResultCode.TBR_NO_SEARCH_RESULT) {
			    result = (TbResultCode)auctionResult["Status"];
			}

			m_callback.onFinish(reqType , result , description , this.m_iStart , netData , pageInfo , context);
			return;
		}
    }
}
