/*
 * Requests version-update information through one ApiRequest built with UpdateDoConnHelper and
 * keeps the returned UpdateDoItem for GetUpdateDoInfo. FetchData registers this object as observer
 * and sends the request. A successful REQTYPE_UPDATE callback stores the item and raises one
 * event, a failed one goes through BaseBusiness, and other request types are dropped.
 * GetUpdateDoInfo returns null until a successful callback has stored an item.
 */
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    /*
     @class: UpdateDoImp
     @description: 版本更新相关接口
     */
    public class UpdateDoImp : BaseBusiness
    {
        private ApiRequest m_updatedoreq;
        private UpdateDoItem m_update;

        public UpdateDoImp()
        {
            // The field is always null at this point, so a request is always created here.
            if (m_updatedoreq == null)
            {
                m_updatedoreq = new ApiRequest(new UpdateDoConnHelper());
            }
        }

        public void Release()
        {
            m_updatedoreq = null;
        }

        public UpdateDoItem GetUpdateDoInfo()
        {
            return m_update;
        }

        public TbResultCode FetchData(object context = null)
        {
            // Rebuilds the request if Release has dropped it.
            if (m_updatedoreq == null)
            {
                m_updatedoreq = new ApiRequest(new UpdateDoConnHelper());
            }
            m_updatedoreq.registerObserver(this);
            m_updatedoreq.SendApiRequest(null);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            int currType = reqType;
            switch (currType)
            {
                case CommonRes.REQTYPE_UPDATE:
                    {
                        // Success is handled here rather than in the base class so the
                        // UpdateDoItem can be kept; failures get the base class's generic
                        // handling.
                        if (resultInt == TbResultCode.RESULTCODE_SUCCESS)
                        {
                            TBEventArgs tbArg = new TBEventArgs(reqType);
                            if (m_updatedoreq != null)
                            {
                                m_updatedoreq.removeObserver(this);
                                m_updatedoreq.getResponseObj();
                            }

                            Dictionary<string, object> dic = auctionResult;
                            // The response dictionary must hold both "errCode" and an UpdateDoItem
                            // under "resultData", or the indexer or the cast throws.
                            TbResultCode errCode = (TbResultCode)(dic["errCode"]);

                            // Stored even when errCode reports a failure.
                            m_update = (UpdateDoItem)auctionResult["resultData"];
                            // Only a failing errCode is copied into the event; on success m_Result
                            // keeps whatever the TBEventArgs constructor gave it.
                            if (errCode != TbResultCode.RESULTCODE_SUCCESS)
                            {
                                tbArg.m_Result = errCode;
                            }
                            tbArg.m_Description = description;
                            tbArg.m_Context = context;
                            OnHandleTBEvent(tbArg);
                        }
                        else
                        {
                            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
                        }
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }
    }
}
