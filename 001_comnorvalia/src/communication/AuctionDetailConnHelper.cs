/*
 * Builds and parses the request for one item's detail data. The constructor fixes the request
 * type, host, API name, version and a signing builder. SyncPaser turns the JSON reply into a
 * dictionary whose resultData is always an AuctionDetailItem, empty when the reply could not be
 * used. Its errCode and errorinfo entries describe the outcome.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using com.norvalia.belrivia;
using com.norvalia.common;
using System;

namespace com.norvalia.communication
{
    public class AuctionDetailConnHelper : ConnectorHelper
    {
        public AuctionDetailConnHelper()
            : base((Dictionary<string, object>)null)
        {
            ReqType = HttpRequestType.REQUEST_TYPE_AUCTION_DETAIL_INFO; 

            requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            SetParam("api", "mtop.wdetail.getItemDetail");
            SetParam("v", "2.0");
            Builder = new JsonReqBuilder(SignElementType.APP_SECRET_TYPE_SID);
        }
        /// <summary>
        /// On success errCode stays as ParseJsonRet set it; this method does not overwrite it.
        /// </summary>
        public override Dictionary<string, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, Object> uiOutputValue = new Dictionary<string, Object>();
            AuctionDetailItem auctionDetailItem = new AuctionDetailItem();
            switch (reqType)
            { 
                case HttpRequestType.REQUEST_TYPE_AUCTION_DETAIL_INFO:
                    try
                    {
                        JObject token = jsonObj as JObject;
                        bool ret = ParseJsonRet(uiOutputValue, token);
                        JToken data = token.SelectToken("data");
                        // Success needs both a data node and a true result from ParseJsonRet; if
                        // either is missing, the error branch runs.
                        if (null != data && ret)
                        {
                            string jsonString = Tools.ToString(token.SelectToken("data"));
                            AuctionDetailItem detInfo = JsonConvert.DeserializeObject<AuctionDetailItem>(jsonString);
                            auctionDetailItem = detInfo;
                        }
                        else
                        {
                            // Fills in errCode and a default error message only where ParseJsonRet
                            // left them empty, so a server-provided code and message are kept.
                            if (Tools.IsNullOrEmpty(uiOutputValue["errCode"].ToString()))
                            {
                                uiOutputValue["errCode"] = TbResultCode.RESULT_JSON_FORMAT_ERR;
                            }
                            if (Tools.IsNullOrEmpty((String)uiOutputValue["errorinfo"]))
                            {
                                uiOutputValue["errorinfo"] = "获取宝贝详情失败";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogMgr.LOG_LEVEL_ERROR, "获取宝贝详情:"+e.ToString());
                        // A parse or deserialization failure ends as a JSON format error, with
                        // resultData still the empty item.
                        uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    }
                    break;
                default:
                    uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    break;
            }
            // Set on every path, including errors and unknown request types.
            uiOutputValue["resultData"] = auctionDetailItem;
            return uiOutputValue;
        }
    }
}
