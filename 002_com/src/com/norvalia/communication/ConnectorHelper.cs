/*
 * Base for per-request helpers that describe one HTTP call and read its JSON reply. A subclass
 * constructor sets ReqType, requestHostUrl, parameters and a ReqBuilder. GetRequestFullUrl then
 * asks that builder for the query text and joins it to the host, and GetRequestHost and
 * GetRequestStr split a full URL into host and path. The two parameter dictionaries, m_params and
 * m_TopApiParams, are created on first write, and the helper itself is passed to the builder. On
 * the reply side SyncPaser is the subclass hook, and ParseJsonRet turns the ret array into errCode
 * and errorinfo entries of a result dictionary.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;

namespace com.norvalia.communication {
    /// <summary>
    /// 不同产品封装HttpClient的连接辅助类基类
    /// </summary>
    public abstract class ConnectorHelper {

        /// <summary>
        /// Set by each subclass constructor and passed, with this helper, to the builder in
        /// BuildReq.
        /// </summary>
        public int ReqType { get; set; }

        public const string TOP_HOST = com.norvalia.def.BaseUrlConfig.topHost;

        public const string WAPI_HOST = com.norvalia.def.BaseUrlConfig.apiHost;

        /// <summary>
        /// ApiConnectorMgr.cancelPicConnect cancels exactly the pending requests whose type equals
        /// this value.
        /// </summary>
        public const int BUILDER_REQ_TYPE_IMG = BaseRequestType.FETCH_PICTUR;

        // 解析结果的键
        public const string ERROR_CODE_STRING = com.norvalia.def.ProtocolCode.ResultDict_ErrorCode;
        public const string ERROR_INFO = com.norvalia.def.ProtocolCode.ResultDict_ErrorInfo;
        public const string RESULT_DATA = com.norvalia.def.ProtocolCode.ResultDict_ResultData;
        public const string DATA_KEY = com.norvalia.def.ProtocolCode.JsonKey_Data;

        // 请求参数名
        public const string PROTOCOL_PARAM_API = "api";
        public const string PROTOCOL_PARAM_V = "v";
        public const string PROTOCOL_PARAM_SID = "sid";

        /// <summary>
        /// api3.do 网关
        /// </summary>
        public const string PROTOCOL_ITEM_HOST_ABSOLUTE = "http://api.m.norvalia.com/rest/api3.do?";

        /// <summary>
        /// Result code some helpers note for the request; nothing reads it.
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// Empty until a subclass sets it; GetRequestFullUrl joins the builder's query text onto
        /// it.
        /// </summary>
        protected string requestHostUrl = "";

        protected string connMethod = "GET"; // 两种类型GET/POST

        /// <summary>
        /// Null until the first SetParam. Until then GetParams returns null, and GetParam logs the
        /// resulting exception and returns null.
        /// </summary>
        protected Dictionary<string, object> m_params;

        /// <summary>
        /// Joins the device model, a fixed client text and the version once per helper; GetUA hands
        /// it out.
        /// </summary>
        protected string ua = Tools.getMobileModel() + "/norvalia client/" + BaseConfigRes.Version;

        private Dictionary<string, object> m_TopApiParams;

        public ConnectorHelper(Dictionary<string, object> data = null) {
        }

        /// <summary>
        /// 解析返回的json数据
        /// </summary>
        public abstract Dictionary<string, object> SyncPaser(object jsonObj, int reqType);

        /// <summary>
        /// ToArray copies the whole buffer whatever the stream position; an unknown charset name
        /// makes GetEncoding throw.
        /// </summary>
        public virtual string GetStringByEncoding(MemoryStream ms, string charSet = "utf-8") {
            byte[] bytes = ms.ToArray();
            return Encoding.GetEncoding(charSet).GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 返回 请求域名
        /// </summary>
        /// <returns> 请求域名 </returns>
        public virtual string GetRequestHostUrl() {
            return this.requestHostUrl;
        }

        /// <summary>
        /// 设置业务参数
        /// </summary>
        public virtual void SetBusinessParam(object param, ApiRequest apiReq) {
        }

        /// <summary>
        /// Does nothing here, so only an override has any effect; TBRemoteDataSource.fetchData
        /// calls it before each send.
        /// </summary>
        public virtual void SetPageSizeAndNo(int start,int len,ApiRequest apiReq){}

        /// <summary>
        ///  返回 请求的方式
        /// </summary>
        /// <returns> 请求的方式 </returns>
        public string GetConnMethod() {
            return this.connMethod;
        }

        /// <summary>
        /// 返回 UA值， 该值会放到header里
        /// </summary>
        /// <returns> UA值， 该值会放到header里 </returns>
        public string GetUA() {
            return this.ua;
        }

        /// <summary>
        /// Needs a ret array in the reply: without one, ret is null and reading its Count throws to
        /// the caller.
        /// </summary>
        protected virtual bool ParseJsonRet(Dictionary<string, object> res, JObject jsonObj, List<string> emptyDataCodeList = null) {
            var ret = jsonObj.SelectToken("ret") as JArray;
            var result = false;
            // Always present, so callers can read them without checking. Every entry sets errCode;
            // a reply with no entry keeps the helper's own errCode, or reports bad response data.
            res["errorinfo"] = "";
            if (!res.ContainsKey("errCode")) {
                res["errCode"] = (int)TbResultCode.TBR_BAD_RESPONSE_DATA;
            }
            for (int i = 0; i < ret.Count; i++) {
                var errorRet = ret[i].ToString();
                // The first entry containing SUCCESS ends the scan with true and errCode success.
                // Otherwise later entries overwrite errCode and errorinfo, so the last failure
                // wins. Example: ["FAIL_X::bad", "SUCCESS::ok"] returns true but keeps errorinfo
                // "bad".
                if (errorRet.IndexOf("SUCCESS") >= 0) {
                    res["errCode"] = (int)TbResultCode.TBR_SUCCESS;
                    result = true;
                    break;
                } else if (Tools.isNeedLogin(errorRet)) {
                    // 需要用户登录
                    res["errCode"] = (int)TbResultCode.TBR_NEED_LOGIN_FIRST;
                    // Keeps the text after the first '::', so an entry "CODE::message" gives
                    // "message".
                    res["errorinfo"] = errorRet.Substring(errorRet.IndexOf("::") + 2);
                } else if (emptyDataCodeList != null && Tools.ListStrPartialContains(errorRet, emptyDataCodeList) && errorRet.IndexOf("::") >= 0) {
                    res["errCode"] = (int)TbResultCode.TBR_NO_DATA;
                    res["errorinfo"] = errorRet.Substring(errorRet.IndexOf("::") + 2);
                } else if (errorRet.IndexOf("SUCCESS") < 0 && errorRet.IndexOf("::") >= 0) {
                    res["errCode"] = (int)TbResultCode.TBR_NET_ERROR;
                    // Entries carrying ERR_CODE put their text into errorCodeInfo instead, leaving
                    // errorinfo as set so far.
                    if (errorRet.IndexOf("ERR_CODE") >= 0) {
                        res["errorCodeInfo"] = errorRet.Substring(errorRet.IndexOf("::") + 2);
                    } else {
                        res["errorinfo"] = errorRet.Substring(errorRet.IndexOf("::") + 2);
                    }
                } else {
                    // An entry with neither SUCCESS nor '::' sets a net error without any info
                    // text.
                    res["errCode"] = (int)TbResultCode.TBR_NET_ERROR;
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 设置m_params
        /// </summary>
        public virtual void SetParam(string key, Object value) {
            // A repeated key replaces the earlier value.
            try {
                if (m_params == null) {
                    m_params = new Dictionary<string, object>();
                }
                m_params[key] = value;
            } catch (Exception e) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, e.StackTrace);
            }
        }

        /// <summary>
        /// 获取m_params
        /// </summary>
        /// <returns> m_params </returns>
        public virtual Dictionary<string, object> GetParams() {
            return m_params;
        }

        /// <summary>
        /// 获取key对应的value值，eg:param.get("mResultCode")
        /// </summary>
        public virtual object GetParam(string key) {
            object value = null;
            try {
                m_params.TryGetValue(key, out value);
            } catch (Exception e) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, e.StackTrace);
            }

            return value;
        }

        /// <summary>
        /// 删除某连接param
        /// </summary>
        public virtual void RemoveParam(string key) {
            try {
                // A missing key, or a dictionary not yet created, makes this a no-op.
                if (m_params != null && m_params.ContainsKey(key)) {
                    m_params.Remove(key);
                }
            } catch (Exception e) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, e.StackTrace);
            }
        }

        /// <summary>
        /// 设置mTopApiParams
        /// </summary>
        public virtual void SetMtopApiParams(string key, Object value) {
            try {
                if (m_TopApiParams == null) {
                    m_TopApiParams = new Dictionary<string, object>();
                }
                m_TopApiParams[key] = value;
            } catch (Exception e) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, e.StackTrace);
            }
        }

        /// <summary>
        /// 获取m_TopApiParams
        /// </summary>
        /// <returns> m_TopApiParams </returns>
        public virtual Dictionary<string, object> GetMtopApiparams() {
            return m_TopApiParams;
        }

        /// <summary>
        /// 获取key对应的value值，eg:param.get("mResultCode")
        /// </summary>
        public virtual object GetMtopApiParam(string key) {
            object value = null;
            try {
                // As in GetParam, a dictionary not yet created makes this log the exception and
                // return null.
                m_TopApiParams.TryGetValue(key, out value);
            } catch (Exception e) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, e.StackTrace);
            }

            return value;
        }

        /// <summary>
        /// 删除某连接param
        /// </summary>
        public virtual void RemoveMtopParam(string key) {
            try {
                if (m_TopApiParams != null && m_TopApiParams.ContainsKey(key)) {
                    m_TopApiParams.Remove(key);
                }
            } catch (Exception e) {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, e.StackTrace);
            }
        }

        /// <summary>
        /// Empties the dictionary but keeps the instance, unlike the null state before the first
        /// SetMtopApiParams.
        /// </summary>
        public virtual void RemoveAllMtopParams() {
            if (m_TopApiParams != null) {
                m_TopApiParams.Clear();
            }
        }

        /// <summary>
        /// 获取请求url
        /// </summary>
        public virtual string GetRequestFullUrl() {
            // A builder result that already contains http: or https: is taken as the whole URL,
            // and the host is ignored.
            string reqStr = BuildReq(this.Builder);
            if (reqStr.IndexOf("http:") >= 0 || reqStr.IndexOf("https:") >= 0) {
                return reqStr;
            } else {
                // The joiner depends on the host. "h/x.do?" with "a=1" gives "h/x.do?a=1",
                // "h/x.do?k=2" gives "h/x.do?k=2&a=1", and "h/x.do" gives "h/x.do?a=1"; an empty
                // query returns the host alone. An empty host also passes this first test, since
                // -1 equals 0 - 1, and yields the query by itself.
                if (GetRequestHostUrl().IndexOf("?") == GetRequestHostUrl().Length - 1 && !Tools.IsNullOrEmpty(reqStr)) {
                    return GetRequestHostUrl() + reqStr;
                } else if (GetRequestHostUrl().IndexOf("?") > 0 && !Tools.IsNullOrEmpty(reqStr)) {
                    return GetRequestHostUrl() + "&" + reqStr;
                } else if (!Tools.IsNullOrEmpty(reqStr)) {
                    return GetRequestHostUrl() + "?" + reqStr;
                } else {
                    return GetRequestHostUrl();
                }
            }
        }

        /// <summary>
        /// If this is left null, BuildReq yields the empty string and the URL is the host alone.
        /// </summary>
        protected ReqBuilder Builder { get; set; }

        /// <summary>
        /// 根据_Builder建立请求url
        /// </summary>
        protected virtual string BuildReq(ReqBuilder _Builder) {
            string reqStr = "";
            if (_Builder != null) {
                reqStr = _Builder.buildReq(this, this.ReqType);
            }
            return reqStr;
        }

        /// <summary>
        /// 获取请求项字符串
        /// </summary>
        public virtual string GetRequestStr(string fullUrl) {
            string sRequestStr = "";
            int index = fullUrl.IndexOf('/', 9);
            if (index >= 0) {
                sRequestStr = fullUrl.Substring(index);
            }
            LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "RequestStr=" + sRequestStr);
            return sRequestStr;
        }

        /// <summary>
        /// 获取主机端口
        /// </summary>
        public virtual string GetRequestHost(string fullUrl) {
            string hostPort = "";
            if (fullUrl != null && !"".Equals(fullUrl)) {
                int index = fullUrl.IndexOf("/", 9);
                int start = fullUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? 8 : 7;
                if (index >= 0) {
                    hostPort = fullUrl.Substring(start, index - start);
                }
            }
            LogMgr.log(LogMgr.DEBUG_LEVEL_INFO, "requestHost=" + hostPort);
            return hostPort;
        }
    }
}
