/*
 * Configures each home-layer request with its request type, host, the api and version parameters,
 * and an unsigned JSON builder. SyncPaser turns the JSON reply into the dictionary that the
 * request's callback receives. A reply is marked as a success only when ParseJsonRet accepts it
 * and it has a "data" token.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    /// <summary>
    /// Connector helper of the home layer's calls: an api3 request named by its api, whose reply's
    /// "data" object is handed on whole as resultData.
    /// </summary>
    public class TmConnHelper : ConnectorHelper
    {
        public TmConnHelper(int reqType, string api)
        {
            ReqType = reqType;
            requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            SetParam("api", api);
            SetParam("v", "1.0");
            // SignElementType.NONE means no signing elements are added to these requests.
            Builder = new JsonReqBuilder(SignElementType.NONE);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            // When ParseJsonRet returns false or "data" is absent, res holds only what
            // ParseJsonRet itself put into it.
            Dictionary<string, object> res = new Dictionary<string, object>();
            try
            {
                // A reply that is not a JSON object throws here; the catch below turns that into
                // TBR_BAD_RESPONSE_DATA.
                JObject o = (JObject)jsonObj;
                // SelectToken returns null when the reply has no "data" key.
                JToken data = o.SelectToken("data");
                if (ParseJsonRet(res, o) && data != null)
                {
                    res["errCode"] = (int)TbResultCode.TBR_SUCCESS;
                    // TmBaseImp casts this value to JToken and passes it to ReadData.
                    res["resultData"] = data;
                }
            }
            catch (Exception e)
            {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, "home layer reply " + reqType + ": " + e.Message);
                res["errCode"] = (int)TbResultCode.TBR_BAD_RESPONSE_DATA;
            }
            return res;
        }
    }
}
