/*
 * Builds the request for logistics information and parses its reply into a single LogisticsItem.
 * The constructor fixes request type 262, the host, the api parameter and the MTOP signing flags.
 * SetPageSizeAndNo turns an offset into a page number. SyncPaser, given the matching 262, fills
 * errCode, pageInfo and a resultData list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class GetLogisticsBriefConnHelper : ConnectorHelper
    {
        private static string PROTOCOL_PARAM_PAGENO = "num";
        public GetLogisticsBriefConnHelper()
            : base(null)
        {
            ReqType = 262;

            this.requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            this.SetParam("api", "mtop.logistic.boughtitemlogistic");

            this.Builder = new JsonReqBuilder(
                                                       SignElementType.MTOP_API_NAME
                                                       | SignElementType.MTOP_DATA);
        }

        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // The page number is one-based and uses integer division: start 20 with len 10 sends
            // num 3. Only the page number is sent, and a len of 0 throws DivideByZeroException.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGENO, (start / len + 1));

        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> rets = new Dictionary<string, object>();
            List<object> dataList = new List<object>();
            try
            {
                if (reqType == 262)
                {
                    JObject jObject = (JObject)jsonObj;
                    // ERRCODE_NOLOG_FAIL is passed to ParseJsonRet as a one-item list. When retf
                    // is false or data is absent, this method sets no errCode itself.
                    bool retf = ParseJsonRet(rets, jObject, new List<string>(new string[] { "ERRCODE_NOLOG_FAIL" }));
                    JToken dataToken = jObject.SelectToken("data");
                    if (dataToken != null)
                    {
                        if (retf)
                        {
                            rets["errCode"] = 0;
                            string pagesize = string.Empty;
                            string totalcount = Tools.ToString(dataToken.SelectToken("total"));
                            string currentPageno = Tools.ToString(dataToken.SelectToken("currentNum"));
                            // pagesize is always empty here, so the second argument is 0. A
                            // missing total gives 1 and a missing currentNum gives 0, while a
                            // non-numeric value makes int.Parse throw into the catch.
                            rets["pageInfo"] = new PageInfo(int.Parse(Tools.IsNullOrEmpty(totalcount) ? "1" : totalcount),
                                                             int.Parse(Tools.IsNullOrEmpty(pagesize) ? "0" : pagesize),
                                                             int.Parse(Tools.IsNullOrEmpty(currentPageno) ? "0" : currentPageno));

                            string logisticData = Tools.ToString(dataToken.SelectToken("logistic"));
                            // The logistic token is turned back into a string and deserialized, so
                            // the list holds at most this one item.
                            LogisticsItem lItem = Newtonsoft.Json.JsonConvert.DeserializeObject<LogisticsItem>(logisticData);
                            dataList.Add(lItem);
                        }

                    }
                }
                else
                {
                    rets["errCode"] = 502;
                }
            }
            catch (System.Exception e1)
            {
                LogMgr.log(LogMgr.TraceLevel.ERROR, e1.StackTrace);
                rets["errCode"] = 502;
            }
            rets["resultData"] = dataList;
            return rets;
        }
    }
}
