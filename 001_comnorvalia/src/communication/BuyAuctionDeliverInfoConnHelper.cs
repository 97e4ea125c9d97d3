/*
 * Sets up a method-signed request to mtop.trade.queryTradeBuy and parses the reply's deliverList
 * into a list of BuyAuctionDeliverItem. The list is returned under RESULT_DATA on every path and
 * is empty whenever parsing stops early.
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
    public class BuyAuctionDeliverInfoConnHelper : ConnectorHelper
    {
        private const string PROTOCOL_API_QUERYTRADEBUY = "mtop.trade.queryTradeBuy";

        public BuyAuctionDeliverInfoConnHelper() : base(null)
        {
            ReqType = (int)RequestType.NEWPIE_TRADE_GET_SELLERDELIVER;
            requestHostUrl = PROTOCOL_ITEM_HOST_ABSOLUTE;
            SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_QUERYTRADEBUY);
            Builder = new JsonReqBuilder(SignElementType.Method);
        }
        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> result = new Dictionary<string, Object>();
            List<BuyAuctionDeliverItem> deliverInfo = new List<BuyAuctionDeliverItem>();
            switch (reqType)
            {
                case (int)RequestType.NEWPIE_TRADE_GET_SELLERDELIVER:
                    try
                    {
                        JObject jsonRootObject = (JObject)jsonObj;
                        // Presetting the code to 0 means a reply that ParseJsonRet leaves
                        // untouched reads as success.
                        result[ERROR_CODE_STRING] = 0;
                        bool isSuccess = ParseJsonRet(result, jsonRootObject, null);
                        JToken data = jsonRootObject.SelectToken(DATA_KEY);
                        // Without data nothing more is parsed, and the error code stays as
                        // ParseJsonRet left it.
                        if (data != null)
                        {
                            if (isSuccess)
                            {
                                result[ERROR_CODE_STRING] = 0;
                                JArray deliverList = data.SelectToken("deliverList") as JArray;
                                if (null == deliverList || deliverList.Count == 0)
                                {
                                    result["Status"] = TbResultCode.RESULTCODE_QUERY_ACK_ERROR; ;
                                    // This break leaves the switch, not just the if, so execution
                                    // resumes at the RESULT_DATA assignment with the empty list.
                                    break;
                                }

                                // Only the first entry's postage is checked. With two entries
                                // where only the first has postage, both are still deserialized.
                                JToken jt = deliverList[0];
                                JArray postAge = jt.SelectToken("postage")as JArray;
                                if (null == postAge || postAge.Count == 0)
                                {
                                    result["Status"] = TbResultCode.RESULTCODE_QUERY_ACK_ERROR; ;
                                    break;
                                }
                                    // The whole deliverList is turned back into text and
                                    // deserialized as a typed list.
                                    string strContentCardList = Tools.ToString(data.SelectToken("deliverList"));
                                    List<BuyAuctionDeliverItem> datadeliverInfo = JsonConvert.DeserializeObject<List<BuyAuctionDeliverItem>>(strContentCardList);
                                    deliverInfo = datadeliverInfo;
                             }
                        }
                    }
                    catch (Exception e)
                    {
                        // Only the stack trace is logged, not the exception message.
                        LogMgr.log((int)LogType.COMM_LOG, e.StackTrace);
                        result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    }
                    break;
                default:
                    result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    break;
            }
            // Set on every path, so callers always get a list, possibly empty.
            result[RESULT_DATA] = deliverInfo;
            return result;
        }
    }
}
