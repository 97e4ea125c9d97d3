/*
 * Requests an item's detail image list and collects the picture URLs it returns. FetchData
 * recreates the request and parameters if they are missing, writes the item id and width into the
 * request, registers this object as observer and sends the call, returning RESULT_WAIT at once.
 * The answer arrives later in AsyncRequestCallback. It unregisters the observer, appends the
 * "picList" strings to the shared list on success and passes the call on to the base class.
 * GetUrlList then returns that list. Release drops the request and parameters, and the next
 * FetchData or SetItemId makes new ones.
 */
namespace com.norvalia.belrivia
{
	public class AuctionDetailImageImp :BaseBusiness
	{
        /// <summary>
        /// Filled only by AsyncRequestCallback and handed out directly by GetUrlList, so callers
        /// hold the same list instance. Entries from each successful callback are appended after
        /// what is already there.
        /// </summary>
        System.Collections.Generic.List<string> actDetailList = new System.Collections.Generic.List<string>();

        #region constants

        //参数
        static string AUCTIONDETAILIMAGE_IN_PARAM_ITEMID = "itemId";

        static string AUCTIONDETAILIMAGE_IN_PARAM_WIDTH = "width";

        #endregion constants

        #region data members

        // 请求参数
        private AuctionDetailImageParam m_Params;

        private com.norvalia.communication.ApiRequest m_adireq;

        #endregion data members

        #region constructors

        public AuctionDetailImageImp()
        {
            if (m_Params == null)
            {
                m_Params = new AuctionDetailImageParam();
            }

            if (m_adireq == null)
            {
                m_adireq = new com.norvalia.communication.ApiRequest(new com.norvalia.communication.AuctionDetailImageConnHelper());
            }
        }

        #endregion constructors

        /// <summary>
        /// 释放
        /// </summary>
        public void Release()
        {
            m_Params = null;
            m_adireq = null; 
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="param"></param>
        public override void SetParams(BaseParam param)
        {
            // The as-cast leaves m_Params null when param is of another type; FetchData and
            // SetItemId then create default parameters.
            m_Params = param as AuctionDetailImageParam;
        }

        /// <summary>
        /// After Release or a mismatched SetParams the parameters are made anew.
        /// </summary>
        public void SetItemId(long _itemid)
        {
            if (m_Params == null)
            {
                m_Params = new AuctionDetailImageParam();
            }
            m_Params.itemid = _itemid;
        }

        /// <summary>
        /// 数据加载
        /// </summary>
        /// <returns></returns>
        public com.norvalia.common.TbResultCode FetchData(object context = null)
        {
            if (m_adireq == null)
            {
                m_adireq = new com.norvalia.communication.ApiRequest(new com.norvalia.communication.AuctionDetailImageConnHelper());
            }

            if (m_Params == null)
            {
                m_Params = new AuctionDetailImageParam();
            }

            m_adireq.setMtopApiParams(AUCTIONDETAILIMAGE_IN_PARAM_ITEMID, m_Params.itemid);
            m_adireq.setMtopApiParams(AUCTIONDETAILIMAGE_IN_PARAM_WIDTH, m_Params.width);
            // Registration comes before the send, so this object is already an observer when the
            // response is delivered.
            m_adireq.registerObserver(this);
            m_adireq.SendApiRequest(null,(int)com.norvalia.common.RequestContentType.JSON_TYPE);
            // The data is not ready yet; callers get it later through AsyncRequestCallback and
            // GetUrlList.
            return com.norvalia.common.TbResultCode.RESULT_WAIT;
        }

        public override void AsyncRequestCallback(int reqType, com.norvalia.common.TbResultCode resultInt, string description, object context, 
            System.Collections.Generic.Dictionary<string, object> auctionResult)
        {
            switch (reqType)
            {
                case (int)com.norvalia.communication.BusinessRequestType.AUCTION_DETAIL_IMAGE_REQ:
                    {
                        if (m_adireq != null)
                        {
                            // The observer is removed once the answer for this request type
                            // arrives, so each later FetchData registers afresh.
                            m_adireq.removeObserver(this);
                            m_adireq.getResponseObj();
                        }
                        if (resultInt == com.norvalia.common.TbResultCode.RESULT_OK)
                        {
                            // The casts assume picList holds a list whose entries are all strings.
                            foreach(string s in (System.Collections.Generic.List<object>)auctionResult["picList"])
                            {
                                actDetailList.Add(s as string);
                            }
                        }
                        break;
                    }

            }
            // Every request type, matched above or not, is forwarded to the base handler after
            // local processing.
            base.AsyncRequestCallback(reqType,resultInt,description,context,auctionResult);
        }
        public System.Collections.Generic.List<string> GetUrlList()
        {
            return actDetailList;
        }
	}
}
