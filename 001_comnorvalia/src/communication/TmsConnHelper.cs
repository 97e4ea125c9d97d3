/*
 * Requests configuration lists from one fixed api and parses them by request type. URL requests
 * read the items array into UrlInfoItem objects and category requests read catList into
 * CategoryItem objects; both add them to one list stored under resultData. That list is present
 * even when parsing failed or the type is unknown. An empty array sets Status to RESULT_NO_DATA
 * while errCode stays 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;
using Newtonsoft.Json;

namespace com.norvalia.communication
{
    public class TmsConnHelper : ConnectorHelper
    {
        public TmsConnHelper(int reqType)
            : base(null)
        {
            base.ReqType = reqType;

            requestHostUrl = "http://api.mobile.example/rest/api3.do?";
            SetParam("api", "com.norvalia.client.getTms");
            SetParam("type", "tms");
            // Every request type falls to default, so every request is built with the null
            // sign-element type.
            switch (ReqType)
            {
                default:
                    base.Builder = new JsonReqBuilder(SignElementType.SIGNELEMENT_TYPE_NULL);
                    break;
            }
        }
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> resultDic = new Dictionary<string, object>();
            List<object> m_pagelist = new List<object>();
            // Uses the reqType argument, not the stored ReqType, so the same helper can parse
            // either kind of list.
            switch (reqType)
            {
                case BusinessDef.RT_GetTmsUrl:
                case HttpRequestType.REQUEST_TYPE_WF_URL:
                    try
                    {
                        JObject jobj = (JObject)jsonObj;
                        JArray jarr = jobj.SelectToken("items") as JArray;


                        // errCode is set to 0 before the array is read; a missing items node makes
                        // jarr null, the Count access throws, and the catch replaces errCode with
                        // the parse-failure code.
                        resultDic["errCode"] = 0;
                        if (jarr.Count == 0)
                        {
                            resultDic["Status"] = TbResultCode.RESULT_NO_DATA;
                        }
                        // The array is turned back into JSON text and deserialized again, mapping
                        // each entry onto UrlInfoItem's properties.
                        String catlist = com.norvalia.common.Tools.ToString(jobj.SelectToken("items"));
                        List<UrlInfoItem> res = JsonConvert.DeserializeObject<List<UrlInfoItem>>(catlist);
                        foreach (UrlInfoItem v in res)
                        {
                            m_pagelist.Add(v);
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LOG_TYPE.LOG_USER, "获取server的URL:" + e.ToString());
                        resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    }
                    break;
                case BusinessDef.RT_GetMainPageCat:
                    try
                    {
                        JObject jobj = (JObject)jsonObj;
                        JArray jarr = jobj.SelectToken("catList") as JArray;


                        resultDic["errCode"] = 0;
                        // Same handling as the URL case, applied to the catList node and
                        // CategoryItem.
                        if (jarr.Count == 0)
                        {
                            resultDic["Status"] = TbResultCode.RESULT_NO_DATA;
                        }
                        String catlist = com.norvalia.common.Tools.ToString(jobj.SelectToken("catList"));
                        List<CategoryItem> res = JsonConvert.DeserializeObject<List<CategoryItem>>(catlist);
                        foreach (CategoryItem v in res)
                        {
                            m_pagelist.Add(v);
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LOG_TYPE.LOG_USER, "获取首页类目:" + e.ToString());
                        resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    }
                    break;
                default:
                    resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    break;
            }
            // resultData is always set, and is empty on failure or an unknown type.
            resultDic["resultData"] = m_pagelist;

            return resultDic;
        }


    }
}
