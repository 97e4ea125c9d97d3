/*
 * Builds the POST request that submits a store-order rating and reads its response.
 * AddCommentForMallParam carries the order id, three shop scores and one entry per rated item, and
 * getArrString turns those entries into JSON array text by hand. The connector helper fixes the
 * request type, host, API name, POST method and JSON request builder. SyncPaser then checks the
 * reply for that request type and reports success or failure under errCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using com.norvalia.common;
using com.norvalia.belrivia;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class AddCommentForMallParam
    {
        public string orderId = "";
        public string serviceQualityScore = "";
        public string saleConsignmentScore = "";
        public string logisticsServiceScore = "";
        public List<orderChild> arr = new List<orderChild>();
        public class orderChild
        {
            public string orderMerchandiseScore = "";
        	public string rateAnnoy = "0";
        	public string key = "";
            public string feedback = "";
        }

        //"[{\"orderMerchandiseScore\":此次交易货物满意度得分,\"rateAnnoy\": 评价是否来自隐藏淘号（买家隐藏淘号用户代购情况下），0：不是匿名评价 1：是匿名评价,\"key\":订单中的商品itemId,\"feedback\":评价内容}]",
        public string getArrString()
        {
            // Entries are joined by commas, and the closing bracket is written after the last one,
            // which the 1-based counter i identifies. Two children give "[{...},{...}]".
            string arraystr = "[";
            int i = 1;
            foreach(orderChild child in arr)
            {
                arraystr += "{";
                arraystr += "\"orderMerchandiseScore\":\"" + child.orderMerchandiseScore + "\",";
                arraystr += "\"rateAnnoy\":\"" + child.rateAnnoy + "\",";
                arraystr += "\"key\":\"" + child.key + "\",";
                // feedback is turned into UTF-8 bytes and then Base64. That output has only
                // letters, digits, '+', '/' and '=', so free text cannot break the surrounding
                // quotes.
                arraystr += "\"feedback\":\"" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(child.feedback));
                arraystr += "\"";

                arraystr += "}";
                if (i != arr.Count)
                    arraystr += ",";
                else
                    arraystr += "]";
                ++i;
            }

            return arraystr;
        }
    }

    public class AddCommentForMallConnHelper : ConnectorHelper
    {
        public AddCommentForMallConnHelper()
            : base(null)
        {
            this.ReqType = (int)BusinessRequestType.ADD_B_AUCTIONCOMMENT_REQ;
            this.requestHostUrl = BusinessConfigStr.REQBASEURL;
            // SyncPaser accepts only the ADD_B_AUCTIONCOMMENT_REQ value that is set as ReqType
            // above.
            this.SetParam("api", "com.norvalia.mtop.trade.rateForMall");
            this.connMethod = "POST";
            this.Builder = new JsonReqBuilder(SignElementType.post);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> _actualResult = new Dictionary<string, object>();

            switch (reqType)
            {
                case (int)BusinessRequestType.ADD_B_AUCTIONCOMMENT_REQ:
                    {
                        try
                        {
                            JObject root = (JObject)jsonObj;
                            bool hasData = this.ParseJsonRet(_actualResult, root, null);
                            //数据结构解释
                            JToken jsonData = root.SelectToken("data");
                            // Success needs both a data node and a true result from ParseJsonRet;
                            // either one alone leads to the failure branch.
                            if ((jsonData != null) && hasData)
                            {
                                _actualResult["errCode"] = (int)com.norvalia.common.TbResultCode.RESULT_OK;
                            }
                            else
                            {
                                // Values already placed in errCode and errorinfo are kept; only
                                // empty ones get the generic failure code and message.
                                if (Tools.IsNullOrEmpty(_actualResult["errCode"].ToString()))
                                {
                                    _actualResult["errCode"] = com.norvalia.common.TbResultCode.RESULT_FAILED;
                                }
                                if (Tools.IsNullOrEmpty((string)_actualResult["errorinfo"]))
                                {
                                    _actualResult["errorinfo"] = "商城评价失败";
                                }
                            }
                        }
                        catch (Exception innerEx)
                        {
                            // Any exception while parsing, including a non-JObject input, is
                            // logged and turned into a failure code instead of reaching the
                            // caller.
                            LogMgr.log(LogMgr.TAG, "商城评价:" + innerEx.ToString());
                            _actualResult["errCode"] = (int)com.norvalia.common.TbResultCode.RESULT_FAILED;
                        }
                        break;
                    }
                // Other request types are not parsed here and always report failure.
                default:
                    _actualResult["errCode"] = (int)com.norvalia.common.TbResultCode.RESULT_FAILED;
                    break;
            }

            return _actualResult;
        }
    }
}
