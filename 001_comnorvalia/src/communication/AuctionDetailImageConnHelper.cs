/*
 * Requests the image list for an item detail and parses the reply into a list of URL strings. It
 * does not call ParseJsonRet: errCode is set to success before the data node is checked. The list
 * is returned under the picList key rather than resultData, and it is empty whenever nothing could
 * be read.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using System;

namespace com.norvalia.communication
{
    public class AuctionDetailImageConnHelper : ConnectorHelper
    {
        public AuctionDetailImageConnHelper()
            : base(null)
        {
            ReqType = HttpRequestType.REQUEST_TYPE_AUCTION_DETAIL_IMAGE;
            requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            SetParam("api", "mtop.webthumb.request");
            // Signed with the NULL secret type and sent without a version parameter.
            Builder = new JsonReqBuilder(SignElementType.APP_SECRET_TYPE_NULL); 
        }
        public override Dictionary<string, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, Object> uiOutputValue = new Dictionary<string, Object>();
            List<Object> picList = new List<Object>();
            switch (reqType)
            {
                case HttpRequestType.REQUEST_TYPE_AUCTION_DETAIL_IMAGE:
                    try
                    {
                        JObject token = jsonObj as JObject; 
                        JToken ret = token.SelectToken("ret");
                        // Success is assumed as soon as the reply is a JSON object. Only an
                        // exception or an unknown request type changes errCode to a format error.
                        uiOutputValue["errCode"] = (int)TbResultCode.RESULT_SUCCESS; 
                        JToken data = token.SelectToken("data");
                        if (null!=data)
                        {
                            uiOutputValue["errCode"] = (int)TbResultCode.RESULT_SUCCESS; 
                            JArray pics = data.SelectToken("picList") as JArray;
                            // Each entry of data.picList is converted to a string and kept in
                            // order. A data node without picList throws, and the catch reports
                            // that as a format error.
                            for (int i = 0; i < pics.Count; i++)
                            {
                                string url = Tools.ToString(pics[i]);
                                picList.Add(url);
                            }
                        }
                        else
                        {
                            if (Tools.IsNullOrEmpty(uiOutputValue["errCode"].ToString()))
                            {
                                uiOutputValue["errCode"] = TbResultCode.RESULT_JSON_FORMAT_ERR;
                            }
                            // Supplies a default message when the data node is absent.
                            if (Tools.IsNullOrEmpty((String)uiOutputValue["errorinfo"]))
                            {
                                uiOutputValue["errorinfo"] = "获取商品图文失败";
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        LogMgr.log(LogMgr.LOG_LEVEL_ERROR, exception.StackTrace);
                        uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    }
                    break;
                default:
                    uiOutputValue["errCode"] = (int)TbResultCode.RESULT_JSON_FORMAT_ERR;
                    break;
            }
            // Present on every path, so callers can read picList without checking for the key.
            uiOutputValue["picList"] = picList;
            return uiOutputValue;
        }
    }
}
