/*
 * Defines the trade-buy-info request. TradeBuyInfoParam carries the request fields,
 * TradeBuyInfoConnHelper fixes the API name and a SECRET-signed JSON builder, and SyncPaser
 * deserializes the reply's data object into a TradeBuyInfoItem. UrlInfoItem is a plain pair of url
 * and name strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using com.norvalia.common;
using com.norvalia.belrivia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class TradeBuyInfoParam : BaseParam
    {
        public bool includeDeliver = false;
        public bool includeCheckCode = false;
        public String address="all";//国际化时，传入address为空，传入  area 国家id
        public String quantity = "";//购买的数量
        public String itemId = "";
        public String skuId = "";
        public String tgKey = "";
        /// <summary>
        /// Stores no previous key and leaves PrevParam as it is.
        /// </summary>
        public override void SetPrevKey()
        {

        }

        /// <summary>
        /// Returns false for every argument, even the same object, so two of these params never
        /// compare equal.
        /// </summary>
        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }

    public class TradeBuyInfoConnHelper : ConnectorHelper
    {        
        private const int REQUEST_TRADE_BUYINFO = BusinessRequestType.TRADE_BUY_INFO_REQ;

        public TradeBuyInfoConnHelper()
            : base(null)
        {
            ReqType = REQUEST_TRADE_BUYINFO;
            this.requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            SetParam(PROTOCOL_PARAM_API, "mtop.trade.queryTradeBuy");          
            Builder = new JsonReqBuilder(SignElementType.SECRET);
        }

       
        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, object> retMap = new Dictionary<string, object>();
            // Created first, so resultData holds an empty item and not null when the reply is not
            // a success or parsing fails.
            TradeBuyInfoItem TradeBuyInfoItem1 = new TradeBuyInfoItem(); //创建对象            
            switch (reqType)
            {
                case REQUEST_TRADE_BUYINFO:
                    try
                    {
                        JObject jb = (JObject)jsonObj;
                        // This method sets ERR_UNKNOW only on an exception; a missing data object
                        // or a false ret sets no error here, though ParseJsonRet receives retMap
                        // and may write to it.
                        retMap["errCode"] = IConstValues.NET_SUCCESS;
                        bool retFlag = ParseJsonRet(retMap,jb);
                        JToken data = jb.SelectToken("data");
                        if (data!=null)
                        {
                            if (retFlag)
                            {
                            
                                retMap["errCode"] = IConstValues.NET_SUCCESS;
                                // Selects data again and deserializes its JSON text with Json.NET;
                                // if that throws, the catch runs and the empty item stays as the
                                // result.
                                TradeBuyInfoItem1 = JsonConvert.DeserializeObject<TradeBuyInfoItem>(Tools.ToString(jb.SelectToken("data")));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogLevel.ERROR, e.StackTrace);
                        retMap["errCode"] = IConstValues.ERR_UNKNOW;
                    }
                    break;
                default:
                    retMap["errCode"] = IConstValues.ERR_UNKNOW;
                    break;
            }
            retMap["resultData"] = TradeBuyInfoItem1;
            return retMap;
        }
    }

    #region 用到的类型
    /// <summary>
    /// 图片
    /// </summary>
    public class UrlInfoItem
    {       
        /// <summary>
        /// 图片链接
        /// </summary>
        public String url { set; get; }

        /// <summary>
        /// 图片名称
        /// </summary>
        public String name { set; get; }
    }
    #endregion
}
