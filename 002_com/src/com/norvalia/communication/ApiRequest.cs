/*
 * Represents one server request and its lifecycle. Its parameters live in a ConnectorHelper.
 * SendApiRequest cancels any pending transport, takes a new ApiConnector from ApiConnectorMgr and
 * hands itself over. The connector then calls onResponseDataRecieved or onImageReceive with the
 * data, and finally onFinish. onFinish completes parsing, releases the connector and calls
 * onSAPICallback, which converts the response through the helper and passes the result to every
 * registered IApiRequestListener. The request type taken from the helper decides which parser is
 * used and whether the response is treated as image bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Math;
using com.norvalia.common;
using com.norvalia.belrivia;
using com.norvalia.communication;

namespace com.norvalia.communication
{
    /// <summary>
    /// ApiRequest.cs
    /// </summary>
    public class ApiRequest
    {
        public bool IsNeedEscape = false;
        protected String m_ConnectUrl;
        private ConnectorHelper cntrHlper;
        protected Object m_cbcontext;
        protected ApiConnector m_Trans;
        protected ResponseParser m_Parser = null;
        protected byte[] imageData = null;
        protected ResponseObj m_resObj;
        /// <summary>
        /// Set to true when onFinish starts; Cancel leaves the transport alone while it is true.
        /// </summary>
        protected bool m_notified;
        protected int m_ReqType;

        private const String cmwapUrl = "http://10.0.0.172:80";
        private const String uniwapUrl = "http://10.0.0.172:80";
        private const String telewapUrl = "http://10.0.0.200:80";

        /// <summary>
        /// 业务请求类型，与业务层BusinessRequestType的编号相同
        /// </summary>
        public enum ApiRequestType
        {
            URL_CONFIG = 201,
            My_TradesCount = 217,
            ADD_CART = 277,
            DEL_CART = 278,
            UPDATE_CART = 279,
            ADD_FAV_CART = 280,
            CART_LIST = 281,
            BUILD_CONFIRM_ORDER_INFO = 282,
            CREATE_CART_ORDER = 283
        }

        /// <summary>
        /// 异步请求的重试次数
        /// </summary>
        public const int REQUEST_TYPE_ASYNCHRONOUS = 1;

        /// <summary>
        /// A request that was never given a transport reports itself as finished.
        /// </summary>
        public RequestStatusType RequestStatus
        {
            get
            {
                if (m_Trans != null)
                {
                    return m_Trans.RequestStatus;
                }

                return RequestStatusType.RequestFinished;
            }
        }

        public ApiRequest()
        {
        }

        /// <summary>
        /// The helper's own type is copied first, so the setter writes the same value back into it.
        /// </summary>
        public ApiRequest(ConnectorHelper connHelper)
        {
            m_ReqType = connHelper.ReqType;
            CntrHlper = connHelper;
        }

        public ConnectorHelper CntrHlper
        {
            set
            {
                // Only a different helper is taken, and it receives this request's m_ReqType,
                // replacing the type it carried. setConnHelper avoids that replacement by reading
                // the type from the helper first.
                if (value != cntrHlper)
                {
                    cntrHlper = value;
                    cntrHlper.ReqType = m_ReqType;
                }
            }
            get
            {
                return cntrHlper;
            }
        }
        
        public void setConnHelper(ConnectorHelper connHelper)
        {
            m_ReqType = connHelper.ReqType;
            CntrHlper = connHelper;
        }

        public string GetConnMethod()
        {
            return cntrHlper.GetConnMethod();
        }

        public string GetUA()
        {
            return cntrHlper.GetUA();
        }

        /// <summary>
        /// Order matters here. The context is stored before sending. The previous transport is
        /// cancelled while m_notified still reflects the old request. m_notified is cleared only
        /// after sendReq returns, and retryCount is copied to the new transport.
        /// </summary>
        public virtual void SendApiRequest(Object context = null, int retryCount = 3)
        {
            m_cbcontext = context;
            Cancel();
            m_Trans = ApiConnectorMgr.getInstance().getTransport();
            m_Trans.RETRY_TIMES = retryCount;
            m_Trans.sendReq(this);
            m_notified = false;
        }

        public virtual void onResponseDataRecieved(TbResultCode errCode, String data)
        {

            LogMgr.log(LogMgr.TRANSPORT_INFO, "onResponseDataRecieved len=" + data.Length);
            //anal data

            if (m_Parser == null)
            {
                // The parser is created on the first chunk and kept, so later chunks go to the
                // same parser; onFinish drops it.
                m_Parser = new JsonResponseParser(m_ReqType);
            }

            m_Parser.parse(data, errCode);
        }

        public virtual void onImageReceive(TbResultCode errCode , byte[] data)
        {
            // A failed or empty image download leaves imageData null, and onFinish then uses that
            // null as the response data.
            if (errCode == TbResultCode.NET_OK && data != null)
            {
                imageData = data;
            }
            else
            {
                imageData = null;
            }
        }
        public virtual ResponseObj getResponseObj()
        {
            return m_resObj;
        }

        public virtual void onFinish(TbResultCode errCode, String description, ApiConnector apiConn)
        {
            LogMgr.log(LogMgr.TRANSPORT_INFO, "OnFinish");
            m_notified = true;

            // A parser failure replaces the transport's result code, and only a successful parse
            // sets m_resObj. If no data arrived there is no parser, and errCode passes through
            // unchanged.
            if (m_Parser != null)
            {
                TbResultCode parseRet = m_Parser.finish(IsNeedEscape);

                if (parseRet != TbResultCode.NET_OK)
                {
                    errCode = parseRet;
                }
                else
                {
                    m_resObj = m_Parser.getResponseObj();
                }
            }

            // For image requests the parsed object is replaced by a new one that holds the raw
            // bytes, and the request is removed from the image pool.
            if (m_ReqType.Equals(ConnectorHelper.BUILDER_REQ_TYPE_IMG))
            {
                m_resObj = new ResponseObj();
                m_resObj.data = imageData;

                ImagePool.GetImagePoolInstance(null).RemoveRequestFromPool(this);
                LogMgr.fatal("imgPool count:" + ImagePool.GetImagePoolInstance(null).RequestPool.Count);
            }

            ApiConnectorMgr.getInstance().releaseApiConnector(apiConn);
            LogMgr.fatal("onSAPICallback errCode:" + errCode);
            // Cleared before the callback, which may send this request again.
            Object context = m_cbcontext;
            m_Parser = null;
            m_cbcontext = null;
            onSAPICallback(m_ReqType, errCode, description, context);
        }
        public virtual void Cancel()
        {
            LogMgr.log(LogMgr.TRANSPORT_INFO, "onResponseDataRecieved len=");
            // Once onFinish has run, cancelling does nothing.
            if (!isNotified())
            {
                if (m_Trans != null)
                {
                    LogMgr.log(LogMgr.TRANSPORT_INFO, "m_Trans:" + m_Trans.GetHashCode());
                    m_Trans.cancel();
                }
                else
                {
                    LogMgr.log(0, "m_Trans: cancel null pointer");
                }
            }
        }

        public virtual void onSAPICallback(int reqType, TbResultCode result, String description, Object context)
        {
            
            Dictionary<String, object> results = new Dictionary<String, object>();
            // On failure, or when there is no helper or no data, listeners receive an empty
            // dictionary. resobj.data is cleared after conversion so the payload is not kept.
            if (result == TbResultCode.NET_OK)
            {
                if (CntrHlper != null)
                {
                    ResponseObj resobj = getResponseObj();
                    if (resobj.data != null)
                    {
                        results = CntrHlper.SyncPaser(resobj.data, reqType);
                    }

                    resobj.data = null;
                }
            }

            notifyRequestDone(reqType, result, description, context, results);
        }

        public virtual void setParam(String key, Object value_Renamed)
        {
            if (CntrHlper != null)
            {
                CntrHlper.SetParam(key, value_Renamed);
            }
        }

        internal virtual Dictionary<String, Object> getParams()
        {
            if (CntrHlper != null)
            {
                return CntrHlper.GetParams();
            }

            return null;
        }


        /// <summary>
        /// A missing helper or a failing lookup is logged and returns null. removeParam,
        /// setMtopApiParams and removeMtopParam swallow errors the same way; removeAllMtopParams
        /// does not.
        /// </summary>
        public virtual Object getParam(String key)
        {
            try
            {
                return CntrHlper.GetParam(key);
            }
            catch (Exception e)
            {
                LogMgr.log(1, e.StackTrace);
            }
            return null;
        }

        public virtual void removeParam(String key)
        {
            try
            {
                CntrHlper.RemoveParam(key);
            }
            catch (Exception e)
            {
                LogMgr.log(1, e.StackTrace);
            }
        }

        public virtual void setMtopApiParams(String key, Object value_Renamed)
        {
            try
            {
                CntrHlper.SetMtopApiParams(key, value_Renamed);
            }
            catch (Exception e)
            {
                LogMgr.log(1, e.StackTrace);
            }
        }

        internal virtual Dictionary<String, Object> getMtopApiparams()
        {
            if (CntrHlper != null)
            {
                return CntrHlper.GetMtopApiparams();
            }

            return null;
        }

        public virtual void removeMtopParam(String key)
        {
            try
            {
                CntrHlper.RemoveMtopParam(key);
            }
            catch (Exception e)
            {
                LogMgr.log(1, e.StackTrace);
            }
        }
        public virtual void removeAllMtopParams()
        {
            CntrHlper.RemoveAllMtopParams();
        }

        public virtual bool isNotified()
        {
            return m_notified;
        }


        public virtual int getM_ReqType()
        {
            return m_ReqType;
        }
        private List<IApiRequestListener> m_obsList;

        /// <summary>
        /// A null observer is logged and ignored, and an observer already in the list is not added
        /// twice.
        /// </summary>
        public virtual void registerObserver(IApiRequestListener obs)
        {
            lock (this)
            {
                if (obs == null)
                {
                    LogMgr.log(1, "null search observer");
                    return;
                }
                if (m_obsList == null)
                {
                    m_obsList = new List<IApiRequestListener>();
                }
                if (!m_obsList.Contains(obs))
                {
                    m_obsList.Add(obs);
                }
            }
        }

        public virtual void removeObserver(IApiRequestListener obs)
        {
            lock (this)
            {
                if (m_obsList == null)
                {
                    return;
                }
                m_obsList.Remove(obs);
            }
        }

        public virtual void notifyRequestDone(int reqType, TbResultCode result, String description, Object context, Dictionary<String,Object> auctionResult)
        {
            // Checked before locking; with no observers registered, nothing is called.
            if (m_obsList == null)
            {
                return;
            }
            IApiRequestListener[] obs;
            // Thread Safty: Since observers may be removed from observer
            // list while doing the loop, we should clone a set of observers,
            // while owning the thread lock.
            lock (this)
            {
                obs = new IApiRequestListener[m_obsList.Count];
                m_obsList.CopyTo(obs);
            }
            // An exception from one listener is logged and the loop continues, so the remaining
            // listeners are still called.
            for (int i = 0,j = obs.Length; i < j; i++)
            {
                try
                {
                    IApiRequestListener o = obs[i];
                    o.AsyncRequestCallback(reqType, result, description, context , auctionResult);
                }
                catch (Exception ex)
                {
                    LogMgr.log(1, ex.StackTrace);
                    LogMgr.log(0, "ex:" + ex.Message);
                }
            }
            obs = null;
        }
    }
}
