/*
 * Builds and parses requests for one REST API that covers five operations: listing channels,
 * listing the items in a channel, listing the user's starred items, and starring or unstarring an
 * item. The reqType given to the constructor picks the remote method name and the signing mode.
 * SetBusinessParam and SetPageSizeAndNo then add per-call parameters, and SyncPaser branches on
 * the same ReqType to shape the reply. Each reply with a known ReqType is returned with "errCode"
 * and with "resultData" as a list. Successful list replies whose result is non-empty also carry
 * "pageInfo".
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class SelfdomConnHelper : ConnectorHelper
    {
        /// <summary>
        /// Wire names of the remote method's parameters; the four paging names are sent only by
        /// SetPageSizeAndNo.
        /// </summary>
        private static string PROTOCOL_PARAM_CHANNELCODE = "channelCode";
        private static string PROTOCOL_PARAM_ITEMID = "itemId";
        private static string PROTOCOL_PARAM_STARTINDEX = "pageNo";
        private static string PROTOCOL_PARAM_PAGESIZE = "pageSize";
        private static string PROTOCOL_PARAM_REFRESHNO = "refreshNo";
        private static string PROTOCOL_PARAM_REFRESHSIZE = "refreshSize";

        /// <summary>
        /// An unknown reqType sets neither the method parameter nor Builder here, and SyncPaser
        /// returns only an error errCode for it.
        /// </summary>
        public SelfdomConnHelper(int reqType)
            : base(null)
        {
            ReqType = reqType;
            requestHostUrl = "http://api.mobile-shop.example/rest/api3.do?";
            // All five operations share this api name; the remote method is chosen per case below.
            SetParam("api", "com.norvalia.wap.rest2.wo");
            switch (ReqType)
            {
                case ReqType4ItemHot.SELFDOM_GET_CHANNEL:
                    SetMtopApiParams("method", "queryChannelList");
                    // Only the channel list signs with the VERSION mode; the other four operations
                    // use EXCLUDEVALUE_TYPE.
                    Builder = new JsonReqBuilder(SignElementType.VERSION);
                    break;
                case ReqType4ItemHot.SELFDOM_GET_CHANNEL_PRODUCT:
                    SetMtopApiParams("method", "queryItemListByChannel");
                    Builder = new JsonReqBuilder(SignElementType.EXCLUDEVALUE_TYPE);
                    break;
                case ReqType4ItemHot.SELFDOM_GET_STAR_ATTEN:
                    SetMtopApiParams("method", "queryItemListByUser");
                    Builder = new JsonReqBuilder(SignElementType.EXCLUDEVALUE_TYPE);
                    break;
                case ReqType4ItemHot.SELFDOM_SET_STAR_ATTEN:
                    SetMtopApiParams("method", "addItemById");
                    Builder = new JsonReqBuilder(SignElementType.EXCLUDEVALUE_TYPE);
                    break;
                case ReqType4ItemHot.SELFDOM_DEL_STAR_ATTEN:
                    SetMtopApiParams("method", "deleteItemById");
                    Builder = new JsonReqBuilder(SignElementType.EXCLUDEVALUE_TYPE);
                    break;
            }
        }
        /// <summary>
        /// Adds the one parameter needed by the channel item query, star or unstar. A param of the
        /// wrong type returns without setting anything. The channel list and the starred list get
        /// no business parameter here.
        /// </summary>
        public override void SetBusinessParam(object param, ApiRequest apiReq)
        {
            switch (ReqType)
            {
                case ReqType4ItemHot.SELFDOM_GET_CHANNEL_PRODUCT:
                    GetAuctionByChannelParam temp0 = param as GetAuctionByChannelParam;
                    if (temp0 == null)
                        return;
                    SetMtopApiParams(PROTOCOL_PARAM_CHANNELCODE, temp0.ChannelCode);
                    break;
                case ReqType4ItemHot.SELFDOM_SET_STAR_ATTEN:
                    AddAuctionAttentionParam temp1 = param as AddAuctionAttentionParam;
                    if (temp1 == null)
                        return;
                    SetMtopApiParams(PROTOCOL_PARAM_ITEMID, temp1.ItemId);
                    break;
                case ReqType4ItemHot.SELFDOM_DEL_STAR_ATTEN:
                    DelAuctionAttentionParam temp2 = param as DelAuctionAttentionParam;
                    if (temp2 == null)
                        return ;
                    SetMtopApiParams(PROTOCOL_PARAM_ITEMID, temp2.ItemId);
                    break;
            }
        }
        /// <summary>
        /// 设置分页参数
        /// </summary>
        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // The channel list is not paged, so it gets no paging parameters.
            if (apiReq.CntrHlper.ReqType==ReqType4ItemHot.SELFDOM_GET_CHANNEL)
                return;
            // Paging goes through refreshNo and refreshSize, while pageNo stays at 1 and pageSize
            // at long.MaxValue. For start 40 and len 20, refreshNo is 40 / 20 + 1 = 3. A len of
            // zero would throw on the division.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTINDEX,1);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE,long.MaxValue);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_REFRESHNO, start / len + 1);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_REFRESHSIZE, len);
        }
        /// <summary>
        /// Branches on the ReqType set in the constructor and ignores the reqType argument.
        /// </summary>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> retDictionary = new Dictionary<string, object>();
            List<object> list = new List<object>();
            string action = "";

            // The action text is used only in the fallback errorinfo built near the end.
            switch (ReqType)
            {
                case ReqType4ItemHot.SELFDOM_GET_CHANNEL:
                    action = "查找全部可用频道列表";
                    break;
                case ReqType4ItemHot.SELFDOM_GET_CHANNEL_PRODUCT:
                    action = "分页查找频道下的商品列表";
                    break;
                case ReqType4ItemHot.SELFDOM_GET_STAR_ATTEN:
                    action = "分页查询用户关注的商品列表";
                    break;
                case ReqType4ItemHot.SELFDOM_SET_STAR_ATTEN:
                    action = "添加商品到用户关注";
                    break;
                case ReqType4ItemHot.SELFDOM_DEL_STAR_ATTEN:
                    action = "取消用户关注商品";
                    break;
                default:
                    //非法
                    retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                    return retDictionary;
            }

            try
            {
                JObject jsonObject = (JObject)jsonObj;
                retDictionary["errCode"] = TbResultCode.RESULT_SUCCESS;

                //解析Code Msg 是否正确
                bool ret = ParseJsonRet(retDictionary, jsonObject);

                //解析返回 的data段
                JToken jsondata = jsonObject.SelectToken("data");
                // When data is missing or ret is false, control falls through to the error filling
                // after this block.
                if (jsondata != null)
                {
                    if (ret)
                    {
                        //成功
                        retDictionary["errCode"] = TbResultCode.RESULT_SUCCESS;

                        // pageInfo is built only for a non-empty result. Its third value comes
                        // from result.refreshNo, or 0 when that is empty, so "3" becomes 3.
                        if (!Tools.IsNullOrEmpty(jsondata.SelectToken("result")))
                        {
                            string hasNext = "",
                            lastRow = "",
                            refreshNo = "";

                            if (jsondata.SelectToken("result") != null)
                            {
                                refreshNo = Tools.ToString(jsondata.SelectToken("result").SelectToken("refreshNo"));
                            }

                            retDictionary["pageInfo"] = new PageInfo(
                                int.Parse(Tools.IsNullOrEmpty(lastRow) ? int.MaxValue.ToString() : lastRow),
                                int.Parse(Tools.IsNullOrEmpty(hasNext) ? int.MaxValue.ToString() : hasNext),
                                int.Parse(Tools.IsNullOrEmpty(refreshNo) ? "0" : refreshNo));
                        }
                        switch (ReqType)
                        {
                            //频道分类列表
                            case ReqType4ItemHot.SELFDOM_GET_CHANNEL:
                                // The empty check applies only when result is an array. An empty
                                // channel array returns early with EMPTY status and a zeroed
                                // pageInfo.
                                if (jsondata.SelectToken("result") is JArray &&
                                   (jsondata.SelectToken("result") as JArray).Count <= 0)
                                {
                                    retDictionary["pageInfo"] = new PageInfo(0, 0, 0);
                                    retDictionary["Status"] = TbResultCode.EMPTY;
                                    retDictionary["resultData"] = list;
                                    return retDictionary;
                                }

                                string JsonString = Tools.ToString(jsondata.SelectToken("result"));
                                List<SelfdomChannelItem> ChannelList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SelfdomChannelItem>>(JsonString);
                                // A fixed default channel always goes first, so a reply with N
                                // channels yields N + 1 entries.
                                SelfdomChannelItem defaultChannel = new SelfdomChannelItem() { ChannelCode = "404", ChannelName = "所有宝贝" };
                                list.Add(defaultChannel);

                                foreach (SelfdomChannelItem item in ChannelList)
                                {
                                    list.Add(item);
                                }
                                break;
                            //根据频道获取宝贝列表
                            case ReqType4ItemHot.SELFDOM_GET_CHANNEL_PRODUCT:
                                // This expects result.itemDetailList to be an array; anything else
                                // throws and is turned into a service error by the catch below.
                                if (((JArray)jsondata.SelectToken("result").SelectToken("itemDetailList")).Count <= 0)
                                {
                                    retDictionary["pageInfo"] = new PageInfo(0, 0, 0);
                                    retDictionary["Status"] = TbResultCode.EMPTY;
                                    retDictionary["resultData"] = list;
                                    return retDictionary;
                                }

                                string JsonString2 = Tools.ToString(jsondata.SelectToken("result").SelectToken("itemDetailList"));
                                List<SelfdomAuctionItem> TradeList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SelfdomAuctionItem>>(JsonString2);
                                foreach (SelfdomAuctionItem item in TradeList)
                                {
                                    list.Add(item);
                                }

                                break;
                            //获取用户登录用户星标关注列表
                            case ReqType4ItemHot.SELFDOM_GET_STAR_ATTEN:
                                // itemNum stays "0" when result is missing, which sends that case
                                // down the empty path.
                                string itemNum = "0";
                                if (jsondata.SelectToken("result") != null)
                                {
                                    itemNum = Tools.ToString(jsondata.SelectToken("result").SelectToken("itemNum"));
                                }

                                // Only the exact string "0" counts as empty. If result is present
                                // but itemNum is empty, the next step sets the unit count of the
                                // pageInfo built above to int.MaxValue.
                                if ("0".Equals(itemNum))
                                {
                                    retDictionary["pageInfo"] = new PageInfo(0, 0, 0);
                                    retDictionary["Status"] = TbResultCode.EMPTY;
                                    retDictionary["resultData"] = list;
                                    return retDictionary;
                                }

                                (retDictionary["pageInfo"] as PageInfo).unitCount=int.Parse(Tools.IsNullOrEmpty(itemNum) ? int.MaxValue.ToString() : itemNum);
                                string JsonString1 = Tools.ToString(jsondata.SelectToken("result"));// 整个返回json
                                // The whole result is deserialized first. The items of each entry
                                // in itemGroupByDateList are then appended to its ItemDetailList,
                                // in group order, after whatever items the result already put
                                // there.
                                SelfdomAuctionListItem atten = Newtonsoft.Json.JsonConvert.DeserializeObject<SelfdomAuctionListItem>(JsonString1);
                                for (int i = 0; i < ((JArray)jsondata.SelectToken("result").SelectToken("itemGroupByDateList")).Count; i++)
                                {

                                    JToken dateItem = ((JArray)jsondata.SelectToken("result").SelectToken("itemGroupByDateList"))[i];

                                    List<SelfdomAuctionItem> reminedItems = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SelfdomAuctionItem>>(Tools.ToString(dateItem.SelectToken("items")));
                                    atten.ItemDetailList.AddRange(reminedItems);
                                }
                                foreach (SelfdomAuctionItem item in atten.ItemDetailList)
                                {
                                    // Each small image URL is rewritten to the configured list
                                    // pixel size before the item is returned.
                                    item.ImageSmallUrl = Tools.replacePixSize(item.ImageSmallUrl, BusinessConfigRes.ListPixSize);
                                    list.Add(item);
                                }
                                break;

                            //加入关注
                            //删除关注
                            case ReqType4ItemHot.SELFDOM_SET_STAR_ATTEN:
                            // Starring and unstarring return no items; on success resultData is an
                            // empty list.
                            case ReqType4ItemHot.SELFDOM_DEL_STAR_ATTEN:
                                break;

                            default:
                                retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                                return retDictionary;
                        }
                        retDictionary["resultData"] = list;
                        return retDictionary;
                    }
                }

                // Reached only when data is missing or ret is false. An empty errCode is replaced
                // by a service error, and an empty errorinfo by the action text followed by a
                // failure suffix.
                if (Tools.IsNullOrEmpty(retDictionary["errCode"].ToString()))
                {
                    retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                }

                if (Tools.IsNullOrEmpty((string)retDictionary["errorinfo"]))
                {
                    retDictionary["errorinfo"] = action + "失败";
                }
            }
            catch (System.Exception e)
            {
                // Only the stack trace is logged. The caller gets a service error together with
                // any entries set before the fault.
                LogMgr.log(LogMgr.LOG_LVL_ERR, e.StackTrace);
                retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
            }

            // Shared exit for the failure paths; the list holds whatever was added before the
            // failure.
            retDictionary["resultData"] = list;
            return retDictionary;
        }
        }
}
