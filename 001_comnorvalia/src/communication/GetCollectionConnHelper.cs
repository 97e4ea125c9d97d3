/*
 * Builds and parses requests for a user's favorites, either favorited items or favorited shops,
 * chosen by the request type passed to the constructor. The constructor fixes the host, the api
 * name and one func value per type. SetPageSizeAndNo turns an offset into a page number. SyncPaser
 * turns the JSON reply into a dictionary with errCode, pageInfo, an optional Status and
 * resultData, which holds CollectionAuctionItem or CollectionShopItem objects. The error paths
 * also fill resultData with the list for the request type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;
using com.norvalia.common;

namespace com.norvalia.communication
{
    public class GetCollectionConnHelper:ConnectorHelper
    {
        private static string PROTOCOL_PARAM_STARTPAGE = "page";
        private static string PROTOCOL_PARAM_PAGESIZE = "pageSize";

        public GetCollectionConnHelper(int reqType)
            : base(null)
        {
            ReqType = reqType;
            String url = "http://api.mobile.example/rest/api3.do?";
            requestHostUrl = url;

            SetParam("api", "com.norvalia.client.favorite.manage");


            // A request type other than these two gets no func parameter.
            switch (ReqType)
            {
                case (int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_AUCTIONLIST:
                    SetMtopApiParams("func", "getAuctions");
                    break;
                case (int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_SHOPLIST:
                    SetMtopApiParams("func", "getShops");
                    break;
            }

            Builder = new JsonReqBuilder(SignElementType.SIGNELE_TTID);
        }
        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // Converts the start offset into a 1-based page number. For example, start 40 with len
            // 20 gives page 3, and start 0 gives page 1. A len of zero throws
            // DivideByZeroException.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTPAGE, start / len + 1);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE, len);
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
            List<object> auctionList = null;
            List<object> shopList = null;
            string logMsg = "";
            try
            {
                JObject obj = (JObject)jsonObj;
                bool ret = ParseJsonRet(result, obj);
                // A zeroed page info is set first, so every path returns one.
                result["pageInfo"] = new PageInfo(0, 0, 0);
                // Only the list for the constructor's ReqType is created, and the other stays
                // null. Both switches use the ReqType property, not the reqType parameter.
                switch (ReqType)
                {
                    case (int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_AUCTIONLIST:
                        auctionList = new List<object>();
                        logMsg = ";获取收藏宝贝";
                        break;
                    case (int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_SHOPLIST:
                        shopList = new List<object>();
                        logMsg = ";获取收藏店铺";
                        break;
                }
                JToken dataToken = obj.SelectToken("data");   //data下的信息
                if (dataToken != null)
                {
                    if (ret)
                    {
                        result["errCode"] = TbResultCode.RESULT_OK;

                        //总页数
                        string totalPageStr = Tools.ToString(dataToken.SelectToken("totalPages"));
                        //当前页数
                        string curPage = Tools.ToString(dataToken.SelectToken("currentPage"));
                        //总数
                        string totalResult = Tools.ToString(dataToken.SelectToken("totalResults"));

                        // Each empty field falls back to a default: 1 total page, 0 results, page
                        // 1. For example, totalPages "", totalResults "35" and currentPage "2"
                        // give PageInfo(1, 35, 2).
                        result["pageInfo"] = new PageInfo(
                            Int32.Parse(Tools.IsNullOrEmpty(totalPageStr) ? "1" : totalPageStr),
                            Int32.Parse(Tools.IsNullOrEmpty(totalResult) ? "0" : totalResult),
                            Int32.Parse(Tools.IsNullOrEmpty(curPage) ? "1" : curPage));


                        // If itemArray is missing, the as cast yields null, so reading Count
                        // throws and the catch block reports RESULT_JSON_ERROR.
                        JArray itemArray = dataToken.SelectToken("itemArray") as JArray;

                        //返回列表为空
                        if (itemArray.Count == 0)
                        {
                            // An empty array adds Status RESULT_NODATA but keeps errCode
                            // RESULT_OK. resultData then becomes an empty list.
                            result["Status"] = TbResultCode.RESULT_NODATA;
                        }
                        
                        switch (ReqType)
                        {
                            case (int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_AUCTIONLIST:
                                {
                                    string tmpstr = Tools.ToString(dataToken.SelectToken("itemArray"));
                                    List<CollectionAuctionItem> itemList = JsonConvert.DeserializeObject<List<CollectionAuctionItem>>(tmpstr);
                                    foreach (CollectionAuctionItem item in itemList)
                                    {
                                        auctionList.Add(item);
                                    }

                                    result["resultData"] = auctionList;
                                }
                                break;
                            case (int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_SHOPLIST:
                                {
                                    string tmpstr = Tools.ToString(dataToken.SelectToken("itemArray"));
                                    List<CollectionShopItem> itemList = JsonConvert.DeserializeObject<List<CollectionShopItem>>(tmpstr);
                                    foreach (CollectionShopItem item in itemList)
                                    {
                                        shopList.Add(item);
                                    }
                                    result["resultData"] = shopList;
                                }
                                break;
                            default:
                                break;
                        }
                        // A successful parse returns here.
                        return result;
                    }
                }

                // This is reached when data is missing or ParseJsonRet reported failure. errCode
                // stays as ParseJsonRet left it, and resultData gets the still-empty list; every
                // type other than the item list gets shopList.
                if (ReqType.Equals((int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_AUCTIONLIST))
                {
                    result["resultData"] = auctionList;
                }
                else
                {
                    result["resultData"] = shopList;
                }
            }
            catch (Exception e)
            {
                LogMgr.log((int)ErrorLevelEnum.Error, e.StackTrace);
                result["errCode"] = TbResultCode.RESULT_JSON_ERROR;
                // Any exception in parsing lands here. The step label in logMsg and a failure
                // suffix are appended to whatever errorinfo ParseJsonRet already set.
                if (result.ContainsKey("errorinfo"))
                {
                    result["errorinfo"] = result["errorinfo"] + logMsg + "失败";
                }
                else
                {
                    result["errorinfo"] = logMsg + "失败";
                }

                if (ReqType.Equals((int)NorvaliaReqTypeEnum.REQ_ID_GET_COLLECTION_AUCTIONLIST))
                {
                    result["resultData"] = auctionList;
                }
                else
                {
                    result["resultData"] = shopList;
                }
            }

            return result;
        }
    }
}
