/*
 * Defines the input for building a cart order confirmation (cart ids, address id, cart type) and
 * the helper that calls the buildConfirmOrderInfo API and parses its reply into a
 * CartTradeBuyInfoItem. SyncPaser stores the parsed item, or an empty one on failure or another
 * reqType, under resultData, with errCode set to RESULT_JSON_ERROR when parsing throws.
 */
using System;
using com.norvalia.belrivia;
using com.norvalia.common;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace com.norvalia.communication
{
    /// <summary>
    /// 构建购物车确认订单购买所需的相关信息
    /// </summary>
    public class CartTradeBuyInfoParam : BaseParam
    {
        public List<string> CartIds = new List<string>();   //购物车Id
        public string AddressId = "";   //购物车收货地址Id
        /// <summary>
        /// Has no initialiser, so it is 0 unless the caller sets it.
        /// </summary>
        public int CartType;

        public override void SetPrevKey()
        {

        }

        /// <summary>
        /// Returns false for every argument, like the other cart parameter classes.
        /// </summary>
        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }
    /// <summary>
    /// 获取购买交易下单配置信息
    /// </summary>
    public class CartTradeBuyInfoConnHelper : ConnectorHelper
    {
        public CartTradeBuyInfoConnHelper()
            : base(null)
        {
            ReqType = (int)ApiRequest.ApiRequestType.BUILD_CONFIRM_ORDER_INFO;
            requestHostUrl = "http://api.m.example/rest/api3.do?";
            SetParam("api", (object)"com.norvalia.mtop.cart.buildConfirmOrderInfo");
            SetParam("v", (object)"2.0");

            Builder = new JsonReqBuilder(SignElementType.TTID_APPKEY_USERID_TOP);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            CartTradeBuyInfoItem item = new CartTradeBuyInfoItem();

            switch ((ApiRequest.ApiRequestType)reqType)
            {
                case ApiRequest.ApiRequestType.BUILD_CONFIRM_ORDER_INFO:
                    {
                        try
                        {
                            JObject jo = (JObject)jsonObj;
                            // errCode is set to OK before ParseJsonRet, so it stays OK unless that
                            // call overwrites it.
                            result["errCode"] = (int)TbResultCode.RESULT_OK;

                            //解析错误，错误码，以及错误信息
                            bool succ = ParseJsonRet(result, jo);
                            JToken jt = jo.SelectToken("data");
                            // Unlike the other cart helpers there is no fallback error here: when
                            // data is missing or ParseJsonRet reports failure, result keeps what
                            // ParseJsonRet wrote and resultData the empty item.
                            if (jt != null && succ != false)
                            {
                                {
                                    result["errCode"] = (int)TbResultCode.RESULT_OK;
                                    // The confirmOrderInfo node is turned back into text and
                                    // deserialized into CartTradeBuyInfoItem.
                                    string sCartInfo = Tools.ToString(jt.SelectToken("confirmOrderInfo"));
                                    item = JsonConvert.DeserializeObject<CartTradeBuyInfoItem>(sCartInfo);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the stack trace is logged, not the exception message.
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
            result["resultData"] = item;
            return result;
        }
    }
}
