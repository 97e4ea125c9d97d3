/*
 * Queries the trades a buyer has bought, one page at a time, and parses the reply into TradeItem
 * objects. SetBusinessParam copies fields, paging and optional filters from a GetTradesParam onto
 * the ApiRequest. SetPageSizeAndNo can later replace the paging from an item offset. SyncPaser
 * reads the trades_bought_get_response node, returns paging numbers as a PageInfo under pageInfo
 * and the trades under resultData, and marks a zero total with a Status entry of RESULT_DATA_NULL.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using com.norvalia.belrivia;
using com.norvalia.common;
//交易基本信息
using System;


namespace com.norvalia.communication
{
    /// <summary>
    /// 交易基本api：http://api.norvalia.com/apidoc/api.htm?path=cid:21-apiId:3-docType:1-scopeId:12
    /// </summary>
    public class GetTradesDetailConnHelper : ConnectorHelper
    {
        /// <summary>
        /// Query parameter names used by SetBusinessParam and SetPageSizeAndNo.
        /// </summary>
        static string PROTOCOL_PARAM_FIELDS = "fields";
        static string PROTOCOL_PARAM_STARTTIME = "start_created";
        static string PROTOCOL_PARAM_ENDTIME = "end_created";
        static string PROTOCOL_PARAM_TITLE = "title";
        static string PROTOCOL_PARAM_STATUS = "status";
        static string PROTOCOL_PARAM_SELLERNICK = "seller_nick";
        static string PROTOCOL_PARAM_TYPE = "type";
        static string PROTOCOL_PARAM_PAGENO = "page_no";
        static string PROTOCOL_PARAM_PAGESIZE = "page_size";
        public GetTradesDetailConnHelper()
            : base(null)
        {
            // SyncPaser parses only this request type; any other type gives a format error.
            ReqType = HttpRequestType.REQUEST_TYPE_GET_TRADES_DETAIL_COUNT_NUM;
            requestHostUrl = "http://gw.api.norvalia.com/router/rest?";
            SetParam("method", "norvalia.trades.bought.get");
            Builder = new JsonReqBuilder(SignElementType.APP_SECRET_TYPE_BOTH);
        }
        public override void SetBusinessParam(object param, ApiRequest apiReq)
        {
            // The param must be a GetTradesParam; the direct cast throws otherwise.
            GetTradesParam tradesParam = (GetTradesParam)param;
            apiReq.setParam(PROTOCOL_PARAM_FIELDS, tradesParam.fields);
            apiReq.setParam(PROTOCOL_PARAM_PAGENO, tradesParam.pageNo);
            apiReq.setParam(PROTOCOL_PARAM_PAGESIZE, tradesParam.pageSize);

            //时间范围，用于过滤交易记录

            apiReq.removeParam(PROTOCOL_PARAM_STARTTIME);
            // Each optional filter is first removed and then set only when non-empty. This way a
            // filter from an earlier call on the same ApiRequest does not linger when the new
            // value is empty.
            if (!Tools.IsNullOrEmpty(tradesParam.startCreated))
            {
                apiReq.setParam(PROTOCOL_PARAM_STARTTIME, tradesParam.startCreated);
            }
            apiReq.removeParam(PROTOCOL_PARAM_ENDTIME); 
            if (!Tools.IsNullOrEmpty(tradesParam.endCreated))
            {
                apiReq.setParam(PROTOCOL_PARAM_ENDTIME, tradesParam.endCreated);
            }

            apiReq.removeParam(PROTOCOL_PARAM_TITLE);
            if (!Tools.IsNullOrEmpty(tradesParam.title))
            {
                apiReq.setParam(PROTOCOL_PARAM_TITLE, tradesParam.title);
            }


            apiReq.removeParam(PROTOCOL_PARAM_STATUS);
            // The status filter is sent as the enum name and left out when it equals
            // INVALID_STATUS.
            if (!tradesParam.status.Equals(TradesRecordDo.TradeStatus.INVALID_STATUS))
            {
                apiReq.setParam(PROTOCOL_PARAM_STATUS, tradesParam.status.ToString());
            }


            //卖家昵称
            apiReq.removeParam(PROTOCOL_PARAM_SELLERNICK);
            if (!Tools.IsNullOrEmpty(tradesParam.sellerNick))
            {
                apiReq.setParam(PROTOCOL_PARAM_SELLERNICK, tradesParam.sellerNick);
            }

            //交易类型列表
            apiReq.removeParam(PROTOCOL_PARAM_TYPE);
            if (!Tools.IsNullOrEmpty(tradesParam.type))
            {
                apiReq.setParam(PROTOCOL_PARAM_TYPE, tradesParam.type);
            }
        }


        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // Turns an item offset into a 1-based page number by integer division, so len must be
            // non-zero. Example: start 40 with len 20 gives page 3, and start 45 with len 20 also
            // gives page 3.
            apiReq.setParam(PROTOCOL_PARAM_PAGENO, start / len + 1);
            apiReq.setParam(PROTOCOL_PARAM_PAGESIZE, len);
        }
        public override Dictionary<string, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, Object> uiOutputValue = new Dictionary<string, Object>();
            
            List<Object> subOrders = new List<Object>();
            switch (reqType)
            {
                case HttpRequestType.REQUEST_TYPE_GET_TRADES_DETAIL_COUNT_NUM:

                    JObject token = jsonObj as JObject;
                    // Success is set up front. Only a missing response node or the catch below changes it.
                    uiOutputValue["errCode"] = (int)TbResultCode.RESULT_SUCCESS; 
                    // A reply that is not a JObject, or that lacks the response node, ends as a
                    // format error with an empty resultData.
                    JToken responeToken = token == null ? null : token.SelectToken("trades_bought_get_response");
                    if (responeToken == null)
                    {
                        uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                        break;
                    }
                    
                    string totalResults = Tools.ToString(responeToken.SelectToken("total_results"));
                    // Only the literal string "0" takes this path; an empty total does not.
                    if ("0".Equals(totalResults))
                    {
                        // A zero total returns at once with zeroed paging, an empty list and
                        // Status RESULT_DATA_NULL, while errCode stays success.
                        uiOutputValue["pageInfo"] = new PageInfo(0, 0, 0);
                        uiOutputValue["Status"] = TbResultCode.RESULT_DATA_NULL;
                        uiOutputValue["resultData"] = subOrders;
                        return uiOutputValue;
                    }
                    try
                    {
                        string totalPage = Tools.ToString(responeToken.SelectToken("totalPage"));
                        string page = Tools.ToString(responeToken.SelectToken("page"));
                        // Arguments are total pages, total results and current page. A missing
                        // value counts as 0, and a non-numeric one throws into the catch. Example:
                        // totalPage "5", total_results "93" and page "" give PageInfo(5, 93, 0).
                        uiOutputValue["pageInfo"] = new PageInfo(
                            int.Parse(Tools.IsNullOrEmpty(totalPage) ? "0" : totalPage),
                            int.Parse(Tools.IsNullOrEmpty(totalResults) ? "0" : totalResults),
                            int.Parse(Tools.IsNullOrEmpty(page) ? "0" : page));

                        JToken trades = responeToken.SelectToken("trades");
                        // Without a trades node the list stays empty, errCode stays success, and
                        // pageInfo is already set.
                        if (trades == null)
                        {
                            break;
                        }
                        string strTrade = Tools.ToString(trades.SelectToken("trade"));
                        // The trade array is deserialized into TradeItem objects and copied into
                        // subOrders; if deserialization fails, subOrders stays empty.
                        List<TradeItem> itemList = JsonConvert.DeserializeObject<List<TradeItem>>(strTrade);
                        
                        foreach (TradeItem tradesSearchRo in itemList)
                        {
                            subOrders.Add(tradesSearchRo);
                        }
                        
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogMgr.LOG_LEVEL_ERROR, e.StackTrace);
                        uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    }
                    break;
                default:
                    uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    break;
            }
            // Reached by every path except the zero-total early return, which sets the same key
            // itself.
            uiOutputValue["resultData"] = subOrders;
            return uiOutputValue;
        }
    }
}
