/*
 * Sends statistics-count HTTP requests and relays their completion to registered
 * HttpRequestObserver objects. A shared instance comes from getInstance, excuseRequest puts the
 * request type and full URL on the connector helper, and SendApiRequest sends the request with
 * three retries. When onSAPICallback runs, notifyHttpRequestDone copies the observer list under a
 * lock and calls each observer in turn.
 */
using System;
using System.Collections.Generic;
using com.norvalia.communication;

namespace com.norvalia.common
{

    public class HttpRequest : ApiRequest, HttpRequestNotifier, SapiCallback
    {
        public HttpRequest(ConnectorHelper connHelper)
        {
            CntrHlper = connHelper;
        }
        private List<HttpRequestObserver> m_obsList;
        private static HttpRequest request;
        public static HttpRequest getInstance(ConnectorHelper connHelper)
        {
            // Only the first connHelper is kept. Later calls return the same instance and ignore
            // their argument.
            if (request == null)
            {
                request = new HttpRequest(connHelper);
            }
            return request;
        }
        public void excuseRequest(String url)
        {
            // The type is stored both here and on the helper. The helper must be a
            // StatisticConnHelper, because the as cast below relies on it. This only prepares the
            // URL; SendApiRequest sends it.
            m_ReqType = (int)NorvaliaReqTypeEnum.REQ_ID_STATISTICS_COUNT;
            CntrHlper.ReqType = m_ReqType;
            StatisticConnHelper connHelp = CntrHlper as StatisticConnHelper;
            connHelp.setFullURL(url);
        }
        /// <summary>
        /// 发送SAPI请求
        /// </summary>
        override public void SendApiRequest(object context=null, int reTryTimes=3)
        {
            // The reTryTimes argument is ignored, and the base class always gets 3.
            base.SendApiRequest(context,3);
        }
        public void setRequestType(int type)
        {
            this.type = type;
        }
        /// <summary>
        /// 通知观察者数据下载完毕
        /// </summary>
        /// <param name="reqType"></param>
        /// <param name="result"></param>
        /// <param name="description"></param>
        /// <param name="context"></param>
        public void notifyHttpRequestDone(int reqType, TbResultCode result, string description, object context)
        {
            if (m_obsList == null)
            {
                return;
            }
            // Calling observers on a copy means one can unregister during its callback without
            // disturbing the loop.
            HttpRequestObserver[] obsArray = new HttpRequestObserver[m_obsList.Count];
            lock (this)
            {
                m_obsList.CopyTo(obsArray);
            }

            /// 不能使用Iterator, 因为在遍历过程中可能会有Observer取消注册
            int count = obsArray.Length;
            for (int i = 0; i < count; i++)
            {
                HttpRequestObserver obs = obsArray[i];
                LogMgr.log((int)ErrorLevelEnum.Notify, "count: " + count + " call notifier o=" + obs.GetHashCode() + " i:" + this.GetHashCode());
                obs.onHttpRequestDone(reqType, result, description, context);
            }

            obsArray = null;
        }
        private  int type;
        /// <summary>
        /// 注册观察者
        /// </summary>
        /// <param name="obs"></param>
        public void registerObserver(HttpRequestObserver obs)
        {
            // A null observer is logged and ignored, and an observer already in the list is not
            // added twice.
            if (obs == null)
            {
                LogMgr.log((int)ErrorLevelEnum.Error, "null  observer");
                return;
            }
            if (m_obsList == null)
            {
                m_obsList = new List<HttpRequestObserver>();
            }
            if (!m_obsList.Contains(obs))
                m_obsList.Add(obs);
            
        }
        /// <summary>
        /// 取消观察者
        /// </summary>
        /// <param name="obs"></param>
        public void removeObserver(HttpRequestObserver obs)
        {
            if (m_obsList == null)
            {
                return;
            }
            m_obsList .Remove(obs);
        }

        /// <summary>
        /// SAPI请求统一回调接口
        /// </summary>
        /// <param name="reqType"></param>
        /// <param name="result"></param>
        /// <param name="description"></param>
        /// <param name="context"></param>
        public override void onSAPICallback(int reqType, TbResultCode result, string description, object context)
        {
            if (result==TbResultCode.RESULT_OK)
            {
                // On success, observers receive the value set by setRequestType as the context. On
                // failure they receive the caller's original context.
                notifyHttpRequestDone(reqType, result, description, type);
            }
            else{
                notifyHttpRequestDone(reqType, result, description, context);
            }
            
        }
    }
}
