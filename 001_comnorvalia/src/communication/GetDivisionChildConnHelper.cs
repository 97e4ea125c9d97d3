/*
 * Requests the child areas of an administrative division and parses the reply into DivisionItem
 * objects. The constructor fixes the request type, host and api name. SyncPaser reads
 * data.childDivision and always returns resultData as a list, which is empty when the reply fails,
 * has no data or cannot be parsed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;
using com.norvalia.common;

namespace com.norvalia.communication
{
    public class GetDivisionChildConnHelper : ConnectorHelper
    {

        public GetDivisionChildConnHelper()
            : base(null)
        {

            ReqType = (int)NorvaliaReqTypeEnum.REQ_ID_GET_DIVISION_CHILD;
            String url = "http://api.mobile.example/rest/api3.do?";
            requestHostUrl = url;

            SetParam("api", "com.norvalia.mtop.deliver.getDivisionChild");
            Builder = new JsonReqBuilder(SignElementType.SIGNELE_TTID);

        }

        /// <summary>
        /// Builder同步解析接口
        /// </summary>
        /// <param name="jsonObj"></param>
        /// <param name="reqType"></param>
        /// <returns></returns>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<object> ret = new List<object>();
            // This switch uses the reqType parameter. Any other type skips parsing, gets
            // RESULT_JSON_ERROR and still returns the empty list.
            switch (reqType)
            {

                case (int)NorvaliaReqTypeEnum.REQ_ID_GET_DIVISION_CHILD:
                    try
                    {
                        JObject obj = (JObject)jsonObj;
                        bool ret1 = ParseJsonRet(result, obj);
                        JToken dataToken = obj.SelectToken("data");   //data下的信息
                        if (dataToken != null)
                        {
                            if (ret1)
                            {
                                // errCode becomes RESULT_OK only when data exists and ParseJsonRet
                                // succeeded. Otherwise it stays as ParseJsonRet set it.
                                result["errCode"] = TbResultCode.RESULT_OK;
                                string temp = Tools.ToString(dataToken.SelectToken("childDivision"));
                                // The childDivision array maps onto DivisionItem by property name,
                                // and nested children fill DivisionChildList in the same way.
                                List<DivisionItem> divList = JsonConvert.DeserializeObject<List<DivisionItem>>(temp);
                                    foreach (var item in divList)
                                    {
                                        ret.Add(item);
                                    }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log((int)ErrorLevelEnum.Error, e.StackTrace);
                        // A parse failure overrides errCode, and the list added below is still
                        // empty.
                        result["errCode"] = TbResultCode.RESULT_JSON_ERROR;
                    }
                    break;

                default:
                    result["errCode"] = TbResultCode.RESULT_JSON_ERROR;
                    break;
            }
            // resultData is set after the switch, so every path returns the list.
            result["resultData"] = ret;
            return result;
        }
    }
}
