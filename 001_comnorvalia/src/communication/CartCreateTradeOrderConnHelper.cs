/*
 * Sets up the create-cart-order API request and parses its JSON reply into a
 * CartCreateTradeOrderItem. SyncPaser returns a dictionary in which resultData holds the parsed
 * item, or an empty default item when the reply fails, cannot be parsed or has another reqType.
 * errCode and errorinfo come from ParseJsonRet, from the fallbacks below, or become
 * RESULT_JSON_ERROR when parsing throws or reqType is not CREATE_CART_ORDER.
 */
using System;
using com.norvalia.belrivia;
using com.norvalia.common;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace com.norvalia.communication
{

    public class CartCreateTradeOrderConnHelper : ConnectorHelper
    {
        public CartCreateTradeOrderConnHelper()
            : base(null)
        {
            ReqType = (int)ApiRequest.ApiRequestType.CREATE_CART_ORDER;
            requestHostUrl = "http://api.m.example/rest/api3.do?";
            SetParam("api", (object)"com.norvalia.mtop.cart.createCartOrder");
            SetParam("v", (object)"2.0");

            // Requests are built by JsonReqBuilder with the TTID_APPKEY_USERID_TOP signing
            // elements, the same setup as the other cart helpers.
            Builder = new JsonReqBuilder(SignElementType.TTID_APPKEY_USERID_TOP);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            CartCreateTradeOrderItem createTradeOrderInfo = new CartCreateTradeOrderItem();

            switch ((ApiRequest.ApiRequestType)reqType)
            {
                case ApiRequest.ApiRequestType.CREATE_CART_ORDER:
                    {
                        try
                        {
                            JObject jo = (JObject)jsonObj;

                            // ParseJsonRet writes the error fields into result and returns whether
                            // the reply reports success; the order is parsed only when it did and
                            // a data node exists.
                            bool succ = ParseJsonRet(result, jo);
                            JToken jt = jo.SelectToken("data");
                            if (jt != null && succ != false)
                            {
                                result["errCode"] = (int)TbResultCode.RESULT_OK;
                                // The orderIds node is turned back into text and deserialized as
                                // the whole CartCreateTradeOrderItem, so the item comes from that
                                // node, not from all of data.
                                string sOrderIds = Tools.ToString(jt.SelectToken("orderIds"));
                                CartCreateTradeOrderItem item = JsonConvert.DeserializeObject<CartCreateTradeOrderItem>(sOrderIds);
                                // The AlipayUrl read from JSON is replaced by what
                                // TradeOrderImp.AssembleAlipayUrl returns for it.
                                item.AlipayUrl = TradeOrderImp.AssembleAlipayUrl(item.AlipayUrl);
                                createTradeOrderInfo = item;
                            }
                            else
                            {
                                // These fallbacks only fill errCode and errorinfo when
                                // ParseJsonRet left them empty, so its own code and message are
                                // kept.
                                if (Tools.IsNullOrEmpty(result["errCode"].ToString()))
                                {
                                    result["errCode"] = TbResultCode.RESULT_JSON_ERROR;
                                }
                                if (Tools.IsNullOrEmpty((string)result["errorinfo"]))
                                {
                                    result["errorinfo"] = "创建购物车交易订单失败";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // When parsing throws, the exception is logged and resultData still
                            // gets the empty default item.
                            LogMgr.log(LogMgr.LOG_LEVEL_WARN, "创建购物车交易订单:" + ex.ToString());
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
            result["resultData"] = createTradeOrderInfo;

            return result;
        }
    }
}
