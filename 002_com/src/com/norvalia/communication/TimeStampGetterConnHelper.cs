/*
 * Asks the API host for the server time and reads it back. The constructor fixes the request type,
 * host, api parameter and a JSON request builder. SyncPaser checks the ret array through
 * ParseJsonRet and, only on success with a data object present, takes data.t as a long into
 * resultData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using com.norvalia.common;

using com.norvalia.def;

namespace com.norvalia.communication
{
    public class TimeStampGetterConnHelper : ConnectorHelper
    {
        public TimeStampGetterConnHelper() : base() {
            this.ReqType = (int)ApiRequestType.GET_TIME_STAMP;

            this.requestHostUrl = BaseUrlConfig.apiHost;

            this.SetParam("api", "mtop.common.getTimestamp");

            this.Builder = new JsonBaseReqBuilder();
        }

        public override Dictionary<string,object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
			
			long serverTimeStamp = -1;
            switch (reqType)
            {
                case (int)ApiRequestType.GET_TIME_STAMP:
                    try
                    {   
                        JObject jObj = (JObject)jsonObj;
                        // A reply without a ret array throws inside ParseJsonRet and lands in the
                        // catch below as a net error.
                        Boolean ret = ParseJsonRet(res, jObj);
                        JToken js_data = jObj.SelectToken("data");
                        if (js_data != null)
                        {
                            if(ret){
							    res["errCode"] = (int)TbResultCode.TBR_SUCCESS;
                                JToken jsData = jObj.SelectToken("data");
						        serverTimeStamp =  Tools.ToLong(jsData.SelectToken("t"));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, "获取服务端时间:" + e.ToString());
                        res["errCode"] = (int)TbResultCode.TBR_NET_ERROR;
                    }
                    break;
                default:
                    res["errCode"] = (int)TbResultCode.TBR_NET_ERROR;
                    break;
            }
            // Set on every path; it stays -1 whenever the time was not read, for example on
            // failure, on another reqType, or on a successful reply lacking data.
            res["resultData"] = serverTimeStamp;
            return res;
        }
    }
}
