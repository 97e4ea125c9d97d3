/*
 * Builds and parses the advertisement request for a plate and its area codes. The constructor
 * fixes request type 210, the host, the api name and an unsigned JSON request builder.
 * SetBusinessParam copies the plate code, area codes and type into the API parameters. SyncPaser
 * reads data.items, finds the list keyed by the area codes that were sent, and turns it into
 * AdvertiseItem objects. resultData is set after the switch as that list, empty when nothing was
 * parsed, while errCode, errorinfo or Status describe failures.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.belrivia;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace com.norvalia.communication
{
    public class AdvertiseConnHelper : ConnectorHelper
    {
        private static String ADVERTISE_IN_PARAM_PLATECODE = "PlateCode";
        private static String ADVERTISE_IN_PARAM_AREACODES = "areaCodes";
        private static String ADVERTISE_IN_PARAM_TYPE = "type";
        public AdvertiseConnHelper()
            : base(null)
        {
            // Must match the case label in SyncPaser; any other request type is reported as
            // RESULT_HTTP_ERROR.
            ReqType = 210;
            requestHostUrl = "http://api.m.mall.example/rest/api3.do?";
            SetParam("api", "com.norvalia.client.api.market.getAdsMainPage");
            Builder = new JsonReqBuilder(SignElementType.NoSignature);
        }

        public override void SetBusinessParam(Object param, ApiRequest apiReq)
        {
            AdvertiseParam advertiseParam = (AdvertiseParam)param;
            // The area codes are wrapped in brackets below so they are sent as JSON array text.
            // SyncPaser strips the brackets again to use the codes as a key in the response.
            apiReq.setMtopApiParams(ADVERTISE_IN_PARAM_PLATECODE, advertiseParam.m_PlateCode);   
            //尽量外部提供一个数组。直接传入就可以了
            
            apiReq.setMtopApiParams(ADVERTISE_IN_PARAM_AREACODES, "["+advertiseParam.m_AreaCodes+"]");
            apiReq.setMtopApiParams(ADVERTISE_IN_PARAM_TYPE, advertiseParam.m_Type);
        }

        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            List<object> auctionInfoList = new List<object>();
            ResultCode = 0;
            switch (reqType)
            {
                case 210:
                    try
                    {
                        JObject o = (JObject)jsonObj;

                        // A false return from ParseJsonRet skips item parsing and falls through to
                        // the errorinfo fallback.
                        bool isSuccess = ParseJsonRet(res, o, null);
                        JToken subToken = o.SelectToken("data");
                        if (subToken != null && isSuccess != false)
                        {
                            JToken subTokenItems = subToken.SelectToken("items");
                            if (subTokenItems != null)
                            {
                                res["errCode"] = 0;
                                //连续两次调用后，会获取到index不一致的情况。规避方案是把index 复制过来
                                var areaCodesMtopParam = GetMtopApiParam("areaCodes") as string;
                                var areacodesLength = areaCodesMtopParam.Length;
                                JArray jTokenObj = subTokenItems.SelectToken(areaCodesMtopParam.Substring(1, areacodesLength - 2)) as JArray;
                                // A missing or empty array is not treated as an error: errCode
                                // stays 0 and Status reports that there are no advertisements.
                                if (jTokenObj == null || jTokenObj.Count == 0)
                                {
                                    //status : emptyList
                                    res["Status"] = TbResultCode.RESULT_ADVERTISE_NODATA;
                                }
                                else
                                {
                                    string areaListStr = Tools.ToString(subTokenItems.SelectToken(areaCodesMtopParam.Substring(1, areacodesLength - 2)));
                                    List<AdvertiseItem> list = JsonConvert.DeserializeObject<List<AdvertiseItem>>(areaListStr);
                                    foreach (var item in list)
                                    {
                                        auctionInfoList.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                // When items is absent, an empty errCode falls back to
                                // RESULT_HTTP_ERROR and an empty errorinfo falls back to a default
                                // failure message.
                                if (Tools.IsNullOrEmpty(res["errCode"].ToString()))
                                {
                                    res["errCode"] = TbResultCode.RESULT_HTTP_ERROR;
                                }
                                if (Tools.IsNullOrEmpty((string)res["errorinfo"]))
                                {
                                    res["errorinfo"] = "获取活动列表失败";
                                }
                                break;
                            }
                        }
                        else if (Tools.IsNullOrEmpty((string)res["errorinfo"]))
                        {
                            res["errorinfo"] = "获取活动列表失败";
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogMgr.log(1, "获取活动简介:" + ex.ToString());
                        // Any parse or cast failure is reported as an HTTP error, and resultData
                        // is left as an empty list.
                        res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                    }
                    break;
                default:
                    res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                    break;
            }
            res["resultData"] = auctionInfoList;

            return res;
        }
    }
}
