/*
 * Builds and parses the request for an order's logistics details. The constructor fixes the
 * request type, host, API name and a builder signed with both secret types. SyncPaser deserializes
 * the reply's data node into a LogisticsDetail and always returns it under resultData, as a new
 * empty object when the reply was unusable.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using Newtonsoft.Json;
using com.norvalia.belrivia;
using System;

namespace com.norvalia.communication
{
    public class GetLogisticsDetailConnHelper : ConnectorHelper
    {
        public GetLogisticsDetailConnHelper()
            : base(null)
        {
            ReqType = HttpRequestType.REQUEST_TYPE_GET_LOGISTICS_DETAIL_SEARCH;
            requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            SetParam("api", "mtop.logistic.getlogisticbyorder");
            Builder = new JsonReqBuilder(SignElementType.APP_SECRET_TYPE_BOTH);
        }
        public override Dictionary<string, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, Object> uiOutputValue = new Dictionary<string, Object>();
            LogisticsDetail logisticsDetail = new LogisticsDetail();
            switch (reqType)
            {
                case HttpRequestType.REQUEST_TYPE_GET_LOGISTICS_DETAIL_SEARCH:
                    try
                    {
                        JObject token = jsonObj as JObject;
                        bool ret = ParseJsonRet(uiOutputValue, token);
                        JToken data = token.SelectToken("data");
                        // Success needs a true result from ParseJsonRet and a data node; errCode
                        // is then set to success explicitly.
                        if (null != data && ret)
                        {
                            uiOutputValue["errCode"] = (int)TbResultCode.RESULT_SUCCESS; 
                            string jsonString = Tools.ToString(token.SelectToken("data"));
                            LogisticsDetail logInfo = JsonConvert.DeserializeObject<LogisticsDetail>(jsonString);
                            logisticsDetail = logInfo;
                        }
                        else
                        {
                            // Error code and message are filled in only when ParseJsonRet left
                            // them empty, so a server-supplied error is kept.
                            if (Tools.IsNullOrEmpty(uiOutputValue["errCode"].ToString()))
                            {
                                uiOutputValue["errCode"] = TbResultCode.RESULT_JSON_FORMAT_ERR;
                            }
                            if (Tools.IsNullOrEmpty((String)uiOutputValue["errorinfo"]))
                            {
                                uiOutputValue["errorinfo"] = "获取店铺信息失败";
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        LogMgr.log(LogMgr.LOG_LEVEL_ERROR, exception.StackTrace);
                        // Any exception during parsing, including a failed deserialization, is
                        // reported as a JSON format error.
                        uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    }
                    break;
                default:
                    uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    break;
            }

            // Set on every path, including unknown request types.
            uiOutputValue["resultData"] = logisticsDetail;
            return uiOutputValue;
        }
    }
}
