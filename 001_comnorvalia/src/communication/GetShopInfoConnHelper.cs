/*
 * Requests a shop's details through the mtop.shop.getWapShopInfo api and turns the reply's data
 * object into one ShopInfoItem. SyncPaser always puts a ShopInfoItem into resultData and sets
 * errCode according to the outcome.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;
using com.norvalia.common;
using Newtonsoft.Json;

namespace com.norvalia.communication
{
    public class GetShopInfoConnHelper : ConnectorHelper
    {

        public GetShopInfoConnHelper() 
            : base(null)
        {
            ReqType = (int)NorvaliaReqTypeEnum.REQ_ID_GET_SHOPINFO;
            string url = "http://api.mobile.example/rest/api3.do?";
            requestHostUrl = url;

            SetParam("api", "mtop.shop.getWapShopInfo");
            SetParam("v", "1.0");
            // This helper passes SIGNELE_NONE to its JsonReqBuilder, while the other helpers shown
            // pass SIGNELE_TTID.
            Builder = new JsonReqBuilder(SignElementType.SIGNELE_NONE);
        }
        /// <summary>
        /// Builder同步解析接口
        /// </summary>
        /// <param name="jsonObj"></param>
        /// <param name="reqType"></param>
        /// <returns></returns>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // This default item stays in resultData when the reply fails, the type does not match
            // or parsing throws.
            ShopInfoItem shopInfoItem = new ShopInfoItem();
            switch (reqType)
            {
                case (int)NorvaliaReqTypeEnum.REQ_ID_GET_SHOPINFO:
                    try
                    {
                        JObject obj = (JObject)jsonObj;
                        bool ret = ParseJsonRet(result, obj);
                        JToken dataToken = obj.SelectToken("data");   //data下的信息
                        if (dataToken != null && ret != false)
                        {
                            result["errCode"] = 0;
                            // The whole data object is deserialized as one ShopInfoItem. It is
                            // read again from obj rather than from dataToken.
                            string jsonData = Tools.ToString(obj.SelectToken("data"));
                            ShopInfoItem item = Newtonsoft.Json.JsonConvert.DeserializeObject<ShopInfoItem>(jsonData);
                            shopInfoItem = item;
                        }
                        else
                        {
                            // The server's errCode and errorinfo are kept, and defaults fill in
                            // only when they are empty.
                            if (Tools.IsNullOrEmpty(result["errCode"].ToString()))
                                result["errCode"] = TbResultCode.RESULT_FAILED;
                            if (Tools.IsNullOrEmpty((string)result["errorinfo"]))
                                result["errorinfo"] = "获取店铺信息失败";
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log((int)ErrorLevelEnum.Error, "获取店铺信息:" + e.ToString());
                        // A parse error replaces errCode, and resultData keeps the default item.
                        result["errCode"] = TbResultCode.RESULT_JSON_ERROR;

                    }
                    break;
                default:
                    // Request types other than REQ_ID_GET_SHOPINFO are not parsed and are reported
                    // as RESULT_JSON_ERROR.
                    result["errCode"] = TbResultCode.RESULT_JSON_ERROR;
                    break;
            }
            result["resultData"] = shopInfoItem;
            return result;
        }
    }
}
