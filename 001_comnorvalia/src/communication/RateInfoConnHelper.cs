/*
 * Fetches a shop's credit rating for request type 267 and copies the response fields into a
 * ShopRateItem. Fields are read only when the response's result field parses as true. Otherwise
 * errCode becomes RESULT_HTTP_ERROR with a failure message. resultData is set to the item in every
 * branch, so after a failure it holds an item left at its defaults or only partly filled.
 */
using System;
using com.norvalia.common;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows;
using Newtonsoft.Json.Linq;

using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class RateInfoConnHelper : ConnectorHelper
    {
        public RateInfoConnHelper() : base(null)
        {
            ReqType = 267;

            requestHostUrl = "http://wap.mall.example/trade/rate/rate_index.htm?jc=c";
            Builder = new JsonReqBuilder(SignElementType.NoSignature);
        }

        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            ShopRateItem shopRateItem = new ShopRateItem();

            ResultCode = 0;
            switch (reqType)
            {
                case 267:
                    try
                    {
                        JObject o = (JObject)jsonObj;

                        string xValue = Tools.ToString(o.SelectToken("result"));
                        bool Result = false;
                        // A missing or empty result counts as false; text such as True parses
                        // regardless of case.
                        if (!Tools.IsNullOrEmpty(xValue))
                        {
                            Result = bool.Parse(xValue);
                        }
                        if (Result)
                        {
                            res["errCode"] = 0;

                            shopRateItem.Seller = Tools.ToString(o.SelectToken("seller"));
                            string xUserType = Tools.ToString(o.SelectToken("userType"));
                            // Numeric fields are parsed only when present, so absent ones keep the
                            // item's default. Non-numeric text throws and is caught below as an
                            // HTTP error.
                            if (!Tools.IsNullOrEmpty(xUserType))
                            {
                                shopRateItem.UserType = int.Parse(xUserType);
                            }
                            string xRankType = Tools.ToString(o.SelectToken("rankType"));
                            if (!Tools.IsNullOrEmpty(xRankType))
                            {
                                shopRateItem.RankType = int.Parse(xRankType);
                            }
                            string xRankNum = Tools.ToString(o.SelectToken("rankNum"));
                            if (!Tools.IsNullOrEmpty(xRankNum))
                            {
                                shopRateItem.RankNum = int.Parse(xRankNum);
                            }
                            // The rating percentages and scores are kept as strings without
                            // parsing.
                            shopRateItem.GoodRatePercent = Tools.ToString(o.SelectToken("goodratepercent"));
                            shopRateItem.Conform = Tools.ToString(o.SelectToken("conform"));
                            shopRateItem.Attitude = Tools.ToString(o.SelectToken("attitude"));
                            shopRateItem.Speed = Tools.ToString(o.SelectToken("speed"));
                            shopRateItem.RegTime = Tools.ToString(o.SelectToken("regtime"));
                        }
                        else
                        {
                            res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                            res["errorinfo"] = "获取店铺信用失败";
                        }
                    }
                    catch (Exception ex)
                    {
                        LogMgr.log(1, "获取店铺信用:" + ex.ToString());
                        // This overwrites the 0 written above, so a parse failure after result
                        // read as true still reports an error.
                        res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                    }
                    break;
                default:
                    res["errCode"] = (int)TbResultCode.RESULT_HTTP_ERROR;
                    break;
            }
            res["resultData"] = shopRateItem;

            return res;
        }
    }
}
