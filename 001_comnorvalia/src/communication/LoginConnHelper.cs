/*
 * Builds and parses the three login-related requests. The constructor chooses the API name from
 * the request type and sets a PUBLIC-signed JSON builder. SyncPaser turns the reply JSON into a
 * string-keyed map whose errCode is NET_SUCCESS or an error code. On success the map gets fields
 * read from the data object; on failure it gets an errorinfo message. Token and auto-login let the
 * inherited ParseJsonRet judge the reply, while login scans the ret array itself and maps server
 * error codes to need-check-code, wrong-check-code and wrong-password results.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class LoginConnHelper : ConnectorHelper
    {
        /// <summary>
        /// These must be compile-time constants because they serve as case labels in the
        /// constructor and in SyncPaser.
        /// </summary>
        private const int REQUEST_LOGIN = BusinessRequestType.LOGIN_REQ;
        private const int REQUEST_AUTOLOGIN = BusinessRequestType.AUTO_LOGIN_REQ;
        private const int REQUEST_GETAPPTOKEN = BusinessRequestType.GET_APPTOKEN;
        /// <summary>
        /// Cast to int, so errCode holds a plain int and not a TbResultCode value.
        /// </summary>
        private const int NET_NEED_CHECKCODE = (int)TbResultCode.TBR_LOGIN_NEED_CHECKCODE;
        private const int NET_SIGN_WRONG = (int)TbResultCode.TBR_LOGIN_CHECKCODE_ERROR;
        private const int NET_LOGIN_FAILED = (int)TbResultCode.TBR_LOGIN_USERNAME_OR_PASSWORD_ERROR;

        /// <param name="reqType">LOGIN、AUTOLOGIN、GETAPPTOKEN</param>
        public LoginConnHelper(int reqType)
            : base(null)
        {
            // ReqType chooses the API name below; an unknown type sets neither the host nor the
            // API here.
            this.ReqType = reqType;
            switch (this.ReqType)
            {
                case REQUEST_LOGIN:
                    this.requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
                    SetParam(PROTOCOL_PARAM_API, "com.norvalia.client.sys.login");
                    break;
                case REQUEST_AUTOLOGIN:
                    this.requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
                    SetParam(PROTOCOL_PARAM_API, "com.norvalia.client.sys.autoLogin");
                    break;
                case REQUEST_GETAPPTOKEN:
                    this.requestHostUrl = "http://api.m.norvalia.com/rest/api3.do?";
                    SetParam(PROTOCOL_PARAM_API, "com.norvalia.client.sys.getAppToken");
                    break;
                default:
                    break;
            }

            // All three request types share this PUBLIC-signed JSON builder.
            Builder = new JsonReqBuilder(SignElementType.PUBLIC);
        }

      
        /// <summary>
        /// 登录处理方法
        /// </summary>
        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            // Each case fills errCode. An exception inside a case is logged and turns errCode into
            // ERR_UNKNOW, and any entries written before it stay in the map.
            Dictionary<string, object> retMap = new Dictionary<string, object>();
            switch (reqType)
            {
                case REQUEST_GETAPPTOKEN:
                    try
                    {
                        // An input that is not a JObject throws InvalidCastException, which the
                        // catch below turns into ERR_UNKNOW.
                        JObject tokenJsonObj = (JObject)jsonObj;
                        // ParseJsonRet receives retMap and gives a verdict; success needs both a
                        // true verdict and a data object.
                        bool ret = this.ParseJsonRet(retMap, tokenJsonObj);
                        JToken dataJson = tokenJsonObj.SelectToken("data");
                        if (dataJson != null && ret != false)
                        {
                            retMap["errCode"] = IConstValues.NET_SUCCESS;
                            String pubKey = Tools.ToString(dataJson.SelectToken("pubKey"));
                            retMap["pubKey"] = pubKey;
                            String token = Tools.ToString(dataJson.SelectToken("token"));
                            retMap["token"] = token;
                        }
                        else
                        {
                            retMap["errCode"] = IConstValues.ERR_UNKNOW;
                            // Reads errorinfo directly, so it expects ParseJsonRet to have stored
                            // that key; without it the indexer throws, and the catch sets
                            // ERR_UNKNOW with no message.
                            if (Tools.IsNullOrEmpty(((string)retMap["errorinfo"])))
                            {
                                retMap["errorinfo"]="获取Token失败";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogLevel.ERROR, "获取Token:" + e.ToString());
                        retMap["errCode"] = IConstValues.ERR_UNKNOW;
                    }
                    break;
                case REQUEST_LOGIN:
                    try
                    {
                        JObject tokenJsonObj = (JObject)jsonObj;
                        // Login reads ret itself. A missing ret makes the cast yield null, so
                        // Count throws and the catch sets ERR_UNKNOW.
                        JArray retJArrayValue = (JArray)tokenJsonObj.SelectToken("ret");                        
                        bool retFlag = false;
                        // Entries are checked in order: SUCCESS stops the scan, FAIL marks failure
                        // and moves on, and any other text is read as CODE::message and ends the
                        // method at once.
                        for (int i = 0; i < retJArrayValue.Count; i++)
                        {
                            String strText = Tools.ToString(retJArrayValue[i]);
                            if (strText.IndexOf("SUCCESS") >= 0)
                            {
                                retFlag = true;
                                break;
                            }
                            else if(strText.IndexOf("FAIL")>=0)
                            {
                                retMap["errCode"] = IConstValues.ERR_UNKNOW;
                                retFlag = false;
                                continue;
                            }
                            else if (strText.IndexOf("SUCCESS") <= 0 && strText.IndexOf("\"FAIL:") <= 0)
                            {
                                //SESSION::ERROR_PASSWORD_NOT_MATCH
                                String errCode = strText.Substring(0, strText.IndexOf("::"));
                                // Reached only for an entry with neither SUCCESS nor FAIL, so the
                                // condition above always holds here. The entry must contain '::',
                                // or Substring gets -1 and throws. For example
                                // 'ERROR_PASSWORD_NOT_MATCH::bad' gives the code
                                // ERROR_PASSWORD_NOT_MATCH. ERR_UNKNOW stays when the code matches
                                // none of the known codes.
                                retMap["errCode"] = IConstValues.ERR_UNKNOW;
                                // With a data object, these two codes copy the check-code URL and
                                // id and set NET_NEED_CHECKCODE or NET_SIGN_WRONG. Without a data
                                // object errCode stays ERR_UNKNOW.
                                if ("ERROR_NEED_CHECK_CODE".Equals(errCode) || "1003".Equals(errCode))
                                {
                                    JToken retjson = tokenJsonObj.SelectToken("data");
                                    if (retjson != null)
                                    {                                       
                                        String chekcURLValue = Tools.ToString(retjson.SelectToken("checkCodeUrl"));
                                        retMap["checkCodeUrl"] = chekcURLValue;
                                       
                                        String chekcIDValue = Tools.ToString(retjson.SelectToken("checkCodeId"));
                                        retMap["checkCodeId"] = chekcIDValue;

                                        if ("ERROR_NEED_CHECK_CODE".Equals(errCode))
                                        {
                                            retMap["errCode"] = NET_NEED_CHECKCODE;                                                                                     
                                        }
                                        else
                                        {
                                            retMap["errCode"] = NET_SIGN_WRONG;
                                        }
                                       
                                    }
                                }
                                else if ("ERROR_PASSWORD_NOT_MATCH".Equals(errCode))
                                {
                                    //显示错误信息
                                    retMap["errCode"] = NET_LOGIN_FAILED;
                                }
                                else if ("1003".Equals(errCode))
                                {
                                    retMap["errCode"] = NET_SIGN_WRONG;
                                }
                                // errorinfo is the text after the first '::'. For
                                // 'ERROR_PASSWORD_NOT_MATCH::bad' it is 'bad'. The method returns
                                // without reading the session data.
                                retMap["errorinfo"] = strText.Substring(strText.IndexOf("::") + 2);                                
                                return retMap;
                            }
                            
                        }

                        JToken dataJson = tokenJsonObj.SelectToken("data");
                        // Success needs a SUCCESS entry; a ret array holding only FAIL entries, or
                        // no entries, leaves retFlag false.
                        if (dataJson != null && retFlag != false)
                        {
                            retMap["errCode"] = IConstValues.NET_SUCCESS;
                        
                            // Copies the session fields as strings: sid, time, ecode, nick,
                            // userId, topSession, logintime and token.
                            String sid = Tools.ToString(dataJson.SelectToken("sid"));
                            retMap["sid"] = sid;

                            String time = Tools.ToString(dataJson.SelectToken("time"));
                            retMap["time"] = time;

                            String ecode = Tools.ToString(dataJson.SelectToken("ecode"));
                            retMap["ecode"] = ecode;

                            String nick = Tools.ToString(dataJson.SelectToken("nick"));
                            retMap["nick"] = nick;

                            String userId = Tools.ToString(dataJson.SelectToken("userId"));
                            retMap["userId"] = userId;

                            String topSession = Tools.ToString(dataJson.SelectToken("topSession"));
                            retMap["topSession"] = topSession;

                            String logintime = Tools.ToString(dataJson.SelectToken("logintime"));
                            retMap["logintime"] = logintime;

                            String tt = Tools.ToString(dataJson.SelectToken("token"));
                            retMap["token"] = tt;
                        }
                        else
                        {
                            retMap["errCode"] = IConstValues.ERR_UNKNOW;
                            // In this case errorinfo is written only on the early-return path, so
                            // at this point the key is always missing and the default message is
                            // always set.
                            if (!retMap.ContainsKey("errorinfo") || Tools.IsNullOrEmpty(((string)retMap["errorinfo"])))
                            {
                                retMap["errorinfo"]="登录失败";
                            }
        
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogLevel.ERROR, "用户登录:" + e.ToString());
                        retMap["errCode"] = IConstValues.ERR_UNKNOW;
                    }
                    break;
                case REQUEST_AUTOLOGIN:
                    try
                    {
                        JObject tokenJsonObj = (JObject)jsonObj;
                        // Auto-login judges the reply with ParseJsonRet, as the token case does.
                        bool retFlag = this.ParseJsonRet(retMap, tokenJsonObj);
                        JToken dataJson = tokenJsonObj.SelectToken("data");
                        if (dataJson != null && retFlag != false)
                        {
                            retMap["errCode"] = IConstValues.NET_SUCCESS;

                            // Copies sid, logintime, nick, ecode and topSession; unlike login, it
                            // reads no userId, time or token.
                            String sid = Tools.ToString(dataJson.SelectToken("sid"));
                            retMap["sid"] = sid;

                            String logintime = Tools.ToString(dataJson.SelectToken("logintime"));
                            retMap["logintime"] = logintime;

                            String nick = Tools.ToString(dataJson.SelectToken("nick"));
                            retMap["nick"] = nick;

                            String ecode = Tools.ToString(dataJson.SelectToken("ecode"));
                            retMap["ecode"] = ecode;

                            String topSession = Tools.ToString(dataJson.SelectToken("topSession"));
                            retMap["topSession"] = topSession;
                        }
                        else
                        {
                            retMap["errCode"] = IConstValues.ERR_UNKNOW;
                            // Like the token case, this expects ParseJsonRet to have stored
                            // errorinfo; if the key is missing the indexer throws into the catch.
                            if (Tools.IsNullOrEmpty(((string)retMap["errorinfo"])))
                            {
                                retMap["errorinfo"] = "非法的自动登录token。";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogLevel.ERROR, "用户登录:" + e.ToString());
                        retMap["errCode"] = IConstValues.ERR_UNKNOW;
                    }
                    break;
                default:
                    // An unknown request type returns a map holding only errCode ERR_UNKNOW.
                    retMap["errCode"] = IConstValues.ERR_UNKNOW;
                    break;
            }
            return retMap;
        }
      

    }
}
