/*
 * Builds the shop item search request and parses its reply into pages of ShopAuctionItem.
 * SetBusinessParam copies a SearchShopAuctionParam into MTOP parameters, and SetPageSizeAndNo adds
 * the paging values. SyncPaser, given request type 206 as set in the constructor, returns errCode,
 * pageInfo, an optional Status and a resultData list. Optional filters are removed before they are
 * set again, so an ApiRequest reused across searches never keeps a filter that the new parameters
 * leave out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;

using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class SearchShopAuctionConnHelper : ConnectorHelper
    {
        private static string PROTOCOL_PARAM_UID = "uid";
        private static string PROTOCOL_PARAM_KEYWORD = "q";
        private static string PROTOCOL_PARAM_PAGENO = "currentPage";
        private static string PROTOCOL_PARAM_PAGESIZE = "pageSize";
        private static string PROTOCOL_PARAM_SORT = "sort";
        private static string PROTOCOL_PARAM_NEWDAYS = "newDays";
        private static string PROTOCOL_PARAM_CATID = "catId";
        private static string PROTOCOL_PARAM_STARTPRICE = "startPrice";
        private static string PROTOCOL_PARAM_ENDPRICE = "endPrice";

        public SearchShopAuctionConnHelper()
            : base(null)
        {
            ReqType = 206;

            this.requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
            this.SetParam("api", "com.norvalia.search.api.getShopItemList");

            // Zero means no SignElementType flags are passed to the builder.
            this.Builder = new JsonReqBuilder(0);
        }

        public override void SetBusinessParam(object param, ApiRequest apiReq)
        {
            // The cast throws for any other parameter type; uid, keyword and sort are always sent.
            SearchShopAuctionParam p = (SearchShopAuctionParam)param;
            //设置登录状态的用户名
            apiReq.setMtopApiParams(PROTOCOL_PARAM_UID, p.m_Uid);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_KEYWORD, p.m_KeyValue);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_SORT, SearchShopAuctionCriteria.getString(p.m_SortType));
            apiReq.removeMtopParam(PROTOCOL_PARAM_NEWDAYS);
            // Comparing the upper-cased text with an empty string only tests that it is non-empty.
            // A null m_NewDays would throw here, and the same holds for m_CatId below.
            if (!p.m_NewDays.ToUpper().Equals(("").ToUpper()))
            {
                apiReq.setMtopApiParams(PROTOCOL_PARAM_NEWDAYS, p.m_NewDays);
            }
            apiReq.removeMtopParam(PROTOCOL_PARAM_CATID);
            if (!p.m_CatId.ToUpper().Equals(("").ToUpper()))
            {
                apiReq.setMtopApiParams(PROTOCOL_PARAM_CATID, p.m_CatId);
            }
            apiReq.removeMtopParam(PROTOCOL_PARAM_STARTPRICE);
            // A negative price leaves that bound out, while 0 is sent: start -1 with end 500 sends
            // only endPrice.
            if (p.m_StartPrice >= 0)
            {
                apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTPRICE, p.m_StartPrice);
            }
            apiReq.removeMtopParam(PROTOCOL_PARAM_ENDPRICE);
            if (p.m_EndPrice >= 0)
            {
                apiReq.setMtopApiParams(PROTOCOL_PARAM_ENDPRICE, p.m_EndPrice);
            }

        }

        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // The offset becomes a one-based page: start 40 with len 20 gives currentPage 3 and
            // pageSize 20. A len of 0 throws DivideByZeroException.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGENO, (start / len + 1));

            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE,
                                    len);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> rets = new Dictionary<string, object>();
            List<object> dataList = new List<object>();
            try
            {
                if (reqType == 206)
                {
                    JObject jObject = (JObject)jsonObj;
                    // null is passed as the extra list here. When retf is false or data is absent,
                    // only resultData is added by this method.
                    bool retf = ParseJsonRet(rets, jObject, null);
                    JToken dataToken = jObject.SelectToken("data");
                    if (dataToken != null)
                    {
                        if (retf)
                        {
                            rets["errCode"] = 0;
                            String totalResults = Tools.ToString(dataToken.SelectToken("totalResults"));
                            String pageNo = String.Empty;
                            String currentPage = String.Empty;
                            // totalResults is parsed directly, so a missing or non-numeric value
                            // throws into the catch and yields 502. currentPage is only read when
                            // the total is positive.
                            if (Int32.Parse(totalResults) > 0 )
                            {
                                currentPage = Tools.ToString(dataToken.SelectToken("currentPage"));
                            }
                            // The first argument is always 0 because pageNo stays empty:
                            // totalResults 35 with currentPage 2 gives PageInfo(0, 35, 2).
                            rets["pageInfo"] = new PageInfo(int.Parse(Tools.IsNullOrEmpty(pageNo) ? "0" : pageNo),
                                int.Parse(Tools.IsNullOrEmpty(totalResults) ? "0" : totalResults),
                                int.Parse(Tools.IsNullOrEmpty(currentPage) ? "0" : currentPage));
                            if (Int32.Parse(totalResults) == 0)
                            {
                                // An empty result is reported as Status 503 while errCode stays 0,
                                // which leaves resultData an empty list.
                                rets["Status"] = 503;
                            }
                            else
                            {
                                String dataListToken = Tools.ToString(dataToken.SelectToken("itemsArray"));
                                // Items are deserialized as ShopAuctionItem and copied one by one
                                // into the object list that is returned as resultData.
                                List<ShopAuctionItem> monList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ShopAuctionItem>>(dataListToken); 
                                foreach (object data in  monList)
                                {
                                    dataList.Add(data);
                                }

                            }
                        }
                    }
                }
                else
                {
                    rets["errCode"] = 502;
                }
            }
            catch (System.Exception e1)
            {
                LogMgr.log(LogMgr.TraceLevel.ERROR, e1.StackTrace);
                rets["errCode"] = 502;
            }
            rets["resultData"] = dataList;
            return rets;
        }
    }
}
