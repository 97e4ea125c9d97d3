using System;
using System.Collections.Generic;

using com.norvalia.belrivia;
using com.norvalia.common;

namespace com.norvalia.communication {
    /// <summary>
    /// Api模式的连接器的管理类
    /// </summary>
    public class ApiConnectorMgr
    {

        private static ApiConnectorMgr m_instance;

        /// <summary>
        /// 当前发出的连接池
        /// </summary>
        private List<ApiConnector> m_ConnectorPool;


        /// <summary>
        /// Private. Use getInstance, which creates the single instance lazily without locking.
        /// </summary>
        private ApiConnectorMgr()
        {
            m_ConnectorPool = new List<ApiConnector>();
        }

        /// <summary>
        /// 关闭所有的连接.
        /// </summary>
        public virtual void shutdown()
        {
            // Cancels the pooled requests and empties the pool, which stays usable afterwards.
            if (m_ConnectorPool != null)
            {
                cancelAllHttpConnect();
                m_ConnectorPool.Clear();
            }
        }
        /// <summary>
        /// 获取当前管理器的唯一实例
        /// </summary>
        public static ApiConnectorMgr getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new ApiConnectorMgr();
            }
            return m_instance;
        }

        /// <summary>
        /// 获取一个新的可用的ApiConnector
        /// </summary>
        public virtual ApiConnector getTransport()
        {
            // Every call adds a new connector. The pool only shrinks through releaseApiConnector.
            ApiConnector connector = new ApiConnector();
            this.m_ConnectorPool.Add(connector);
            LogMgr.info("add apiConn pool size:" + m_ConnectorPool.Count);
            return connector;
        }
        /// <summary>
        /// 取消所有在队列中的Http请求
        /// </summary>
        public virtual void cancelAllHttpConnect() {
            LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "cancle HttpAllConnect");
            // Cancelling a request releases its connector from the pool, so a copy is walked; a
            // connector that is finishing holds no request.
            foreach (ApiConnector transport in m_ConnectorPool.ToArray()) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "ApiConnector, not null");
                if (transport.curReq != null) {
                    transport.curReq.Cancel();
                }
            }
        }

        /// <summary>
        /// 取消所有在队列的Http请求
        /// </summary>
        public virtual void cancelFrontHttpConnect()
        {
            LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "cancle HttpFrontConnect");
            // As in cancelAllHttpConnect, a copy is walked and a finishing connector is skipped.
            foreach (ApiConnector transport in m_ConnectorPool.ToArray())
            {
                // Requests of type REQ_MORE are spared, so paging loads keep running.
                if (transport.curReq != null && transport.curReq.getM_ReqType() != (int)ApiRequestType.REQ_MORE)
                {
                    LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "ApiConnector, not null");
                    transport.curReq.Cancel();
                }
            }
        }

        /// <summary>
        /// 取消所有在队列中的Http请求
        /// </summary>
        public virtual void cancelPicConnect()
        {
            LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "cancle HttpPicConnect");
            // As in cancelAllHttpConnect, a copy is walked and a finishing connector is skipped.
            foreach (ApiConnector transport in m_ConnectorPool.ToArray())
            {
                // Only picture requests are cancelled; data requests keep running.
                if (transport.curReq != null && transport.curReq.getM_ReqType() == ConnectorHelper.BUILDER_REQ_TYPE_IMG)
                {
                    LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "ApiConnector, not null");
                    transport.curReq.Cancel();
                }
            }
        }

        /// <summary>
        /// 从队列中释放一个ApiConnector
        /// </summary>
        public virtual void releaseApiConnector(ApiConnector transport) {
            if (transport != null) {
                // The connector is cancelled even when the pool is already gone.
                transport.cancel();
                if (m_ConnectorPool != null) {
                    m_ConnectorPool.Remove(transport);
                    LogMgr.info("remove apiConn size:" + m_ConnectorPool.Count);
                    transport = null;
                }
            }
            transport = null;
        }

    }
}
