/*
 * Sets up a request to the getConfirmPageUrl API and extracts the "result" string from the reply's
 * data. The string is returned under RESULT_DATA on every path. It is "" when the field is
 * missing, the call failed or parsing threw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polenter.Serialization;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class GetConfirmGoodsUrlConnHelper : ConnectorHelper
    {
        private const string PROTOCOL_API_GETCONFIRMPAGEURL = "com.norvalia.mtop.trade.getConfirmPageUrl";
        private const string STRING_GETCONFIRMGOODS_FAIL = "获取确认收货地址失败";

        public GetConfirmGoodsUrlConnHelper()
            : base(null)
        {
            ReqType = (int)RequestType.NEWPIE_TRADE_GET_CONFIRMGOODURL;
            requestHostUrl = PROTOCOL_ITEM_HOST_ABSOLUTE;
            SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_GETCONFIRMPAGEURL);
            Builder = new JsonReqBuilder(SignElementType.Default);
        }
        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> result = new Dictionary<string, Object>();
            String confirmPageUrl = "";
            switch (reqType)
            {
                case (int)RequestType.NEWPIE_TRADE_GET_CONFIRMGOODURL:
                    try
                    {
                        JObject jsonRootObject = (JObject)jsonObj;
                        // ParseJsonRet writes any error fields from the reply into the result and
                        // returns whether it reported success.
                        bool isSuccess = ParseJsonRet(result, jsonRootObject, null);
                        JToken data = jsonRootObject.SelectToken(DATA_KEY);
                        if (data != null && isSuccess != false)
                        {
                            result[ERROR_CODE_STRING] = 0;
                            // An empty or missing "result" leaves the URL as "" even though the
                            // error code is 0.
                            if (!Tools.IsNullOrEmpty(data.SelectToken("result")))
                                confirmPageUrl = Tools.ToString(data.SelectToken("result"));
                        }
                        else
                        {
                            // Only the message gets a default here. Any error code comes solely
                            // from ParseJsonRet.
                            if (Tools.IsNullOrEmpty((String)result[ERROR_INFO]))
                            {
                                result[ERROR_INFO] = STRING_GETCONFIRMGOODS_FAIL;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception is logged and reported as a parser error, with the URL
                        // left as "".
                        LogMgr.log((int)LogType.COMM_LOG, "获取确认收货地址:" + e.ToString());
                        result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    }
                    break;
                default:
                    result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    break;
            }
            // Always set, so callers can read a string under this key without checking for it.
            result[RESULT_DATA] = confirmPageUrl;
            return result;
        }
    }
}
