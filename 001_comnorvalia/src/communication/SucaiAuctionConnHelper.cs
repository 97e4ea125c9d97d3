/*
 * Requests a page of items for a user name and tag and turns the reply into item objects with
 * paging data. SetBusinessParam and SetPageSizeAndNo write the query fields into the ApiRequest.
 * SyncPaser reads the response for the matching request type. The result dictionary always gets a
 * resultData list, which is empty when parsing fails or finds no data, along with errCode and, on
 * success, pageInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class SucaiAuctionConnHelper : ConnectorHelper
    {
        static string PROTOCOL_PARAM_USERNAME = "userName";
        static string PROTOCOL_PARAM_TAGNAME = "tagName";
        static string PROTOCOL_PARAM_PAGESIZE = "pageSize";
        static string PROTOCOL_PARAM_CURRENTPAGE = "currentPage";
        public SucaiAuctionConnHelper() : base(null)
        {
            ReqType = (int)BusinessRequestType.GET_SUCAI_AUCTION_REQ;

            this.requestHostUrl = BusinessConfigStr.REQBASEURL;

            this.SetParam("api", "com.norvalia.wireless.sucai.getItems");

            this.Builder = new JsonReqBuilder(SignElementType.key);
        }

        public override void SetBusinessParam(object param, ApiRequest apiReq)
        {
            // The direct cast throws if param is not a SucaiAuctionParam.
            SucaiAuctionParam _param = (SucaiAuctionParam)param;
            apiReq.setMtopApiParams(PROTOCOL_PARAM_USERNAME, _param.m_UserName);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_TAGNAME, _param.m_TagName);
        }
        public override void SetPageSizeAndNo(int start, int len,ApiRequest apiReq)
        {
            // start is an item offset turned into a 1-based page number: start 40 with len 20
            // gives page 3. len must not be zero, since integer division by zero throws.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_CURRENTPAGE, start / len + 1);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE, len);
        }

        public override System.Collections.Generic.Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> _actualResult = new Dictionary<string, object>();

            List<object> data = new List<object>();

            switch (reqType)
            {
                case (int)BusinessRequestType.GET_SUCAI_AUCTION_REQ:
                    {
                        try
                        {
                            JObject root = (JObject)jsonObj;

                            // The extra list passes the message "not find mat data" to
                            // ParseJsonRet; how that message is treated is decided there.
                            bool hasData = ParseJsonRet(_actualResult, root,new List<string>(){"not find mat data"});

                            //数据结构解释
                            JToken jsonData = root.SelectToken("data");

                            if (jsonData != null)
                            {
                                if (hasData)
                                {
                                    // errCode 0 is written only when a data node is present and
                                    // ParseJsonRet reported data.
                                    _actualResult["errCode"] = 0;

                                    string totalItem = Tools.ToString(jsonData.SelectToken("totalItem"));
                                    string totalPage = string.Empty;//码拉松没有提供这个
                                    string curPage = Tools.ToString(jsonData.SelectToken("currentPage"));

                                    // totalPage is always empty here, so the total page count is
                                    // always 1. A missing totalItem or currentPage becomes 0. A
                                    // non-numeric value makes int.Parse throw, and the catch turns
                                    // that into a failure.
                                    _actualResult["pageInfo"] = new PageInfo(int.Parse(Tools.IsNullOrEmpty(totalPage) ? "1" : totalPage), int.Parse(Tools.IsNullOrEmpty(totalItem) ? "0" : totalItem), int.Parse(Tools.IsNullOrEmpty(curPage) ? "0" : curPage));

                                    string itemList = Tools.ToString(jsonData.SelectToken("itemList"));
                                    // The item list is taken as JSON text and deserialized into
                                    // SucaiAuctionItem objects, which are added to data one by
                                    // one.
                                    List<SucaiAuctionItem> items = JsonConvert.DeserializeObject<List<SucaiAuctionItem>>(itemList);
                                    foreach (SucaiAuctionItem obj in items)
                                    {
                                        data.Add(obj);
                                    }
                                }
                            }
                        }
                        catch (Exception innerEx)
                        {
                            // Only the stack trace is logged, not the exception message.
                            LogMgr.log(LogMgr.TAG, innerEx.StackTrace);
                            _actualResult["errCode"] = (int)TbResultCode.RESULT_FAILED;
                        }
                        break;
                    }
                default:
                    _actualResult["errCode"] = (int)TbResultCode.RESULT_FAILED;
                    break;
            }
            _actualResult["resultData"] = data;

            return _actualResult;
        }
    }
}
