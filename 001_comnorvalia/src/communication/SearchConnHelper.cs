/*
 * Builds and parses the item search request. SetBusinessParam copies a SearchParam into the
 * ApiRequest, and SetPageSizeAndNo turns an offset and a length into a page number and size.
 * SyncPaser converts the JSON reply into a list of Item objects plus a PageInfo. Each optional
 * filter is removed before it may be set again. A total of zero returns early with
 * RESULT_SEARCH_NULL. A parse error keeps the items built so far and sets ERR_UNKNOW.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization.Json;
using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.belrivia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class SearchConnHelper : ConnectorHelper
    {
        private const int REQUEST_SEARCH_ITEMS = BusinessRequestType.SEARCH_ITEM_PAGE;
        /// <summary>
        /// Keys written into the ApiRequest by SetBusinessParam and SetPageSizeAndNo.
        /// </summary>
        private static string PROTOCOL_PARAM_KEYWORD = "q";
        private static string PROTOCOL_PARAM_PAGENO = "page";
        private static string PROTOCOL_PARAM_PAGESIZE = "n";
        private static string PROTOCOL_PARAM_SORT = "sort";
        private static string PROTOCOL_PARAM_CATMAP = "catmap";
        private static string PROTOCOL_PARAM_SP = "sp";
        private static string PROTOCOL_PARAM_LOC = "loc";
        private static string PROTOCOL_PARAM_SPUID = "spuid";
        private static string PROTOCOL_PARAM_STARTPRICE = "start_price";
        private static string PROTOCOL_PARAM_ENDPRICE = "end_price";
        private static string PROTOCOL_PARAM_TAB = "user_type";
        private static string PROTOCOL_PARAM_SHIPPING = "shipping";
        private static string PROTOCOL_PARAM_LPTIME = "lptime";
        private static string PROTOCOL_PARAM_COD = "support_cod";

       
        public SearchConnHelper()
            : base(null)
        {
            // One fixed request type, host and PUBLIC-signed builder for every search.
            ReqType = REQUEST_SEARCH_ITEMS;
            this.requestHostUrl = "http://s.m.norvalia.com/search.htm?vm=nw&search_wap_mall=false";
            Builder = new JsonReqBuilder(SignElementType.PUBLIC);
        }

        public override void SetBusinessParam(Object param,ApiRequest apiReq)
        {
            // The cast throws InvalidCastException if param is not a SearchParam.
            SearchParam sParam = (SearchParam)param;

            apiReq.setParam(PROTOCOL_PARAM_KEYWORD, sParam.m_KeyValue);
            apiReq.setParam(PROTOCOL_PARAM_SORT, SearchCriteria.getString(sParam.m_SortType));
            // Keyword, sort, sp and pix are set on every call; the other keys depend on the
            // parameters.
            apiReq.setParam(PROTOCOL_PARAM_SP, 1);

            // Each optional key is removed first and set only when the value is present, so a
            // reused request drops filters that the new search does not have.
            apiReq.removeParam(PROTOCOL_PARAM_CATMAP);
            // An empty category id leaves catmap out; m_cateId must be non-null.
            if (!(sParam.m_cateId.Equals("")))
            {
                apiReq.setParam(PROTOCOL_PARAM_CATMAP, sParam.m_cateId);
            }

            apiReq.removeParam(PROTOCOL_PARAM_LOC);
            // loc is sent only for a non-empty m_Location; a null value would throw on ToUpper.
            if (!(sParam.m_Location.ToUpper().Equals("".ToUpper())))
            {
                apiReq.setParam(PROTOCOL_PARAM_LOC, sParam.m_Location);
            }

            apiReq.removeParam(PROTOCOL_PARAM_STARTPRICE);
            // Negative prices mean no bound, so zero is still sent: m_StartPrice -1 leaves
            // start_price out, while 0 sends start_price 0.
            if (sParam.m_StartPrice >= 0)
            {
                apiReq.setParam(PROTOCOL_PARAM_STARTPRICE, sParam.m_StartPrice);
            }

            apiReq.removeParam(PROTOCOL_PARAM_ENDPRICE);
            if (sParam.m_EndPrice >= 0)
            {
                apiReq.setParam(PROTOCOL_PARAM_ENDPRICE, sParam.m_EndPrice);
            }

            // The picture size always comes from BusinessConfigRes.ListPixSize.
            apiReq.setParam("pix", BusinessConfigRes.ListPixSize);

            apiReq.removeParam(PROTOCOL_PARAM_TAB);
            // m_SearchFlag is a bit set: bit 1 sends user_type 1, bit 2 shipping 2, bit 4 lptime 1
            // and bit 8 support_cod 1. For example, flag 6 sends shipping and lptime only.
            if ((sParam.m_SearchFlag & 1) != 0)
            {
                apiReq.setParam(PROTOCOL_PARAM_TAB, "1");
            }
            apiReq.removeParam(PROTOCOL_PARAM_SHIPPING);
            if ((sParam.m_SearchFlag & 2) != 0)
            {
                apiReq.setParam(PROTOCOL_PARAM_SHIPPING, "2");
            }
            apiReq.removeParam(PROTOCOL_PARAM_LPTIME);
            if ((sParam.m_SearchFlag & 4) != 0)
            {
                apiReq.setParam(PROTOCOL_PARAM_LPTIME, "1");
            }
            apiReq.removeParam(PROTOCOL_PARAM_COD);
            if ((sParam.m_SearchFlag & 8) != 0)
            {
                apiReq.setParam(PROTOCOL_PARAM_COD, "1");
            }
        }

        public override void SetPageSizeAndNo(int start, int len,ApiRequest apiReq)
        {
            // Turns a 0-based offset into a 1-based page number. Start 40 with len 20 gives page
            // 3, and start 45 also gives 3 because integer division rounds down. len 0 throws
            // DivideByZeroException.
            apiReq.setParam(PROTOCOL_PARAM_PAGENO, (start / len) + 1);
            apiReq.setParam(PROTOCOL_PARAM_PAGESIZE, len);
        }
     
        public override Dictionary<string, Object> SyncPaser(Object jsonObj,int reqType)
        {
            //parser            
            Dictionary<string, Object> retMap = new Dictionary<string, Object>();
            List<Object> ListObject = new List<Object>();
            switch (reqType)
            {
                case REQUEST_SEARCH_ITEMS:
                    JObject jb = (JObject)jsonObj;
                    // errCode starts as success; only the catch below replaces it.
                    retMap["errCode"] = IConstValues.NET_SUCCESS;
                    String strCount = Tools.ToString(jb.SelectToken("totalResults"));
                    // Only the exact text '0' takes this path, which returns an all-zero PageInfo,
                    // RESULT_SEARCH_NULL status and an empty list.
                    if ("0".Equals(strCount))
                    {
                        retMap["pageInfo"] = new PageInfo(0,0,0);                      
                        retMap["Status"] = TbResultCode.RESULT_SEARCH_NULL;
                        retMap["resultData"] = ListObject;
                        return retMap;
                    }

                    try
                    {
                        retMap["Status"] = 1;
                        String strPageCount = Tools.ToString(jb.SelectToken("totalPage"));
                        String strCurPage = Tools.ToString(jb.SelectToken("page"));
                        // PageInfo takes total pages, total results and current page, in that
                        // order; missing values fall back to 1, 0 and 0. totalPage '5',
                        // totalResults '98' and page '2' give PageInfo(5, 98, 2).
                        retMap["pageInfo"] = new PageInfo(Int32.Parse(Tools.IsNullOrEmpty(strPageCount) ? "1" : strPageCount),
                                Int32.Parse(Tools.IsNullOrEmpty(strCount) ? "0" : strCount), Int32.Parse(Tools.IsNullOrEmpty(strCurPage) ? "0" : strCurPage));
                       
                        String strPageSize = Tools.ToString(jb.SelectToken("pageSize"));
                        Int32.Parse(Tools.IsNullOrEmpty(strPageSize) ? "1" : strPageSize);

                        // A missing itemsArray makes items null, so Count throws and the catch
                        // sets ERR_UNKNOW with an empty list.
                        JArray items = (JArray)jb.SelectToken("itemsArray");
                        for (int i = 0; i < items.Count; i++)
                        {
                            JToken jt = items[i];
                            // Fields missing from an item keep the Item defaults. Numeric text
                            // that fails to parse throws and stops the loop, and the items already
                            // added stay in the list.
                            Item searchItem = new Item();
                            String strAuctionId = Tools.ToString(jt.SelectToken("item_id"));
                            if (!Tools.IsNullOrEmpty(strAuctionId))
                            {
                                searchItem.AuctionId = strAuctionId;
                            }
                            searchItem.Title = Tools.ToString(jt.SelectToken("title"));
                            // Titles and nicks are HTML-decoded before they are stored.
                            searchItem.Title = TaoUtils.HtmlDecode(searchItem.Title);

                            String strSpuid = Tools.ToString(jt.SelectToken("spuId"));
                            if (!Tools.IsNullOrEmpty(strSpuid))
                            {
                                searchItem.Spuid = Int64.Parse(strSpuid);
                            }

                            String strSoldTotal = Tools.ToString(jt.SelectToken("sold"));
                            if (!Tools.IsNullOrEmpty(strSoldTotal))
                            {
                                searchItem.Biz30day = Int64.Parse(strSoldTotal);
                            }

                            searchItem.Nick = TaoUtils.HtmlDecode(Tools.ToString(jt.SelectToken("nick")));

                            String isB2C = Tools.ToString(jt.SelectToken("isB2c"));
                            // IsB2C is true only when the trimmed text is exactly '1'.
                            if (isB2C.Trim().Equals("1"))
                            {
                                searchItem.IsB2C = true;
                            }
                            else
                            {
                                searchItem.IsB2C = false;
                            }

                            String strFastPostFee = Tools.ToString(jt.SelectToken("fastPostFee"));
                            if (!Tools.IsNullOrEmpty(strFastPostFee))
                            {
                                searchItem.FastPostFee = strFastPostFee;
                            }

                            searchItem.ReservePrice = Tools.ToString(jt.SelectToken("price"));
                            //返点
                            String isInLimitPromotion = Tools.ToString(jt.SelectToken("isInLimitPromotion"));
                            Boolean isShowPriceWithRate = false;
                            if (!Tools.IsNullOrEmpty(isInLimitPromotion))
                            {
                                // Boolean.Parse accepts 'true' or 'false' in any letter case; any
                                // other text throws into the catch.
                                isShowPriceWithRate = Boolean.Parse(isInLimitPromotion);
                            }
                            searchItem.IsLimitProm = isShowPriceWithRate;
                            if (isShowPriceWithRate)
                            {
                                // The priceWithRate text is cut at the first 元, and the part
                                // before it is parsed; for example '12.50元' passes '12.50' to
                                // Str2DoubleParse.
                                searchItem.PriceWithRate = TaoUtils.Str2DoubleParse(Tools.ToString(jt.SelectToken("priceWithRate")).Split(new[]{ '元' })[0]);
                            }
                            String strRatesum = Tools.ToString(jt.SelectToken("ratesum"));
                            if (!Tools.IsNullOrEmpty(strRatesum))
                            {
                                searchItem.Ratesum = Int32.Parse(strRatesum);
                            }

                            searchItem.pic = Tools.ToString(jt.SelectToken("pic_path"));

                            searchItem.Loc = Tools.ToString(jt.SelectToken("location"));

                            String strShopType = Tools.ToString(jt.SelectToken("userType"));
                            if (!Tools.IsNullOrEmpty(strShopType))
                            {
                                searchItem.UserType = Int32.Parse(strShopType);
                            }
                            ListObject.Add(searchItem);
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
            // resultData is set on the normal and default paths; the zero-total path set it before
            // returning.
            retMap["resultData"] = ListObject;
            return retMap;
        }
    }
}
