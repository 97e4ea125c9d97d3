/*
 * Sets up requests to the getAdsDetailPage API and parses each response into a list of Item
 * objects. SetBusinessParam copies pid, type and both paging values from the parameter object.
 * SetPageSizeAndNo writes only the two paging keys. SyncPaser fills the result with error fields,
 * a PageInfo built from "total", an optional Status flag, and RESULT_DATA. RESULT_DATA is set on
 * every path and may hold an empty list.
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
    public class AdvertiseDetailConnHelper : ConnectorHelper
    {
        private const string PROTOCOL_API_GETADSDETAILPAGE = "com.norvalia.client.api.market.getAdsDetailPage";
        private const string STRING_GETADGROUPLIST_FAIL = "获取广告列表失败";

        private static String PROTOCOL_PARAM_PID = "pid";

        private static String PROTOCOL_PARAM_TYPE = "type";

        /**开始处**/
        private static String PROTOCOL_PARAM_STARTINDEX = "startIndex";

        /**这次一共有多少个**/
        private static String PROTOCOL_PARAM_PAGESIZE = "pageSize";



        public AdvertiseDetailConnHelper()
            : base(null)
        {
            ReqType = (int)RequestType.NEWPIE_ADVERTISEMENTLIST;
            requestHostUrl = PROTOCOL_ITEM_HOST_ABSOLUTE;
            SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_GETADSDETAILPAGE);
            // Requests from this helper carry no signature elements.
            Builder = new JsonReqBuilder(SignElementType.None);
        }

        public override void SetBusinessParam(Object param, ApiRequest apiReq)
        {
            // This direct cast throws if the argument is not an AdsDetailListParam.
            AdsDetailListParam adParam = (AdsDetailListParam)param;
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PID, adParam.m_Pid);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_TYPE, adParam.m_Type);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTINDEX, adParam.m_StartIndex);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE, adParam.m_PageSize);
        }

        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // Writes the same two keys that SetBusinessParam fills from the parameter object.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTINDEX, start);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE, len);
        }

        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> result = new Dictionary<string, Object>();
            List<Object> adList = new List<Object>();
            switch (reqType)
            {
                case (int)RequestType.NEWPIE_ADVERTISEMENTLIST:
                    try
                    {
                        JObject jsonRootObject = (JObject)jsonObj;

                        // ParseJsonRet fills the result with any error fields from the reply and
                        // returns the success flag used below.
                        bool isSuccess = ParseJsonRet(result, jsonRootObject, null);
                        JToken data = jsonRootObject.SelectToken(DATA_KEY);
                        if (data != null && isSuccess != false)
                        {
                            result[ERROR_CODE_STRING] = 0;
                            String total = Tools.ToString(data.SelectToken("total"));
                            // A missing or empty total becomes "1", and a total of "37" gives
                            // PageInfo(0, 37, 0). A non-numeric total makes int.Parse throw, which
                            // the catch below turns into a parser error.
                            result["pageInfo"] =
                                new PageInfo(0, int.Parse(Tools.IsNullOrEmpty(total) ? "1" : total), 0);

                            JArray cardList = data.SelectToken("items") as JArray;

                            // An empty or missing item list sets Status but leaves the error code
                            // at 0, so the result still looks successful, with an empty list.
                            if (null == cardList || cardList.Count == 0)
                                result["Status"] = TbResultCode.RESULTCODE_QUERY_ACK_ERROR; ;

                            for (int i = 0; cardList != null && i < cardList.Count; i++)
                            {
                                JToken jt = cardList[i];
                                String strContentCardList = Tools.ToString(jt.SelectToken("data"));

                                Item auctionAdOnList = JsonConvert.DeserializeObject<Item>(strContentCardList);
                                adList.Add(auctionAdOnList);
                            }
                        }
                        else
                        {
                            // Error code and info already set by ParseJsonRet are kept. Defaults
                            // are written only where those values are empty. Here the code is
                            // stored as the enum, while the catch stores it as an int.
                            if (Tools.IsNullOrEmpty(result[ERROR_CODE_STRING].ToString()))
                            {
                                result[ERROR_CODE_STRING] = TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                            }
                            if (Tools.IsNullOrEmpty((String)result[ERROR_INFO]))
                            {
                                result[ERROR_INFO] = STRING_GETADGROUPLIST_FAIL;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception is logged and reported as a parser error. Items added
                        // before the exception stay in the list.
                        LogMgr.log((int)LogType.COMM_LOG, "获取活动列表:" + e.ToString());
                        result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    }
                    break;
                default:
                    result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    break;
            }
            // Set on every path, so callers always find a list under this key.
            result[RESULT_DATA] = adList;
            return result;
        }
    }
}
