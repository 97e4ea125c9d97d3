/*
 * Parses the full trade-info reply into a TradeItem that holds only the seller's mobile, the
 * seller's phone and the payment number. The constructor fixes the request type, the gateway host,
 * the method name and a JSON builder signed with APP_ID.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;
using SybeRo.com.norvalia.belrivia.DataObject;

namespace com.norvalia.communication
{
    public class GetTradeFullInfoConnHelper : ConnectorHelper 
    {
        public GetTradeFullInfoConnHelper() : base(null)
        {
            this.ReqType= TaoApiRequestType.TAOAPITYPE_GETTRADEFULLINFO;
            this.requestHostUrl = "http://gw.api.market.example/router/rest?";
            SetParam("method", "norvalia.trade.fullinfo.get");
            Builder = new JsonReqBuilder(SignElementType.APP_ID);

        }

        public override Dictionary<String, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> paserDict = new Dictionary<string, object>();
            // Created before the switch so that resultData is never null.
            TradeItem item = new TradeItem();

            switch (reqType)
            {

                case TaoApiRequestType.TAOAPITYPE_GETTRADEFULLINFO:
                    {
                        try
						{
							JObject json = (JObject)jsonObj;

                            // SUCCESS is written first and replaced with DATA_PARSER_ERROR if any
                            // step below throws. A missing response or trade node makes the next
                            // SelectToken call throw.
                            paserDict["errCode"] = TbErrorCode.SUCCESS;
                            JToken responseTrade = json.SelectToken("trade_fullinfo_get_response");
                            JToken tradeObj = responseTrade.SelectToken("trade");

                            item.SellerMobile = Tools.ToString(tradeObj.SelectToken("seller_mobile"));
                            item.SellerPhone = Tools.ToString(tradeObj.SelectToken("seller_phone"));
							item.AlipayNo = Tools.ToString(tradeObj.SelectToken("alipay_no"));
						}
						catch (Exception e)
						{
							LogMgr.log(LogMgr.LOG_ERROR, e.StackTrace);
							paserDict["errCode"] = TbErrorCode.DATA_PARSER_ERROR;
                        }
                        break;
                    }

                default:
                    {
                        paserDict["errCode"] = TbErrorCode.DATA_PARSER_ERROR;
                        break;   
                    }
            }

            // The TradeItem is returned on every path. After a failure it holds whatever fields
            // were read before the error, or none.
            paserDict["resultData"] = item;
            return paserDict;
        }
    }
}
