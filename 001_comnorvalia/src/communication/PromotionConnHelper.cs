/*
 * Sets up a request to getAllPromotion at version 2.0 with default signing. The whole data object
 * of the reply is deserialized into a PromotionItem. RESULT_DATA holds that item, or an empty
 * PromotionItem when the call fails or parsing throws.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.belrivia;
using com.norvalia.communication;
using Polenter.Serialization;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace com.norvalia.communication
{
    public class PromotionConnHelper : ConnectorHelper
    {
        private const string PROTOCOL_API_GETALLPROMOTION = "com.norvalia.mtop.trade.getAllPromotion";
        private const string STRING_GETPROMOTION_FAIL = "获取优惠信息失败";

        public PromotionConnHelper()
            : base(null)
        {
            ReqType = (int)RequestType.NEWPIE_TRADE_GETALLPROMOTION;
            requestHostUrl = PROTOCOL_ITEM_HOST_ABSOLUTE;
            SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_GETALLPROMOTION);
            SetParam(PROTOCOL_PARAM_V, "2.0");
            Builder = new JsonReqBuilder(SignElementType.Default);
        }

        /// <summary>
        /// Unlike the other helpers, this one does not check reqType, so every reply is parsed the
        /// same way.
        /// </summary>
        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> result = new Dictionary<string, Object>();
            // This empty instance is what callers receive on any failure path.
            PromotionItem promotionItem = new PromotionItem();
            try
            {
                JObject jsonRootObject = (JObject)jsonObj;

                bool isSuccess = ParseJsonRet(result, jsonRootObject, null);
                JToken data = jsonRootObject.SelectToken(DATA_KEY);
                if (data != null && isSuccess != false)
                {
                    result[ERROR_CODE_STRING] = 0;
                    // The data token is turned back into text so Json.NET can map it onto
                    // PromotionItem.
                    String jsonString = Tools.ToString(jsonRootObject.SelectToken(DATA_KEY));

                    PromotionItem data_promotionItem = JsonConvert.DeserializeObject<PromotionItem>(jsonString);
                    promotionItem = data_promotionItem;
                }
                else
                {
                    // Error code and info already set by ParseJsonRet are kept. Defaults fill only
                    // empty values.
                    if (Tools.IsNullOrEmpty(result[ERROR_CODE_STRING].ToString()))
                    {
                        result[ERROR_CODE_STRING] = TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    }
                    if (Tools.IsNullOrEmpty((String)result[ERROR_INFO]))
                    {
                        result[ERROR_INFO] = STRING_GETPROMOTION_FAIL;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as a parser error, and the empty
                // PromotionItem is returned.
                LogMgr.log((int)LogType.COMM_LOG, "获取优惠信息:" + e.ToString());
                result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
            }
            // Always set, so callers find a PromotionItem under this key on every path.
            result[RESULT_DATA] = promotionItem;
            return result;
        }
    }
}
