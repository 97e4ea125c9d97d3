/*
 * Defines UserInfoParam, which carries a nick, and a connector helper that builds a fixed
 * user-info REST request and parses its JSON reply. The constructor sets the request type, host
 * URL, method name, requested fields and a JSON builder signed over the request body. SyncPaser
 * returns a dictionary with errCode, errorinfo on the missing-data paths, and resultData.
 * resultData always holds a UserInfoItem, filled in only when the reply contains a user object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;
using com.norvalia.common;
using Newtonsoft.Json;


namespace com.norvalia.communication{
    public class UserInfoParam : BaseParam
    {

        public override void SetPrevKey()
        {
        }

        /// 是否相等
        /// \param [in] _sp 查询关键字类
        /// \return true 匹配 false 不匹配
        public override Boolean IsEqual(BaseParam _sp)
        {
            // Returns false for every argument, including this same instance, and SetPrevKey keeps
            // no snapshot, so no two UserInfoParam values ever match.
            return false;
        }

        public string nick = "";
    }
	    
	 public class UserInfoConnHelper : ConnectorHelper
    {
        public UserInfoConnHelper()
            : base(null)
        {
            ReqType = (int)CommonReqType.GetUserInfo;
            requestHostUrl = "http://gw.api.norvalia.com/router/rest?";

            // The method name and a comma-separated field list go out as request parameters; the
            // list names what the reply should include.
            SetParam("method", "norvalia.user.get");
            SetParam("fields", "avater,user_id,nick,sex,buyer_credit,seller_credit,location.city,location.state,location.country,created,last_visit");
            // The builder signs over the request body, as the SE_ReqBody element type states.
            Builder = new JsonReqBuilder(SignElementType.SE_ReqBody);
        }

        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            // Built fresh on each call, so no key from an earlier parse can be present.
            Dictionary<string, object> reqResult = new Dictionary<string, object>();
            UserInfoItem userInfo = new UserInfoItem();

            switch (reqType)
            {
                case (int)CommonReqType.GetUserInfo:
                    try
                    {
                        JObject jsonObject = (JObject)jsonObj;
                        // A reply with no user_get_response token counts as an error.
                        if (!Tools.IsNullOrEmpty(jsonObject.SelectToken("user_get_response")))
                        {
                            //正常返回
                            reqResult["errCode"] = 0;
                            JToken json = jsonObject.SelectToken("user_get_response");
                            // errCode was already set to 0 above; it is overwritten with
                            // RESULT_ERANDERR when the user object is missing.
                            if (!Tools.IsNullOrEmpty(json.SelectToken("user")))
                            {
                                var user = json.SelectToken("user");
                                // Only the nick is HTML-decoded; every other field is copied as
                                // its plain string form.
                                userInfo.Nick = TaoUtils.HtmlDecode(Tools.ToString(user.SelectToken("nick")));
                                userInfo.UserId = Tools.ToString(user.SelectToken("user_id"));
                                userInfo.Created = Tools.ToString(user.SelectToken("created"));
                                userInfo.LastVisit = Tools.ToString(user.SelectToken("last_visit"));
                                var buyerCredit = user.SelectToken("buyer_credit");
                                // When buyer_credit is absent, the buyer fields keep whatever
                                // UserInfoItem starts with.
                                if (buyerCredit != null)
                                {
                                    userInfo.BuyerGoodNum = Tools.ToString(buyerCredit.SelectToken("good_num"));
                                    userInfo.BuyerLevel = Tools.ToString(buyerCredit.SelectToken("level"));
                                    userInfo.BuyerScore = Tools.ToString(buyerCredit.SelectToken("score"));
                                    userInfo.BuyerTotalNum = Tools.ToString(buyerCredit.SelectToken("total_num"));
                                }
                                var sellerCredit = user.SelectToken("seller_credit");
                                if (sellerCredit != null)
                                {
                                    userInfo.SellerGoodNum = Tools.ToString(sellerCredit.SelectToken("good_num"));
                                    userInfo.SellerLevel = Tools.ToString(sellerCredit.SelectToken("level"));
                                    userInfo.SellerScore = Tools.ToString(sellerCredit.SelectToken("score"));
                                    userInfo.SellerTotalNum = Tools.ToString(sellerCredit.SelectToken("total_num"));
                                }
                                // Only city and state are read from location, although country is
                                // also requested.
                                var location = user.SelectToken("location");
                                if (location != null)
                                {
                                    userInfo.City = Tools.ToString(location.SelectToken("city"));
                                    userInfo.State = Tools.ToString(location.SelectToken("state"));
                                }

                            }
                            else
                            {
                                reqResult["errCode"] = (int)CommonResCode.RESULT_ERANDERR;
                                // errorinfo is not set earlier in this method, so this path stores
                                // the default message.
                                if (!reqResult.ContainsKey("errorinfo") || Tools.IsNullOrEmpty((string)reqResult["errorinfo"]))
                                    reqResult["errorinfo"] = "获取用户信息失败";
                            }

                        }
                        else
                        {
                            reqResult["errCode"] = (int)CommonResCode.RESULT_ERANDERR;
                            if (!reqResult.ContainsKey("errorinfo") || Tools.IsNullOrEmpty((string)reqResult["errorinfo"]))
                                reqResult["errorinfo"] = "获取用户信息失败";
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception, such as jsonObj not being a JObject, is logged and turned
                        // into an error code with no errorinfo.
                        LogMgr.log(1, "获取用户信息:" + ex.ToString());
                        reqResult["errCode"] = (int)CommonResCode.RESULT_ERANDERR;
                    }
                    break;

                default:
                    // Any other request type gives an error code and an empty UserInfoItem.
                    reqResult["errCode"] = (int)CommonResCode.RESULT_ERANDERR;
                    break;
            }

            // resultData is set on every path, errors included, so callers check errCode before
            // using it.
            reqResult["resultData"] = userInfo;
            return reqResult;
        }
    }

}
