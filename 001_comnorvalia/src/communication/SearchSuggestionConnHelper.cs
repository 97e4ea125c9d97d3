/*
 * Connector for search suggestions. The constructor sets the request type, host and api name with
 * an unsigned JSON builder, and SyncPaser converts the reply's data.result array into
 * SearchSuggestionItem objects. The result map always carries resultData, a list that stays empty
 * unless parsing succeeded. errCode becomes 0 on success, and RESULT_FAILED on a failed status,
 * missing data, an exception or an unknown reqType. An empty result array also sets Status to
 * RESULT_NOCONTENT.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    /// <summary>
    /// 搜索联想bean
    /// </summary>
    public class SearchSuggestionConnHelper : ConnectorHelper
    {
        /// <summary>
        /// search suggestion connection helper construcutor
        /// </summary>
        public SearchSuggestionConnHelper()
            : base(null)
        {
            this.ReqType = (int)ConnectionManager.netType.GET_SEARCHSUGGESTION;
            this.requestHostUrl = "http://api.mobile-shop.example/rest/api3.do?";
            SetParam("api", "com.norvalia.search.api.getSuggest");
            // SignElementType.NONE builds this request without a signature, unlike the check-token
            // province call.
            this.Builder = new JsonReqBuilder(SignElementType.NONE);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            LogMgr.log((int)LogLevel.INFO, "suggestion back------");
            Dictionary<String, Object> mResultMapData = new Dictionary<String, Object>();

            List<Object> infos = new List<Object>();
            switch (reqType)
            {
                //获取搜索联想
                case (int)ConnectionManager.netType.GET_SEARCHSUGGESTION:
                    {
                        try
                        {
                            JObject objs = (JObject)jsonObj;
                            bool bret = ParseJsonRet(mResultMapData, objs);

                            JToken data = objs.SelectToken("data");

                            if (data != null && bret != false)
                            {
                                mResultMapData["errCode"] = 0;
                                JArray jarry = data.SelectToken("result") as JArray;
                                if(jarry.Count == 0)
                                {
                                    // Status is an extra key set only for an empty array. errCode
                                    // still reads 0, so callers can tell "no suggestions" apart
                                    // from a failure.
                                    mResultMapData["Status"] = TbResultCode.RESULT_NOCONTENT;
                                }
                                for (int j = 0; j < jarry.Count; j++)
                                {
                                    JToken item1 = jarry[j];
                                    SearchSuggestionItem searchSuggestionItem = new SearchSuggestionItem();
                                    // Keywords are HTML-decoded, so an entity such as &amp; in the
                                    // reply becomes &; the count stays a raw string.
                                    searchSuggestionItem.KeyWord = TaoUtils.HtmlDecode(Tools.ToString(item1.SelectToken("keyword")));
                                    searchSuggestionItem.Count = Tools.ToString(item1.SelectToken("count"));
                                    infos.Add(searchSuggestionItem);
                                }
                            }
                            else
                            {
                                mResultMapData["errCode"] = (int)TbResultCode.RESULT_FAILED;
                                // The fallback message is written only when errorinfo holds no
                                // text, so any text ParseJsonRet already put there is kept.
                                if (Tools.IsNullOrEmpty((string)mResultMapData["errorinfo"]))
                                {
                                    mResultMapData["errorinfo"] = "获取搜索联想失败";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMgr.log((int)LogLevel.ERROR, "获取搜索联想:" + ex.ToString());

                            mResultMapData["errCode"] = (int)TbResultCode.RESULT_FAILED;
                        }
                    }
                    break;
                default:
                    mResultMapData["errCode"] = (int)TbResultCode.RESULT_FAILED;
                    break;
            }

            mResultMapData["resultData"] = infos;
            return mResultMapData;
        }
    }

}
