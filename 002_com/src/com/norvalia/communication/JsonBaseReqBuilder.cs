/*
 * Builds a request's query string from its ConnectorHelper. It adds device and channel parameters,
 * signs the request according to which host its URL contains, URL-encodes the plain parameters and
 * appends the extra API parameters as one JSON "data" field. URLs containing TOP_HOST get an MD5
 * signature over the sorted parameters. URLs containing WAPI_HOST get an MD5 signature built from
 * fixed fields and a hash of the JSON data. Any other host gets no signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using com.norvalia.common;
using com.norvalia.belrivia;
using GalroVo;
using com.norvalia.MD5;


namespace com.norvalia.communication
{
    public class JsonBaseReqBuilder : ReqBuilder
    {
        private const String PARAMS_IMEI = "imei";
        private const String PARAMS_IMSI = "imsi";
        private const String PARAMS_VERSION = "v";
        private const String PARAMS_DATA = "data";
        private const String PARAMS_SIGN = "sign";
        private const String MTOP_PARAMS_APPKEY = "appKey";
        private const String MTOP_PARAMS_T = "t";
        private const String SPLIT_STR = "&";

        public virtual string buildReq(ConnectorHelper req, int type)
        {
            // These three parameters are set on every request before signing, so both signature
            // schemes include them.
            String pack_imei = SystemParams.GetDeviceUIdParam();
            String pack_imsi = "wp7";
            String pack_v = SystemParams.getInstance().getVersion();

            req.SetParam(PARAMS_IMEI, pack_imei);
            req.SetParam(PARAMS_IMSI, pack_imsi);
            req.SetParam("ttid", BaseConfigRes.Ttid);

            StringBuilder sb = new StringBuilder();

            Dictionary<String, Object> param = req.GetParams();

            Dictionary<String, Object> mtopParams = req.GetMtopApiparams();
            JsonMap hash = new JsonMap();

            // Each API parameter value is converted to a string before it goes into the JSON map.
            if (null != mtopParams)
            {
                try
                {
                    foreach (var p in mtopParams.Keys)
                    {
                        String key = (String)p;
                        String str_value = Convert.ToString(mtopParams[key]);
                        hash.put(key, str_value);
                    }
                }
                catch (org.json.me.JSONException e)
                {
                    LogMgr.log(1, e.StackTrace);
                }
            }

            if (req.GetRequestHostUrl().IndexOf(ConnectorHelper.TOP_HOST) >= 0)
            {
                // Any earlier sign is removed, and session is removed as well, before getTopSign
                // runs, so neither is covered by the new signature.
                req.RemoveParam(PARAMS_SIGN);

                req.SetParam("format", "json");
                req.SetParam("sign_method", "md5");
                req.SetParam("v", "2.0");
                req.SetParam("app_key", BaseConfigRes.GetAppKey());
                //时间戳
                req.SetParam("timestamp", Tools.GetFormatDateTime(0));
                //去掉session
                req.RemoveParam("session");

                String sign = getTopSign(req.GetParams());
                req.SetParam(PARAMS_SIGN, sign);
            }
            else
            {
                // An existing v is kept; the package version is used only when none is set.
                if (req.GetParam(PARAMS_VERSION) == null)
                {
                    req.SetParam(PARAMS_VERSION, pack_v);
                }

                req.RemoveParam("sid"); //使用wireless了，不能用sid
                if (req.GetRequestHostUrl().IndexOf(ConnectorHelper.WAPI_HOST) >= 0)
                {
                    req.RemoveParam(PARAMS_SIGN);
                    req.SetParam(MTOP_PARAMS_APPKEY, BaseConfigRes.GetAppKey());

                    //时间戳
                    var time = Tools.getLongDateTime() / 1000;
                    // t is the time value divided by 1000, and it is one of the fields in the
                    // signed string.
                    req.SetParam(MTOP_PARAMS_T, time);

                    String sign = getMTopSign(req.GetParams(), hash, req);
                    req.SetParam(PARAMS_SIGN, sign);
                }
            }

            if (param != null)
            {
                //拼url串
                foreach (String key in param.Keys)
                {
                    // Only values are URL-encoded; keys are appended unchanged and joined with &
                    // in dictionary order.
                    String urlEncodeStr = HttpUtility.UrlEncode(Convert.ToString(param[key]));
                    if (sb.Length > 0)
                    {
                        sb.Append(SPLIT_STR);
                    }
                    sb.Append(key);
                    sb.Append("=");
                    sb.Append(urlEncodeStr);
                }
            }

            if (hash != null)
            {
                // The data field is added whenever the map is non-empty, and always for the WAPI
                // host, even when the map is empty.
                if (hash.length() > 0 || req.GetRequestHostUrl().IndexOf(ConnectorHelper.WAPI_HOST) >= 0)
                {
                    sb.Append(SPLIT_STR);
                    sb.Append(PARAMS_DATA);
                    sb.Append("=");

                    string str = hash.ToString();
                    LogMgr.log(LogMgr.INFO, "JSON datastr:" + str);

                    String jsonUrlEncodeStr = HttpUtility.UrlEncode(str);
                    sb.Append(jsonUrlEncodeStr);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The signature is the uppercase MD5 hex of the secret, then each key and value in sorted
        /// key order, then the secret again. For example, {b: 2, a: 1} hashes secret + "a1b2" +
        /// secret. A null dictionary gives an empty signature.
        /// </summary>
        public virtual string getTopSign(Dictionary<String, Object> param)
        {
            if (param == null)
            {
                return "";
            }
            StringBuilder query = new StringBuilder();

            String secret = BaseConfigRes.GetAppSecret();
            query.Append(secret);
            string[] keys = new string[param.Keys.Count];
            param.Keys.CopyTo(keys, 0);
            Array.Sort(keys);

            foreach (String key in keys)
            {
                query.Append(key);
                query.Append(param[key].ToString());
            }
            query.Append(BaseConfigRes.GetAppSecret());
            return MD5Core.GetHashString(query.ToString()).ToUpper();
        }

        /**
        * 计算无线的签名
        * 
        * @param param
        * @param MTopJsonParams
        * @return
        */
        public virtual string getMTopSign(Dictionary<String, Object> param, JsonMap MTopJsonParams,
                ConnectorHelper ctnHel)
        {
            // param must contain appKey, api, v, imei, imsi and t, because the dictionary indexers
            // throw on a missing key.
            String appKeySign = MD5Core.GetHashString(System.Text.Encoding.UTF8.GetBytes(param[MTOP_PARAMS_APPKEY] as string)).ToLower();

            String mtopDataMd5 = "";
            // An empty map is hashed as "{}", so the signature always includes a data hash.
            if (MTopJsonParams.length() > 0)
            {
                mtopDataMd5 = MTopJsonParams.ToString();
            }
            else
            {
                mtopDataMd5 = "{}";
            }

            mtopDataMd5 = MD5Core.GetHashString(System.Text.Encoding.UTF8.GetBytes(mtopDataMd5)).ToLower();



            String mtopSync = "";

            // The fields are joined with & in this fixed order: secret, appKey hash, api, v, imei,
            // imsi, data hash, t. The returned signature is the lowercase MD5 hex of that string.
            mtopSync += BaseConfigRes.GetAppSecret() + SPLIT_STR +
                    appKeySign + SPLIT_STR +
                    param["api"] + SPLIT_STR +
                    param["v"] + SPLIT_STR +
                    param[PARAMS_IMEI] + SPLIT_STR +
                    param[PARAMS_IMSI] + SPLIT_STR +
                    mtopDataMd5 + SPLIT_STR +
                    param[MTOP_PARAMS_T];

            return MD5Core.GetHashString(System.Text.Encoding.UTF8.GetBytes(mtopSync)).ToLower();
        }
    }
}
