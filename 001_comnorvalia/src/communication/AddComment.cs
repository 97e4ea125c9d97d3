/*
 * Sends a request that adds a trade rating and turns the JSON reply into a result dictionary.
 * AddCommentParam holds the rating fields. AddCommentConnHelper sets the endpoint, remote method
 * name, POST verb and signing mode in its constructor, and its SyncPaser reads the reply. The
 * returned dictionary always has "errCode". On success it also carries "oid" and "tid"; on a
 * recognised failure it carries "errorinfo".
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;

namespace com.norvalia.communication
{
    /// <summary>
    /// Input fields for one rating; tid, oid and Content default to empty strings rather than null.
    /// </summary>
    public class AddCommentParam
    {
        /// <summary>
        /// Rating value; None (-2) sits outside the Good, Neutral and Bad values of 1, 0 and -1.
        /// </summary>
        public enum CommentResult {
            None=-2,
            Good = 1,
            Neutral = 0,
            Bad = -1
        }
        public CommentResult result;
        public bool anony;
        public string tid = "";
        public string oid = "";
        public string Content = "";
    }

    /**
     * 新增评价
     */
    public class AddCommentConnHelper : ConnectorHelper
    {
        public AddCommentConnHelper()
            : base(null)
        {
            ReqType = ReqType4NorvaliaSkins.ADD_COMMENT;
            requestHostUrl = "http://gw.mobile-shop.example/router/rest?";
            SetParam("method", "norvalia.traderate.add");
            connMethod = "POST";
            // Signing uses the POST variant, which matches the connMethod set just above.
            Builder = new JsonReqBuilder(SignElementType.POST_TYPE);
        }

        /// <summary>
        /// Only ADD_COMMENT is parsed; any other reqType yields a dictionary holding just an error
        /// errCode.
        /// </summary>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<string, object> retDictionary = new Dictionary<string, object>();
            switch (reqType)
            {
                case ReqType4NorvaliaSkins.ADD_COMMENT:
                    try
                    {
                        JObject jsonObject = (JObject)jsonObj;
                        // Success is assumed first, and each failure branch below overwrites it.
                        retDictionary["errCode"] = TbResultCode.RESULT_SUCCESS;

                        if (!Tools.IsNullOrEmpty(jsonObject.SelectToken("error_response")))
                        {
                            retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                            JToken errJsonData = jsonObject.SelectToken("error_response");
                            // A service error keeps the server's sub_msg as errorinfo when it is
                            // present, and otherwise uses a fixed failure message.
                            if (errJsonData != null && !Tools.IsNullOrEmpty(errJsonData.SelectToken("sub_msg")))
                            {
                                retDictionary["errorinfo"] = Tools.ToString(errJsonData.SelectToken("sub_msg"));
                            }
                            else
                            {
                                retDictionary["errorinfo"] = "新增评价失败";
                            }
                        }
                        else if (!Tools.IsNullOrEmpty(jsonObject.SelectToken("traderate_add_response")))
                        {
                            JToken jsonData = jsonObject.SelectToken("traderate_add_response");
                            JToken temp = jsonData.SelectToken("trade_rate");
                            // A reply whose response node has no trade_rate inside counts as a
                            // failure.
                            if (temp != null)
                            {
                                retDictionary["oid"] = Tools.ToString(temp.SelectToken("oid"));
                                retDictionary["tid"] = Tools.ToString(temp.SelectToken("tid"));
                            }
                            else
                            {
                                retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                                retDictionary["errorinfo"] = "新增评价失败";
                            }
                        }
                        else
                        {
                            retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                            retDictionary["errorinfo"] = "新增评价失败";
                        }
                    }
                    catch (System.Exception e)
                    {
                        LogMgr.log(LogMgr.LOG_LVL_ERR, "新增评价:" + e.ToString());
                        // Any fault, such as jsonObj not being a JObject, is logged and reported
                        // as a service error with no errorinfo.
                        retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                    }
                    break;
                default:
                    retDictionary["errCode"] = TbResultCode.ERROR_SERVICE;
                    break;
            }

            return retDictionary;
        }
    }
}
