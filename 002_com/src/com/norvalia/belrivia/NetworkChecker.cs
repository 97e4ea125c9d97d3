/*
 * Checks the network by sending a config request through one ApiRequest that is created lazily and
 * then reused by every FetchData call. The checker registers itself as observer before each send.
 * It unregisters when a callback arrives with reqType 1, and it hands every callback, of any type,
 * on to the base service.
 */
using System;
using System.Collections.Generic;
using com.norvalia.communication;
using com.norvalia.common;


namespace com.norvalia.belrivia
{
    public class NetworkChecker : BaseService
    {
        ApiRequest m_NetworkCheckReq;
        public TbResultCode FetchData(Object context = null)
        {
            if (m_NetworkCheckReq == null)
            {
                m_NetworkCheckReq = new ApiRequest(new ConfigConnHelper());
            }
            m_NetworkCheckReq.registerObserver(this);
            m_NetworkCheckReq.SendApiRequest(context, 3);
            // The return value is fixed; the real outcome arrives only through
            // AsyncRequestCallback.
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, String description, Object context, Dictionary<string, Object> auctionResult)
        {
            switch (reqType)
            {
                case 1:
                    if (m_NetworkCheckReq != null)
                    {
                        m_NetworkCheckReq.removeObserver(this);
                    }
                    break;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
