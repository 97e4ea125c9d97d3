/*
 * Turns a connector helper's parameters into a URL query string and signs it according to the
 * target host and the configured SignElementType. buildReq adds device and channel parameters and
 * copies the API parameters into a JsonMap. It then either signs for the gateway host with
 * getTopSign or, for other hosts, adds version and session id and, on the API host, signs with
 * getMTopSign. Finally it URL-encodes the plain parameters as key=value pairs and appends the JSON
 * map as a data parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.norvalia.common;
using com.norvalia.belrivia;
using org.json.me;
using System.Security.Cryptography;
using com.norvalia.MD5;

namespace com.norvalia.communication
{
    public class JsonReqBuilder : ReqBuilder
    {
        private const string PARAMS_IMEI = "imei";
        private const string PARAMS_IMSI = "imsi";
        private const string PARAMS_VERSION = "v";
        private const string PARAMS_DATA = "data";
        private const string PARAMS_SIGN = "sign";

        private const string MTOP_PARAMS_APPKEY = "appKey";
        private const string MTOP_PARAMS_T = "t";

        private const string SPLIT_STR = "&";

        /// <summary>
        /// Decides whether the session id, the gateway session and the login code are included;
        /// NoSignature leaves all of them out.
        /// </summary>
        private SignElementType SignElement;

        public JsonReqBuilder(SignElementType _SignElement)
        {
            SignElement = _SignElement;
        }
        public virtual string buildReq(ConnectorHelper req, int type)
        {
            //确定URL请求参数
            string deviceToken = SystemParams.GetDeviceUIdParam();
            string imsi = "wp7";
            string version = SystemParams.getInstance().getVersion();
            req.SetParam(PARAMS_IMEI, deviceToken);
            req.SetParam(PARAMS_IMSI, imsi);
            req.SetParam("ttid", BaseConfigRes.Ttid);

            StringBuilder paraString = new StringBuilder();
            Dictionary<string, object> param = req.GetParams();

            Dictionary<string, object> jsonMapParams = req.GetMtopApiparams();
            JsonMap MTopJsonParams = new JsonMap();

            if (jsonMapParams != null)
            {
                try
                {
                    foreach (string key in jsonMapParams.Keys)
                    {
                        // Each API value is converted to its string form before it goes into the
                        // JsonMap.
                        string value = Convert.ToString(jsonMapParams[key]);
                        MTopJsonParams.put(key, value);
                    }
                }
                catch (JSONException e)
                {
                    LogMgr.log(1, e.StackTrace);
                }
            }
            //如果一个URL中含有API协议，就需要保障API协议可以使用
            //TOP API参数
            if (req.GetRequestHostUrl().IndexOf("http://gw.api.mall.example/router/rest?") >= 0)
            {
                // The old sign is removed before signing so it is not hashed into the new
                // signature. The session is likewise cleared and re-added only for a signing
                // builder with a non-empty session.
                req.RemoveParam(PARAMS_SIGN);
                req.SetParam("format", "json");
                req.SetParam("sign_method", "md5");
                req.SetParam("v", "2.0");
                req.SetParam("app_key", BaseConfigRes.GetAppKey());
                req.SetParam("timestamp", Tools.GetFormatDateTime(0));
                req.RemoveParam("session");
                if (!(Tools.IsNullOrEmpty(LoginImp.GetTopSeesion())) && !((SignElement).Equals(SignElementType.NoSignature)))
                {
                    req.SetParam("session", LoginImp.GetTopSeesion());
                }
                string sign = getTopSign(req.GetParams());
                req.SetParam(PARAMS_SIGN, sign);
            }
            else
            {
                //默认传version。
                if (req.GetParam(PARAMS_VERSION) == null)
                {
                    // A version already set by the helper is kept; only a missing one gets the app
                    // version.
                    req.SetParam(PARAMS_VERSION, version);
                }

                // sid is cleared every time and added back only when a session id exists and the
                // builder uses SID or SID_ECODE.
                req.RemoveParam("sid");
                if (!Tools.IsNullOrEmpty(LoginImp.GetSID()))
                {
                    if ((SignElement).Equals(SignElementType.SID) || (SignElement).Equals(SignElementType.SID_ECODE))
                    {
                        req.SetParam("sid", LoginImp.GetSID());
                    }
                }

                //Mtop Protoacl
                if (req.GetRequestHostUrl().IndexOf("http://api.m.mall.example/rest/api3.do?") >= 0)
                {
                    req.RemoveParam(PARAMS_SIGN);
                    req.SetParam(MTOP_PARAMS_APPKEY, BaseConfigRes.GetAppKey());
                    // t is set before signing because getMTopSign reads it.
                    req.SetParam(MTOP_PARAMS_T, Tools.getLongDateTime() / 1000);
                    string sign = getMTopSign(req.GetParams(), MTopJsonParams);
                    req.SetParam(PARAMS_SIGN, sign);
                }
            }

            if (param != null)
            {

                foreach (string key in param.Keys)
                {
                    // Values are URL-encoded, but keys are written as they are.
                    string value = System.Net.HttpUtility.UrlEncode(Convert.ToString(param[key]));
                    if (paraString.Length > 0)
                    {
                        paraString.Append(SPLIT_STR);
                    }
                    paraString.Append(key);
                    paraString.Append("=");
                    paraString.Append(value);
                }

            }


            if (MTopJsonParams != null)
            {
                // The data parameter is sent when the JSON map has entries. It is always sent for
                // the API host, even when the map is empty, because that host's signature also
                // hashes the data.
                if (MTopJsonParams.length() > 0 || req.GetRequestHostUrl().IndexOf("http://api.m.mall.example/rest/api3.do?") >= 0)
                {
                    paraString.Append(SPLIT_STR + PARAMS_DATA);
                    paraString.Append("=");
                    string datastr = MTopJsonParams.ToString();
                    LogMgr.log(4, "JSON datastr:" + datastr);
                    string datastrParam = System.Net.HttpUtility.UrlEncode(datastr);
                    paraString.Append(datastrParam);
                }
            }



            return paraString.ToString();
        }


        public virtual string getTopSign(Dictionary<string, object> param)
        {

            // With no parameters the signature is an empty string.
            if (param == null)
            {
                return "";
            }

            string sign = BaseConfigRes.GetAppSecret();

            string[] tocken = new string[param.Keys.Count];
            param.Keys.CopyTo(tocken, 0);
            // Keys are sorted so the signature does not depend on dictionary order. Example: {v:
            // 2.0, format: json} hashes secret + "formatjson" + "v2.0" + secret, and the MD5 hex
            // is upper-cased.
            Array.Sort(tocken);
            foreach (string key in tocken)
            {
                sign += key;
                sign += param[key].ToString();
            }
            sign += BaseConfigRes.GetAppSecret();

            return MD5Core.GetHashString(sign).ToUpper();
        }

        public virtual string getMTopSign(Dictionary<string, object> param, JsonMap MTopJsonParams)
        {
            // Only the hash of the app key enters the signature, in lower-case hex.
            string keystr = MD5Core.GetHashString(System.Text.Encoding.UTF8.GetBytes(param[MTOP_PARAMS_APPKEY] as string)).ToLower();

            string paramStr = "";

            string datastr="";
            if (MTopJsonParams.length() > 0)
            {
                datastr = MTopJsonParams.ToString();
            }
            else
            {
                // An empty map is hashed as the text {} so the signature still has a data part.
                datastr = "{}";
            }
            datastr = MD5Core.GetHashString(System.Text.Encoding.UTF8.GetBytes(datastr)).ToLower();


            string ecode = "";
            if (LoginImp.IsLoaded())
            {
                if ((SignElement).Equals(SignElementType.ECODE)
                        || (SignElement).Equals(SignElementType.SID_ECODE))
                {

                    // The login code and its separator are prefixed only when a user is loaded and
                    // the builder is ECODE or SID_ECODE.
                    ecode = LoginImp.GetEcode() + "&";
                }

            }

            // Field order is fixed: code, app secret, key hash, api, v, imei, imsi, data hash and
            // t, joined by &. The api, v, imei, imsi and t entries must already be present in
            // param.
            paramStr = ecode + BaseConfigRes.GetAppSecret() + SPLIT_STR + keystr + SPLIT_STR
                    + param["api"] + SPLIT_STR + param["v"] + SPLIT_STR + param[PARAMS_IMEI] + SPLIT_STR + param[PARAMS_IMSI] + SPLIT_STR
                    + datastr + SPLIT_STR + param[MTOP_PARAMS_T];

            return MD5Core.GetHashString(System.Text.Encoding.UTF8.GetBytes(paramStr)).ToLower();

        }


    }
}
