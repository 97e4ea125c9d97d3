/*
 * Calls the trades.bought.get method and reads from trades_bought_get_response the total trade
 * count and the status of the first trade that has one into a TradesRecordDo. The record is stored
 * under resultData, empty when the response node is missing, when reqType differs or when parsing
 * throws; in the last two cases errCode becomes RESULT_JSON_ERROR.
 */
using System;
using com.norvalia.belrivia;
using com.norvalia.common;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class GetTradesCountConnHelper : ConnectorHelper
    {
        public GetTradesCountConnHelper() : base(null)
        {
            ReqType = (int)ApiRequest.ApiRequestType.My_TradesCount;
            requestHostUrl = "http://gw.api.example/router/rest?";
            // This API is named through a method parameter, not the api and v parameters the cart
            // helpers set.
            SetParam("method", (object)"norvalia.trades.bought.get");
            Builder = new JsonReqBuilder(SignElementType.TTID_APPKEY_USERID_TOP);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            TradesRecordDo pRecord = new TradesRecordDo();

            switch ((ApiRequest.ApiRequestType)reqType)
            {
                case ApiRequest.ApiRequestType.My_TradesCount:
                    {
                        try
                        {
                            JObject jo = (JObject)jsonObj;
                            // errCode is preset to OK, so a reply without
                            // trades_bought_get_response still reports OK with an empty record.
                            result["errCode"] = (int)TbResultCode.RESULT_OK;

                            JToken ja = jo.SelectToken("trades_bought_get_response");
                            if (ja == null)
                            {
                                // This break leaves the switch, so control goes straight to
                                // storing the empty record.
                                break;
                            }
                            string sTotalCount = Tools.ToString(ja.SelectToken("total_results"));
                            if (!Tools.IsNullOrEmpty(sTotalCount))
                            {
                                // long.Parse throws on a non-numeric count, which the catch turns
                                // into RESULT_JSON_ERROR.
                                pRecord.tradeCount = long.Parse(sTotalCount);
                            }

                            // Trades are read only when the count is above zero.
                            if (pRecord.tradeCount > 0)
                            {
                                JToken jt = ja.SelectToken("trades");
                                JArray jArr = jt.SelectToken("trade") as JArray;
                                for (int i = 0; i < jArr.Count; i++)
                                {
                                    JToken jv = jArr[i];

                                    // The loop stops at the first trade with a non-empty status:
                                    // for statuses "", "A", "B" only "A" is used.
                                    string sStatus = Tools.ToString(jv.SelectToken("status"));
                                    if (!Tools.IsNullOrEmpty(sStatus))
                                    {
                                        // Enum.Parse ignores case; a name that TradeStatus does
                                        // not define throws and is reported as RESULT_JSON_ERROR.
                                        pRecord.SetStatus((TradesRecordDo.TradeStatus)Enum.Parse(typeof(TradesRecordDo.TradeStatus), sStatus, true));
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMgr.log(LogMgr.LOG_LEVEL_WARN, ex.StackTrace);
                            result["errCode"] = (int)TbResultCode.RESULT_JSON_ERROR;
                        }
                        break;
                    }
                default:
                    {
                        result["errCode"] = (int)TbResultCode.RESULT_JSON_ERROR;
                        break;
                    }
            }
            result["resultData"] = pRecord;
            return result;
        }
    }
}
