/*
 * Builds the request for a single item's detail and turns its JSON reply into the item's decoded
 * HTML description. The constructor fixes request type 228, the host, the method parameter and the
 * request builder. SyncPaser takes the parsed JObject and checks for the same 228. It returns a
 * dictionary with errCode, an optional errorinfo and, on most paths, resultData holding the HTML
 * text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    /// <summary>
    /// 单个商品消息详情的协议处理器
    /// </summary>
    public class AuctionHtmlDetailConnHelper : ConnectorHelper
    {
        public AuctionHtmlDetailConnHelper()
            : base(null)
        {
            // SyncPaser only parses replies whose reqType matches this value; any other value
            // yields errCode 502.
            this.ReqType = 228;

            this.requestHostUrl = "http://gw.api.norvalia.com/router/rest?";
            this.SetParam("method", "norvalia.item.get");

            // The SignElementType flags are OR-combined, so both the API method and a timestamp
            // are included.
            this.Builder = new JsonReqBuilder(SignElementType.API_METHOD | SignElementType.TIMESTAMP);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> rets = new Dictionary<string, object>();
            string htmlDesc="";
            try
            {
                if (reqType == 228)
                {
                    JObject jObject = (JObject)jsonObj;
                    // Success is set up front, and each failure branch below overwrites it with
                    // 502.
                    rets["errCode"] = 0;
                    if (!Tools.IsNullOrEmpty(jObject.SelectToken("item_get_response")))
                    {
                        JToken jsonItemGetResponse = jObject.SelectToken("item_get_response");
                        if (jsonItemGetResponse != null&&!Tools.IsNullOrEmpty(jsonItemGetResponse.SelectToken("item")))
                        {
                            JToken dataToken = jsonItemGetResponse.SelectToken("item");
                            string html = dataToken == null ? "" : Tools.ToString(dataToken.SelectToken("desc"));
                            if (!Tools.IsNullOrEmpty(html))
                            {
                                // Backslashes are removed first, then HTML entities are decoded: a
                                // desc of &lt;p&gt;a\b becomes <p>ab.
                                htmlDesc = System.Net.HttpUtility.HtmlDecode(html.Replace("\\",""));
                            }
                        }
                        else
                        {
                            // This early return, like the one in the final else, leaves resultData
                            // out of the dictionary, so callers cannot assume that key exists.
                            rets["errCode"] = 502;
                            return rets;
                        }
                        
                    }
                    else if (!Tools.IsNullOrEmpty(jObject.SelectToken("error_response")))
                    {
                        // An error_response reply falls through to the end of the method, so
                        // resultData is still set, to an empty string.
                        rets["errCode"] = 502;
                        JToken jsonItemGetResponse = jObject.SelectToken("error_response");
                        if (jsonItemGetResponse != null && !Tools.IsNullOrEmpty(jsonItemGetResponse.SelectToken("sub_msg")))
                        {
                            // The sub_msg text is preferred, and the fixed message covers a
                            // missing one.
                            rets["errorinfo"] = Tools.ToString(jsonItemGetResponse.SelectToken("sub_msg"));
                        }
                        else
                        {
                            rets["errorinfo"] = "获取详情html失败";
                        }
                    }
                    else
                    {
                         rets["errCode"] = 502;
                        return rets;
                    }
                }
                else
                {
                    rets["errCode"] = 502;
                }
            }
            catch (System.Exception e1)
            {
                // Only the stack trace is logged; resultData is still written afterwards and stays
                // empty, since decoding is the last step that sets it.
                LogMgr.log(LogMgr.TraceLevel.ERROR, e1.StackTrace);
                rets["errCode"] = 502;
            }
            rets["resultData"] = htmlDesc;
            return rets;
        }
     }
}
