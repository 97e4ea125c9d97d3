/*
 * Subclasses fix their request type and api name through the constructor and add request
 * parameters with SetRequestParam before calling FetchData. FetchData subscribes this object to
 * its ApiRequest and sends it. The reply comes back through AsyncRequestCallback, which
 * unsubscribes, hands resultData to ReadData when the parser produced it, and then defers to
 * BaseBusiness.
 */
using System.Collections.Generic;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.communication;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    /// <summary>
    /// A home-layer business class: one api3 request, whose data object the subclass reads before
    /// the event is raised with the request's id.
    /// </summary>
    public abstract class TmBaseImp : BaseBusiness
    {
        protected readonly ApiRequest m_Req;

        protected TmBaseImp(int reqType, string api)
        {
            m_Req = new ApiRequest(new TmConnHelper(reqType, api));
        }

        public TbResultCode FetchData(object context)
        {
            // Registering before sending lets the reply's callback reach this object.
            m_Req.registerObserver(this);
            m_Req.SendApiRequest(context);
            // The request's outcome arrives only through AsyncRequestCallback; this return value
            // says nothing about it.
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        protected void SetRequestParam(string key, object value)
        {
            m_Req.setMtopApiParams(key, value);
        }

        protected abstract void ReadData(JToken data);

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            m_Req.removeObserver(this);
            // resultData is missing when parsing failed, so ReadData is skipped and the subclass
            // keeps whatever it held before.
            if (auctionResult != null && auctionResult.ContainsKey("resultData"))
            {
                ReadData((JToken)auctionResult["resultData"]);
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
