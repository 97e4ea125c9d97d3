/*
 * Requests the client's system configuration through the ConnectorHelper base. The constructor
 * sets request type 1, the host, the api name and the items parameter, and picks a JSON request
 * builder. SyncPaser turns the response into a dictionary, with errCode 0 when ParseJsonRet
 * succeeds and 502 when parsing throws or reqType is not 1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;

namespace com.norvalia.communication
{
    public class ConfigConnHelper : ConnectorHelper
    {
        public ConfigConnHelper()
            : base(null)
        {
            // Type 1 is the only case SyncPaser handles; any other type yields errCode 502.
            ReqType = 1;
            requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";

            SetParam("api", "com.norvalia.client.sys.config");

            SetMtopApiParams("items", "smschannel");

            Builder = new JsonBaseReqBuilder();
        }

        public override Dictionary<String, Object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<String, Object> dic = new Dictionary<String, Object>();
            switch (reqType)
            {
                case 1:
                    try
                    {
                        JObject jsonJsonObject = (JObject)jsonObj;

                        // When ParseJsonRet returns false, this method adds no errCode of its own.
                        bool isOK = ParseJsonRet(dic, jsonJsonObject, null);
                        if (isOK)
                        {
                            dic["errCode"] = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogMgr.log(1, "获取客户端配置:" + ex.ToString());
                        dic["errCode"] = 502;
                    }
                    break;
                default:
                    dic["errCode"] = 502;
                    break;
            }
            return dic;
        }
    }
}
