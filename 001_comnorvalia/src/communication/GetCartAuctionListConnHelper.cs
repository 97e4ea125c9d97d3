/*
 * Sets up the queryCartList API request and parses data.CartList of the reply into a
 * CartAuctionItem stored under resultData, where CartBusiness reads it after a successful reply.
 * On failure resultData holds an empty CartAuctionItem and errCode and errorinfo carry the error.
 */
using System;
using System.Collections.Generic;

using com.norvalia.belrivia;
using com.norvalia.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class GetCartAuctionListConnHelper : ConnectorHelper
    {
        public GetCartAuctionListConnHelper()
            : base(null)
        {
            ReqType = (int)ApiRequest.ApiRequestType.CART_LIST;
            requestHostUrl = "http://api.m.example/rest/api3.do?";
            SetParam("api", (object)"com.norvalia.mtop.cart.queryCartList");
            SetParam("v", (object)"2.0");

            Builder = new JsonReqBuilder(SignElementType.TTID_APPKEY_USERID_TOP);
        }
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            CartAuctionItem cartAuctionList = new CartAuctionItem();

            // There is no reqType switch here, so every reply this helper gets is parsed as a cart
            // list.
            try
            {
                JObject jo = (JObject)jsonObj;

                //解析错误，错误码，以及错误信息
                bool succ = ParseJsonRet(result, jo);
                JToken jt = jo.SelectToken("data");
                if (jt != null && succ != false)
                {
                    // The CartList node is turned back into text and deserialized as one
                    // CartAuctionItem.
                    string sCartList = Tools.ToString(jt.SelectToken("CartList"));
                    CartAuctionItem item = JsonConvert.DeserializeObject<CartAuctionItem>(sCartList);
                    cartAuctionList = item;
                }
                else
                {
                    // The fallbacks only fill errCode and errorinfo that ParseJsonRet left empty,
                    // keeping its own values otherwise.
                    if (Tools.IsNullOrEmpty(result["errCode"].ToString()))
                    {
                        result["errCode"] = TbResultCode.RESULT_JSON_ERROR;
                    }
                    if (Tools.IsNullOrEmpty((string)result["errorinfo"]))
                    {
                        result["errorinfo"] = "获取购物车列表失败";
                    }
                }
            }
            catch (Exception ex)
            {
                LogMgr.log(LogMgr.LOG_LEVEL_WARN, "获取购物车列表:" + ex.ToString());
                result["errCode"] = (int)TbResultCode.RESULT_JSON_ERROR;
            }

            // Stored whether or not parsing worked, so the key is present on every path that
            // returns.
            result["resultData"] = cartAuctionList;
            return result;
        }
    }
}
