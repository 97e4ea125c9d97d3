/*
 * Builds and parses cart-changing requests: adding an item, deleting items, changing a quantity
 * and moving an item to favorites. The constructor picks the server api name from the request type
 * and sets a builder that signs all elements. SyncPaser later checks the same stored type, runs
 * ParseJsonRet, and reports success as errCode 0 only when the response has a data node and the
 * parse result is true. ParseJsonRet scans the ret array for known error markers and replaces
 * errCode and errorinfo with the message paired with the matched marker. The parameter classes
 * share AuctionNumId and each adds the fields its operation needs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using Newtonsoft.Json;


namespace com.norvalia.communication
{
    public class ModifyCartParam
    {
        public string AuctionNumId = "";
    }
    public class AddCartParam : ModifyCartParam
    {
        public string Quantity = "";
        public string SkuId = "";
        /// <summary>
        /// FromClient defaults to a fixed client tag; the other fields start empty.
        /// </summary>
        public string FromClient = "wap_wp7";
    }
    public class DelCartParam : ModifyCartParam
    {
        public List<string> CartIds = new List<string>();
    }
    public class UpdateCartCountParam:ModifyCartParam
    {
        public string CartId = "";
        public string Quantity = "";
    }
    public class AddFavCartParam : ModifyCartParam
    {
        public string CartId = "";
    }
}
namespace com.norvalia.communication
{
    public class ModifyCartConnHelper : ConnectorHelper
    {
        /// <summary>
        /// A request type outside the four cart types sets no api parameter, and SyncPaser later
        /// rejects such a type as a parse failure.
        /// </summary>
        public ModifyCartConnHelper(int reqType)
            : base(null)
        {
            base.ReqType = reqType;
            requestHostUrl = "http://api.mobile.example/rest/api3.do?";
            switch (ReqType)
            {
                case BusinessDef.RT_AddItemToCart:
                    SetParam("api", "com.norvalia.mtop.cart.addCart");
                    break;
                case BusinessDef.RT_DelItemFromCart:
                    SetParam("api", "com.norvalia.mtop.cart.deleteCart");
                    break;
                case BusinessDef.RT_UpdateCartCount:
                    SetParam("api", "com.norvalia.mtop.cart.updateCartCount");
                    break;
                case BusinessDef.RT_FavCartItem:
                    SetParam("api", "com.norvalia.mtop.cart.addFavor");
                    break;
            }
            base.Builder = new JsonReqBuilder(SignElementType.SIGNELEMENT_TYPE_ALL);
        }

        /// <summary>
        /// Switches on the stored base.ReqType rather than the reqType argument, so the type given
        /// at construction decides how the reply is parsed.
        /// </summary>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> resultDic = new Dictionary<string, object>();

            // The label names the operation and is used only in the log line and in the fallback
            // error text.
            string resName = "";
            switch (base.ReqType)
            {
                case BusinessDef.RT_AddItemToCart://加入购物车
                    resName = "加入购物车";
                    break;
                case BusinessDef.RT_DelItemFromCart://删除购物车
                    resName = "删除购物车";
                    break;
                case BusinessDef.RT_UpdateCartCount://更新购物车数量
                    resName = "更新购物车数量";
                    break;
                case BusinessDef.RT_FavCartItem://购物车转收藏
                    resName = "购物车转收藏";
                    break;
                default:
                    resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    return resultDic;
            }
            try
            {
                JObject jobj = (JObject)jsonObj;
                bool ret = ParseJsonRet(resultDic, jobj);

                JToken dataToken = jobj.SelectToken("data");
                // Both conditions are needed: a data node with a failing ret, or a passing ret
                // without data, each count as failure.
                if (dataToken != null && ret != false)//data
                {
                    resultDic["errCode"] = 0;
                }
                else
                {
                    // Fills errCode and errorinfo only when ParseJsonRet left them empty, so a
                    // specific message set there is kept; the fallback text is the operation label
                    // plus a failure suffix.
                    if (Tools.IsNullOrEmpty(resultDic["errCode"].ToString()))
                    {
                        resultDic["errCode"] = TbResultCode.RESULT_PARSE_FAILED;
                    }
                    if (Tools.IsNullOrEmpty((string)resultDic["errorinfo"]))
                    {
                        resultDic["errorinfo"] = resName + "失败";
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including a non-JObject input failing the cast, is logged with
                // the operation label and reported as a parse failure.
                LogMgr.log(LOG_TYPE.LOG_USER, resName + ":" + e.ToString());
                resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
            }    
            return resultDic;
        }
         
        //高级异常处理
        protected override bool ParseJsonRet(Dictionary<string, object> res, JObject jsonObj, List<String> emptyDataCodeList = null)
        {
            bool bret = false;
           
            // The base result is returned unchanged; the loop below only rewrites the entries in
            // res.
            bret = base.ParseJsonRet(res, jsonObj, emptyDataCodeList);
           
            JArray jarr = jsonObj.SelectToken("ret") as JArray;
            // Every ret entry is checked and a later match overwrites an earlier one, so the last
            // matching entry decides errCode and errorinfo.
            for (int i = 0; i < jarr.Count; i++)
            {
                string s = jarr[i].ToString();
                // An entry counts as a cart-add error only when it has both the marker and the
                // '::' separator; the inner checks then pick the first matching sub-code, whose
                // array holds the marker at index 0 and the message at index 1.
                if (s.IndexOf(BusinessDef.AddItemToCartError) >= 0 && s.IndexOf("::") >= 0)
                {
                    res["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    if (s.IndexOf(BusinessDef.AddItemToCartError_MaxNum[0]) >= 0)
                    {
                        res["errorinfo"] = BusinessDef.AddItemToCartError_MaxNum[1];
                    }
                    else if (s.IndexOf(BusinessDef.AddItemToCartError_BBuyer[0]) >= 0)
                    {
                        res["errorinfo"] = BusinessDef.AddItemToCartError_BBuyer[1];
                    }
                    else if (s.IndexOf(BusinessDef.AddItemToCartError_BuySelf[0]) >= 0)
                    {
                        res["errorinfo"] = BusinessDef.AddItemToCartError_BuySelf[1];
                    }
                    else if (s.IndexOf(BusinessDef.AddItemToCartError_QuantityLack[0]) >= 0)
                    {
                        res["errorinfo"] = BusinessDef.AddItemToCartError_QuantityLack[1];
                    }
                    else
                    {
                        // An unrecognized sub-code clears errorinfo, which lets SyncPaser supply
                        // its fallback text when it takes the failure branch.
                        res["errorinfo"] = "";
                    }
                }
                else if (s.IndexOf(BusinessDef.AlreadyCollection) >= 0 && s.IndexOf("::") >= 0)
                {
                    res["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    if (s.IndexOf(BusinessDef.AlreadyCollection_AC[0]) >= 0)
                    {
                        res["errorinfo"] = BusinessDef.AlreadyCollection_AC[1];
                    }
                    else
                    {
                        // For any other code of this kind the server text after '::' is shown as
                        // is; e.g. 'X::already there' gives 'already there'.
                        res["errorinfo"] = s.Substring(s.IndexOf("::") + 2);
                    }
                }
                else if (s.IndexOf(BusinessDef.UpdateCartCountError) >= 0 && s.IndexOf("::") >= 0)
                {
                    res["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                    if (s.IndexOf(BusinessDef.UpdateCartCountError_QuantityLack[0]) >= 0)
                    {
                        res["errorinfo"] = BusinessDef.UpdateCartCountError_QuantityLack[1];
                    }
                    else
                    {
                        // Same as above: an unrecognized quantity sub-code leaves errorinfo empty
                        // for SyncPaser's fallback.
                        res["errorinfo"] = "";
                    }
                }
                
            }
            return bret;
        }
    }
}
