/*
 * Fetches search hot words from a fixed URL and returns them as a list of decoded strings.
 * SyncPaser checks the reply's status through ParseJsonRet and then collects the "key" of each
 * data.searchList entry. "resultData" is always set, and it is an empty list when the request
 * fails.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;

namespace com.norvalia.communication
{
    public class SearchHotWordsConnHelper : ConnectorHelper
    {
        public SearchHotWordsConnHelper()
            : base(null)
        {
            ReqType = ReqType4NorvaliaSkins.SEARCH_HOTWORD;
            requestHostUrl = "http://wap.mobile-shop.example/go/rgn/mobile/searchjson.html";
            Builder = new JsonReqBuilder(SignElementType.VERSION);
        }

        /// <summary>
        /// Returns the host URL unchanged, so no query parameters are appended to this request.
        /// </summary>
        public override string GetRequestFullUrl()
        {
            return requestHostUrl;
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> retDictionary = new Dictionary<string, object>();
            List<object> list = new List<object>();
            switch (reqType)
            {
                case ReqType4NorvaliaSkins.SEARCH_HOTWORD:
                    try
                    {
                        JObject jsonObject = (JObject)jsonObj;
                        // ParseJsonRet fills retDictionary from the reply's status fields and
                        // reports success. The words are read only if it succeeds and a data node
                        // is also present.
                        bool ret = ParseJsonRet(retDictionary, jsonObject);
                        JToken jsondata = jsonObject.SelectToken("data");
                        if (jsondata != null && ret)
                        {
                            retDictionary["errCode"] = TbResultCode.RESULT_SUCCESS;
                            JArray jsonArray = jsondata.SelectToken("searchList") as JArray;
                            // An empty searchList still counts as success, and Status is set to
                            // EMPTY so callers can tell it apart from an error.
                            if (jsonArray.Count == 0)
                            {
                                retDictionary["Status"] = TbResultCode.EMPTY;
                            }
                            for (int i = 0; i < jsonArray.Count; i++)
                            {
                                JToken item = jsonArray[i];
                                // Each key is HTML-decoded, so an entry of "a&amp;b" is returned
                                // as "a&b".
                                string text = TaoUtils.HtmlDecode(Tools.ToString(item.SelectToken("key")));
                                list.Add(text);
                            }
                        }
                        else
                        {
                            retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                            // Keeps any errorinfo that ParseJsonRet already supplied, and falls
                            // back to a fixed message only when that value is empty.
                            if (Tools.IsNullOrEmpty((string)retDictionary["errorinfo"]))
                            {
                                retDictionary["errorinfo"] = "获取搜索热词失败";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogMgr.LOG_LVL_ERR, "获取搜索热词:" + e.ToString());
                        retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                    }
                    break;

                default:
                    retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                    break;
            }

            // Set after the switch so every path returns a list; if an exception hit mid-loop, the
            // list holds the words read before it.
            retDictionary["resultData"] = list;
            return retDictionary;
        }
    }
}
