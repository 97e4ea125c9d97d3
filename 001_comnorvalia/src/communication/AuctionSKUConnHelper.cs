/*
 * Fetches product SKU data for request type 227 and deserializes the whole JSON response into one
 * AuctionSkuDo. errCode is set to 0 before deserializing. It is overwritten with RESULT_HTTP_ERROR
 * when an exception occurs or the request type does not match, and then resultData holds a new,
 * empty AuctionSkuDo.
 */
using System;
using Newtonsoft.Json;
using com.norvalia.common;
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class AuctionSKUConnHelper : ConnectorHelper
    {
        public AuctionSKUConnHelper()
            : base(null)
        {
            ReqType = 227;

            requestHostUrl = "http://auction1.wap.mall.example/auction/item_detail.htm?ajaxport=1";
            Builder = new JsonReqBuilder(SignElementType.NoSignature);
        }

        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            AuctionSkuDo list = new AuctionSkuDo();
            ResultCode = 0;
            switch (reqType)
            {
                case 227:
                    try
                    {
                        JObject o = (JObject)jsonObj;
                        res["errCode"] = 0;

                        // The response is turned back into text so Json.NET can map the whole
                        // object onto AuctionSkuDo in one step.
                        string result = o.ToString();
                        AuctionSkuDo jobj = JsonConvert.DeserializeObject<AuctionSkuDo>(result);
                        list = jobj;
                    }
                    catch (Exception ex)
                    {
                        LogMgr.log(1, "获取商品SKU:" + ex.ToString());
                        res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                    }
                    break;
                default:
                    res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                    break;
            }
            res["resultData"] = list;


            return res;
        }
    }
}
