using System;
using System.Collections.Generic;
using System.Linq;
using com.norvalia.common;
using com.norvalia.def;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// Base of the SDK core's services (image pool, cache proxy, network check). It receives a
    /// request's callback, turns it into a TBEventArgs and raises HandleTBEvent, as BaseBusiness
    /// does for the business classes.
    /// </summary>
    public abstract class BaseService : IApiRequestListener
    {
        public const string ERROR_CODE_STRING = ProtocolCode.ResultDict_ErrorCode;
        public const string ERROR_INFO = ProtocolCode.ResultDict_ErrorInfo;
        public const string RESULT_DATA = ProtocolCode.ResultDict_ResultData;
        public const string DATA_KEY = ProtocolCode.JsonKey_Data;

        private EventHandler<TBEventArgs> handleTBEvent;

        public event EventHandler<TBEventArgs> HandleTBEvent
        {
            add
            {
                if (handleTBEvent == null || !handleTBEvent.GetInvocationList().Contains(value))
                {
                    handleTBEvent += value;
                }
            }
            remove
            {
                handleTBEvent -= value;
            }
        }

        public void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context)
        {
            AsyncRequestCallback(reqType, resultInt, description, context, new Dictionary<string, object>());
        }

        /// <summary>
        /// An "errCode" in the result overrides the transport's code, and a failing one takes
        /// "errorinfo" as its description; "resultData" becomes the event's data.
        /// </summary>
        public virtual void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> requestResult)
        {
            TBEventArgs tbArg = new TBEventArgs(reqType);
            tbArg.m_Result = resultInt;
            if (requestResult != null)
            {
                if (requestResult.ContainsKey(ERROR_CODE_STRING))
                {
                    tbArg.m_Result = (TbResultCode)requestResult[ERROR_CODE_STRING];
                }
                if (tbArg.m_Result != TbResultCode.TBR_SUCCESS && requestResult.ContainsKey(ERROR_INFO))
                {
                    description = (string)requestResult[ERROR_INFO];
                }
                if (requestResult.ContainsKey(RESULT_DATA))
                {
                    tbArg.m_Data = requestResult[RESULT_DATA];
                }
            }
            tbArg.m_Description = description;
            tbArg.m_Context = context;
            OnHandleTBEvent(tbArg);
        }

        protected virtual void OnHandleTBEvent(TBEventArgs e)
        {
            EventHandler<TBEventArgs> handler = handleTBEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
