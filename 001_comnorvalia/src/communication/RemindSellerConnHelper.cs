/*
 * Sets up the connector for the remind-seller-to-ship request and parses its reply into a result
 * dictionary. The constructor fixes the request type, host, API name and a JSON builder using
 * SIGN_ECODE signing. SyncPaser reports success only when ParseJsonRet returns true and the reply
 * has a data token. On failure it keeps any error text already present or writes a default
 * message. Exceptions and unknown request types produce RESULT_PARSE_ERROR.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using com.norvalia.common;

namespace com.norvalia.communication
{
    /// <summary>
    /// 提醒卖家发货
    /// </summary>
    public class RemindSellerConnHelper : ConnectorHelper
    {
        public  RemindSellerConnHelper():base(null)
        {
            ReqType = ReqEvents.LMT_TICK_NOTIFY_DELIVERY;
           

            requestHostUrl = "http://api.mobile.example/rest/api3.do?";

            SetParam("api", "com.norvalia.mtop.trade.notifyDelivery");

            // The builder chosen here decides how the request is assembled and signed.
            this.Builder = new JsonReqBuilder(SignElementType.SIGN_ECODE);
        }

        /// <summary>
        /// 解析返回的数据
        /// </summary>
        /// <param name="jsonObj">json data</param>
        /// <param name="type">请求类型</param>
        /// <returns>返回Dictionary`errCode为TbResultCode, resultData为解析的数据</returns>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {

            Dictionary<string, object> result = new Dictionary<string, object>();

            switch (reqType)
            {
                case ReqEvents.LMT_TICK_NOTIFY_DELIVERY:

                    try
                    {
                        JObject jobj = (JObject)jsonObj;
                        // ParseJsonRet fills the result dictionary. Both its return value and a
                        // present data token are needed for success.
                        bool bRet = ParseJsonRet(result, jobj, null);

                        JToken dataToken = jobj.SelectToken("data");

                        if (dataToken != null && bRet != false)
                        {
                            // errCode is set only on this path; on failure it keeps whatever
                            // ParseJsonRet wrote.
                            result["errCode"] = TbResultCode.RESULT_SUCCESS;
                        }
                        else
                        {
                            // The default text is written only when errorinfo is empty, so a
                            // server-supplied message is kept. If the key is absent, the
                            // Dictionary indexer throws KeyNotFoundException, which the catch
                            // below turns into a parse error.
                            if (Tools.IsNullOrEmpty((string)result["errorinfo"]))
                            {
                                result["errorinfo"] = "提醒卖家发货失败";//提醒卖家发货失败
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception, including a failed cast of jsonObj to JObject, is logged
                        // and reported as RESULT_PARSE_ERROR.
                        LogMgr.log(TaoLog.logLevel.ERROR, "提醒卖家发货:" + e.ToString());
                        result["errCode"] = TbResultCode.RESULT_PARSE_ERROR;
                    }
                    break;

                default:
                    // Any other request type is treated as a parse error without reading the JSON.
                    result["errCode"] = TbResultCode.RESULT_PARSE_ERROR;
                    break;

            }

            return result;
        }
    }
}
