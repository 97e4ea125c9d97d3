/*
 * Runs a two-step password login and a stored-token auto-login, and keeps the resulting session in
 * static fields so any caller can read it through the static getters. Login sends the app-token
 * request first; AsyncRequestCallback reads the public key and token from its reply and, via
 * notifyLoginDone, calls DoLogin, which RSA-encrypts the password and sends the login request.
 * AutoLogin reads the persisted flag, user name and token and sends the auto-login request,
 * fetching a timestamp first while Tools.MillisecondsTimeGap is 0. Responses update the static
 * state, write or delete keys through PersistMgr, and raise the static LoginSuccessed or
 * LoginFailed events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.norvalia.common;
using com.norvalia.MD5;
using com.norvalia.RSA;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class LoginImp : BaseBusiness, LoginNotifier
    {
        /// <summary>
        /// Every request is built from this one object. DoLogin and AutoLogin overwrite only the
        /// fields they send, so any other field keeps the value from an earlier attempt.
        /// </summary>
        private LoginParam m_loginparam = null;
        /// <summary>
        /// There is one ApiRequest per request type, each bound to a LoginConnHelper of that type.
        /// Release sets all three to null; only the login and auto-login requests are recreated on
        /// demand.
        /// </summary>
        private ApiRequest m_loginreq = null;
        private ApiRequest m_getapptokenreq = null;
        private ApiRequest m_autologinreq = null;
        public string picurl { get; set; }
        private LoginRecord m_lr = new LoginRecord();
        private string errorinfo;
        /// <summary>
        /// This flag is only ever set to true in this class. Once set, every later LoginParamSet
        /// call adds the check-code parameters whenever the stored id and code are non-null.
        /// </summary>
        private bool m_needcheckCode;
        /// <summary>
        /// Taken from the checkCodeId field of a check-code error response; DoLogin copies it into
        /// the next request.
        /// </summary>
        private string m_checkCodeId;
        private string m_checkCode;
        private string m_pubKey;
        /// <summary>
        /// Holds the lowercase RSA-encrypted password produced by DoLogin; it is copied into the
        /// LoginRecord on success.
        /// </summary>
        private string m_targetMD5PW;
        private string m_token;
        /// <summary>
        /// The static fields hold a session shared by all instances. clear() sets the session
        /// strings to null while LogOut sets them to empty strings, so getters such as GetSID can
        /// return either null or an empty string when no one is logged in.
        /// </summary>
        private static string m_nick;
        private static string m_userId;
        private static string m_sid = "";
        private string m_time;
        private static string m_loginEcode;
        private static string m_topSession = "";
        private long m_logintime;

        private static bool m_isLogined;
        private bool m_AutoLogin;
        private int m_passwordsize;

        /**
         * 验证码图片地址
         */
        private string m_checkCodeUrl;
        /// <summary>
        /// The password is held in plain form between Login and DoLogin, which encrypts it once the
        /// app-token reply has supplied the public key.
        /// </summary>
        private string m_password;

        /// <summary>
        /// These are request parameter names. The setParam and setMtopApiParams calls below use
        /// them as keys, and each remove-then-set pair relies on using the same key to replace a
        /// value left from an earlier request.
        /// </summary>
        private static string LOGIN_IN_PARAM_TOKEN = "token";
        private static string LOGIN_IN_PARAM_IMEI = "imei";
        private static string LOGIN_IN_PARAM_IMSI = "imsi";
        private static string LOGIN_IN_PARAM_APPKEY = "appKey";
        private static string LOGIN_IN_PARAM_TOPTOKEN = "topToken";
        private static string LOGIN_IN_PARAM_USERNAME = "username";
        private static string LOGIN_IN_PARAM_PASSWORD = "password";
        private static string LOGIN_IN_PARAM_CHECKCODE = "checkCode";
        private static string LOGIN_IN_PARAM_CHECKCODEID = "checkCodeId";
        private static string LOGIN_IN_PARAM_VERSION = "v";
        private static string LOGIN_IN_PARAM_TIME = "t";
        private static string LOGIN_IN_PARAM_TTID = "ttid";
        private static string LOGIN_IN_PARAM_DATA = "data";
        private static string LOGIN_IN_PARAM_KEY = "key";

        /**
         * 登录初始化
         */
        public LoginImp()
        {
            // The fields start out null, so each check passes and the constructor creates the
            // parameter object and all three requests.
            if (m_loginparam == null)
            {
                m_loginparam = new LoginParam();
            }
            if (m_loginreq == null)
            {
                m_loginreq = new ApiRequest(new LoginConnHelper(BusinessRequestType.LOGIN_REQ));
            }
            if (m_getapptokenreq == null)
            {
                m_getapptokenreq = new ApiRequest(new LoginConnHelper(BusinessRequestType.GET_APPTOKEN));
            }
            if (m_autologinreq == null)
            {
                m_autologinreq = new ApiRequest(new LoginConnHelper(BusinessRequestType.AUTO_LOGIN_REQ));
            }
        }

        public void Release()
        {
            // Login and AutoLogin must not be called after this. They use m_loginparam without
            // recreating it, and Login also uses m_getapptokenreq; DoLogin and AutoLogin rebuild
            // only their own request.
            m_loginparam = null;
            m_loginreq = null;
            m_getapptokenreq = null;
            m_autologinreq = null;
        }

        /// <summary>
        /// 清除过时的登录状态，如SID等
        /// </summary>
        public static void clear()
        {
            // Unlike LogOut, this leaves persisted keys untouched and nulls the strings instead of
            // emptying them; m_nick and m_userId are kept.
            m_isLogined = false;
            m_sid = null;
            m_topSession = null;
            m_loginEcode = null;
        }

        public static string GetNick()
        {
            // Falls back to the name persisted under LUN when none is held in memory. A successful
            // password login writes LUN, and neither LogOut nor ClearAutoLogin deletes it.
            if (m_nick != null && m_nick != "")
            {
                return m_nick;
            }
            else
            {
                return Convert.ToString(PersistMgr.getInstance().load("LUN"));
            }
        }
        public static string GetUid()
        {
            return m_userId;
        }
        public static string GetSID()
        {
            return m_sid;
        }
        public static string GetTopSeesion()
        {
            return m_topSession;
        }

        public static string GetEcode()
        {
            return m_loginEcode;
        }
        public static bool IsLoaded()
        {
            // True only after a login or auto-login reply whose errCode is success; clear,
            // SetNeedLogin and LogOut reset it.
            return m_isLogined;
        }
        public static void SetNeedLogin()
        {
            m_isLogined = false;
        }
        public static void ClearAutoLogin()
        {
            // Deletes LA and TOKEN, which AutoLogin reads, plus LOGINECODE. LUN, SID and LPS stay
            // in place.
            PersistMgr.getInstance().delete("LA");
            PersistMgr.getInstance().delete("TOKEN");

            PersistMgr.getInstance().delete("LOGINECODE");
        }
        //清除登录状态
        public static void LogOut()
        {
            // Empties the in-memory session, then deletes every persisted login key this class
            // writes except LUN.
            m_sid = "";
            m_loginEcode = "";
            m_topSession = "";
            m_isLogined = false;

            PersistMgr.getInstance().delete("LPS");
            PersistMgr.getInstance().delete("LPW");
            PersistMgr.getInstance().delete("LA");
            PersistMgr.getInstance().delete("TOKEN");
            PersistMgr.getInstance().delete("SID");
            PersistMgr.getInstance().delete("LOGINECODE");
        }
        /**
         * 取得登录结果，是否需要验证码
         */
        public bool IsNeedCheckCode()
        {
            // Becomes true when a login reply reports a check-code error and stays true for the
            // rest of this object's life.
            return m_needcheckCode;
        }

        /**
         * 获取apptoken请求参数配置
         */
        private void GetApptokenParamSet(String _username)
        {
            // The app-token request carries only the version and the user name, which is sent
            // under the key parameter.
            m_getapptokenreq.setParam(LOGIN_IN_PARAM_VERSION, "2.0");
            m_getapptokenreq.setMtopApiParams(LOGIN_IN_PARAM_KEY, _username);
        }

        /**
         * 登录请求参数配置
         */
        private void LoginParamSet(LoginParam _loginparam)
        {
            // Each call rewrites the parameters on the shared m_loginreq, so the same request
            // object can be sent again for each attempt.
            m_loginreq.setParam(LOGIN_IN_PARAM_VERSION, "v2");
            m_loginreq.setParam(LOGIN_IN_PARAM_TIME, _loginparam.m_time);
            m_loginreq.setParam(LOGIN_IN_PARAM_TTID, _loginparam.m_ttid);

            m_loginreq.setParam(LOGIN_IN_PARAM_IMEI, _loginparam.m_imei);
            m_loginreq.setParam(LOGIN_IN_PARAM_IMSI, _loginparam.m_imsi);

            m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_TOKEN, _loginparam.m_token);
            m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_USERNAME, _loginparam.m_targetUserName);
            m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_PASSWORD, _loginparam.m_targetMD5PW);

            // The check-code parameters are removed first so that a retry without a check code
            // does not resend the previous one. The condition tests the instance fields
            // m_checkCodeId and m_checkCode, but the values sent come from _loginparam.
            m_loginreq.removeMtopParam(LOGIN_IN_PARAM_CHECKCODE);
            m_loginreq.removeMtopParam(LOGIN_IN_PARAM_CHECKCODEID);
            if (m_needcheckCode && m_checkCodeId != null && m_checkCode != null)
            {
                m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_CHECKCODE, _loginparam.m_checkCode);
                m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_CHECKCODEID, _loginparam.m_checkCodeId);
            }

            m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_APPKEY, _loginparam.m_appkey);

            // The top token is likewise removed first and is added only when it is non-empty.
            m_loginreq.removeMtopParam(LOGIN_IN_PARAM_TOPTOKEN);
            if (_loginparam.m_toptoken != null && _loginparam.m_toptoken != "")
            {
                m_loginreq.setMtopApiParams(LOGIN_IN_PARAM_TOPTOKEN, _loginparam.m_toptoken);
            }
        }

        /**
         * 跳过自动登陆请求参数配置
         */
        private void AutoLoginParamSet(LoginParam _loginparam)
        {
            // Follows the same scheme as LoginParamSet, but sends the persisted token with version
            // "*" and no user name, password or check code.
            m_autologinreq.setParam(LOGIN_IN_PARAM_VERSION, "*");
            m_autologinreq.setParam(LOGIN_IN_PARAM_TIME, _loginparam.m_time);
            m_autologinreq.setParam(LOGIN_IN_PARAM_TTID, _loginparam.m_ttid);
            m_autologinreq.setParam(LOGIN_IN_PARAM_IMEI, _loginparam.m_imei);
            m_autologinreq.setParam(LOGIN_IN_PARAM_IMSI, _loginparam.m_imsi);
            m_autologinreq.setMtopApiParams(LOGIN_IN_PARAM_TOKEN, _loginparam.m_token);
            m_autologinreq.setMtopApiParams(LOGIN_IN_PARAM_APPKEY, _loginparam.m_appkey);
            m_autologinreq.removeMtopParam(LOGIN_IN_PARAM_TOPTOKEN);
            if (_loginparam.m_toptoken != null && _loginparam.m_toptoken != "")
            {
                m_autologinreq.setMtopApiParams(LOGIN_IN_PARAM_TOPTOKEN, _loginparam.m_toptoken);
            }
        }

        /**
         * 完成登陆过程
         */
        private void DoLogin(String username, String password, String checkcode, String pubkey,
                              String token, String appkey)
        {
            if (m_loginreq == null)
            {
                m_loginreq = new ApiRequest(new LoginConnHelper(BusinessRequestType.LOGIN_REQ));
            }
            // Tools.getLongDateTime is divided by 1000 with integer truncation, e.g. 1,234,567
            // becomes 1,234. This same lTime feeds both the t parameter and the top token below.
            long lTime = Tools.getLongDateTime() / 1000;
            m_loginparam.m_appkey = appkey;

            //调用两次登录接口之间验证码还在，也无法改变输入框的  cacheText 所以加下面这句 
            if (checkcode != null && checkcode != "" && m_checkCodeId != null && m_checkCodeId != "")
            {
                // When either value is empty, the check-code fields of m_loginparam keep whatever
                // an earlier call left in them.
                m_loginparam.m_checkCode = checkcode;
                m_loginparam.m_checkCodeId = m_checkCodeId;
            }
            // m_nick holds the typed user name until a successful reply replaces it with the
            // server's nick.
            m_nick = username;
            m_pubKey = pubkey;
            m_token = token;

            m_loginparam.m_pubkey = pubkey;
            // imei and imsi both receive the same device id.
            m_loginparam.m_imei = SystemParams.GetDeviceUIdParam();
            m_loginparam.m_imsi = SystemParams.GetDeviceUIdParam();
            m_loginparam.m_targetUserName = username;
            // Encrypted with the key taken from the app-token reply, then lowercased; the same
            // string is stored in the LoginRecord after success.
            m_targetMD5PW = RSAUtil.RSAEncrypt(password,m_pubKey).ToLower();
            m_loginparam.m_targetMD5PW = m_targetMD5PW;

            m_loginparam.m_time = Convert.ToString(lTime);
            m_loginparam.m_token = m_token;
            m_loginparam.m_ttid = BaseConfigRes.Ttid;
            // Derived from the user name, app secret, app key and lTime, so it must use the same
            // lTime as the t parameter.
            m_loginparam.m_toptoken = MD5Util.genLoginTopToken(m_nick, BaseConfigRes.GetAppSecret(), BaseConfigRes.GetAppKey(), lTime);
            LoginParamSet(m_loginparam);
            // Registers itself before sending so that it is notified of the login reply.
            m_loginreq.registerObserver(this);
            //触发请求
            m_loginreq.SendApiRequest(null, 3);
        }

        /// <summary>
        /// Continues the Login chain and is reached from AsyncRequestCallback only after the
        /// app-token reply succeeded. It passes the password and check code stored by Login
        /// together with the public key and token just read. Other request types are ignored.
        /// </summary>
        public void notifyLoginDone(int reqType, TbResultCode result, String description, Object context)
        {
            switch (reqType)
            {
                case BusinessRequestType.GET_APPTOKEN:
                    {
                        if (result == TbResultCode.RESULT_NOERROR)
                        {
                            DoLogin(m_nick, m_password, m_checkCode, m_pubKey, m_token, BaseConfigRes.GetAppKey());
                        }
                        break;
                    }
            }
        }

        #region TBEvent Handler

        /// <summary>
        /// Receives the TimeStampGetter result started by AutoLogin; only event id 2 is handled. On
        /// success AutoLogin runs again. On failure the stored auto-login data is removed and the
        /// failure is reported as an AUTO_LOGIN_REQ callback with an empty result dictionary.
        /// </summary>
        private void HandleTBEvent(object sender, TBEventArgs e)
        {
            switch (e.m_EventId)
            {
                case 2://获取timestamp
                    if (e.m_Result == TbResultCode.RESULT_NOERROR)
                    {
                        AutoLogin();
                    }
                    else
                    {
                        ClearAutoLogin();
                        base.AsyncRequestCallback(BusinessRequestType.AUTO_LOGIN_REQ,
                                                    e.m_Result,
                                                    e.m_Description,
                                                    e.m_Context,
                                                    new Dictionary<string, object>());
                    }
                    break;
            }
        }

        #endregion

        /**
         * 跳过登录并自动登录
         */

        public bool AutoLogin()
        {
            // While Tools.MillisecondsTimeGap is 0, a timestamp is fetched and false is returned;
            // HandleTBEvent calls AutoLogin again when the result arrives. Each such pass creates
            // a new TimeStampGetter with its own handler.
            if (Tools.MillisecondsTimeGap.Equals(0L))
            {
                TimeStampGetter tsg = new TimeStampGetter();
                tsg.HandleTBEvent += new EventHandler<TBEventArgs>(HandleTBEvent);
                tsg.FetchData(null);
                return false;
            }

            // clear() runs only once the timestamp check has passed, so the first pass leaves the
            // session state untouched.
            clear();
            // Convert.ToBoolean turns a missing value into false. In that case nothing is sent and
            // the method returns false.
            m_lr.IsAutoLogin = Convert.ToBoolean(PersistMgr.getInstance().load("LA"));
            m_AutoLogin = m_lr.IsAutoLogin;
            if (m_lr.IsAutoLogin)
            {
                // The user name and token come from what an earlier successful password login
                // persisted under LUN and TOKEN.
                m_loginparam.m_targetUserName = Convert.ToString(PersistMgr.getInstance().load("LUN"));
                m_lr.token = Convert.ToString(PersistMgr.getInstance().load("TOKEN"));
                if (m_autologinreq == null)
                {
                    m_autologinreq = new ApiRequest(new LoginConnHelper(BusinessRequestType.AUTO_LOGIN_REQ));
                }
                long lTime = Tools.getLongDateTime() / 1000;
                m_loginparam.m_token = m_lr.token;
                m_loginparam.m_appkey = BaseConfigRes.GetAppKey();
                m_loginparam.m_time = Convert.ToString(lTime);
                m_loginparam.m_imei = SystemParams.GetDeviceUIdParam();
                m_loginparam.m_imsi = SystemParams.GetDeviceUIdParam();
                m_loginparam.m_ttid = BaseConfigRes.Ttid;
                // The top token is built from the stored user name with the same lTime that is
                // sent as the t parameter.
                m_loginparam.m_toptoken = MD5Util.genLoginTopToken(m_loginparam.m_targetUserName, BaseConfigRes.GetAppSecret(), BaseConfigRes.GetAppKey(), lTime);
                AutoLoginParamSet(m_loginparam);
                m_autologinreq.registerObserver(this);
                m_autologinreq.SendApiRequest(null, 0);
                return true;
            }
            else
            {
                return false;
            }


        }

        /**
         * 登录请求
         */
        public void Login(String _username, String _password, String _checkcode, bool _autologin)
        {
            clear();
            m_AutoLogin = _autologin;
            m_nick = _username;
            // The password must not be null, because its Length is read next.
            m_password = _password;
            //记录初始的密码长度
            m_passwordsize = _password.Length;

            m_checkCode = _checkcode;
            m_loginparam.m_targetUserName = _username;
            m_nick = _username;
            m_loginparam.m_password = _password;
            
            //先取Token
            GetApptokenParamSet(m_loginparam.m_targetUserName);
            // Loads the persisted token into the record; the login request itself uses the token
            // returned by the app-token reply.
            m_lr.token = Convert.ToString(PersistMgr.getInstance().load("TOKEN"));
            if (!StatisticsCount.firstLoginState)
            {
                DoStatisticsCount statis = new DoStatisticsCount();
                statis.doCount(0);
            }
            // Login returns right after sending the app-token request; the outcome arrives later
            // through the LoginSuccessed and LoginFailed events.
            m_getapptokenreq.registerObserver(this);
            m_getapptokenreq.SendApiRequest(null, 3);

        }

        /// <summary>
        /// 异步请求回调
        /// </summary>
        /// <param name="reqType">请求类型</param>
        /// <param name="result">返回码</param>
        /// <param name="description">错误描述</param>
        /// <param name="context">请求时传进来的参数</param>
        /// <param name="auctionResult">返回数据</param>
        public override void AsyncRequestCallback(int reqType, TbResultCode result, 
            String description, Object context, Dictionary<String, Object> auctionResult)
        {
            // Dispatches on request type. Each branch checks the transport result first and then
            // the errCode the parser put in auctionResult; errCode is read with the indexer, so it
            // must be present.
            switch (reqType)
            {
                case BusinessRequestType.GET_APPTOKEN:
                    {
                        if (result == TbResultCode.RESULT_NOERROR)
                        {
                            m_getapptokenreq.getResponseObj();
                            Dictionary<String, Object> dict = auctionResult;
                            TbResultCode errCode = (TbResultCode)dict["errCode"];
                            if (errCode == TbResultCode.RESULT_NOERROR)
                            {
                                object strTemp = "";
                                // pubKey and token are optional. If either is absent, the value
                                // from an earlier reply stays and DoLogin uses it.
                                if (dict.TryGetValue("pubKey", out strTemp))
                                {
                                    m_pubKey = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("token", out strTemp))
                                {
                                    m_token = Convert.ToString(strTemp);
                                }
                                notifyLoginDone(reqType, result, description, context);
                            }
                            else
                            {
                                // App-token errors are reported as LOGIN_REQ events, so listeners
                                // see them as login failures; LoginFailed is not raised on this
                                // path.
                                TBEventArgs tbEvent = new TBEventArgs(BusinessRequestType.LOGIN_REQ);
                                if (errCode != TbResultCode.RESULT_NOERROR)
                                {
                                    tbEvent.m_Result = errCode;
                                }
                                tbEvent.m_Description = description;
                                tbEvent.m_Context = context;
                                OnHandleTBEvent(tbEvent);
                            }

                        }
                        else
                        {
                            // A transport failure of the app-token request is likewise passed to
                            // the base callback typed as LOGIN_REQ.
                            base.AsyncRequestCallback(BusinessRequestType.LOGIN_REQ, result, description, context, auctionResult);
                        }
                        break;
                    }
                case BusinessRequestType.LOGIN_REQ:
                    {
                        if (result == TbResultCode.RESULT_NOERROR)
                        {
                            TBEventArgs tbEvent = new TBEventArgs(BusinessRequestType.LOGIN_REQ);
                            m_loginreq.getResponseObj();
                            Dictionary<String, Object> dict = auctionResult;
                            Object strTemp = "";
                            TbResultCode errCode = (TbResultCode)dict["errCode"];
                            if (errCode == TbResultCode.RESULT_NOERROR)
                            {
                                #region 数据处理
                                // Every field is optional, and an absent one keeps its previous
                                // value. This includes m_userId, which clear() does not reset.
                                if (dict.TryGetValue("sid", out strTemp))
                                {
                                    m_sid = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("time", out strTemp))
                                {
                                    m_time = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("token", out strTemp))
                                {
                                    m_token = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("ecode", out strTemp))
                                {
                                    m_loginEcode = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("nick", out strTemp))
                                {
                                    m_nick = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("userId", out strTemp))
                                {
                                    m_userId = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("topSession", out strTemp))
                                {
                                    m_topSession = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("logintime", out strTemp))
                                {
                                    m_logintime = Convert.ToInt64(strTemp);
                                }
                                // m_isLogined is set before the record is persisted and the events
                                // are raised, so handlers already see IsLoaded() as true.
                                m_isLogined = true;

                                m_lr.IsAutoLogin = m_AutoLogin;
                                m_lr.md5PW = m_targetMD5PW;
                                m_lr.passwordsize = m_passwordsize;
                                m_lr.username = m_nick;
                                m_lr.token = m_token;
                                m_lr.loginEcode = m_loginEcode;
                                //存储登录成功后的用户名和密码
                                PersistMgr pm = PersistMgr.getInstance();
                                // AutoLogin and GetNick later read these keys. LUN receives the
                                // server nick if one came back, otherwise the typed user name.
                                pm.store("LPS", m_lr.passwordsize);
                                pm.store("LUN", m_lr.username);
                                pm.store("LA", m_lr.IsAutoLogin);
                                pm.store("TOKEN", m_lr.token);
                                pm.store("SID", m_sid);
                                pm.store("LOGINECODE", m_lr.loginEcode);
                                #endregion

                                if (errCode != TbResultCode.RESULT_NOERROR)
                                {
                                    tbEvent.m_Result = errCode;
                                }
                                tbEvent.m_Description = description;
                                tbEvent.m_Context = context;
                                // OnHandleTBEvent runs before OnLoginSuccessed, and both receive
                                // the same event object.
                                OnHandleTBEvent(tbEvent);
                                OnLoginSuccessed(tbEvent);
                            }
                            else if (errCode == TbResultCode.RESULT_LOGIN_NEED_AUTHCODE_ERROR ||
                                errCode == TbResultCode.RESULT_LOGIN_AUTHCODE_ERROR)
                            {
                                // LogOut clears the session and every persisted login key except
                                // LUN before the check-code data is read.
                                LogOut();
                                string tempdescription = "";
                                // picurl changes only when a checkCodeUrl is returned; otherwise
                                // it keeps the previous image address.
                                if (dict.TryGetValue("checkCodeUrl", out strTemp))
                                {
                                    m_checkCodeUrl = Convert.ToString(strTemp);
                                    picurl = m_checkCodeUrl;
                                    m_needcheckCode = true;
                                }
                                if (dict.TryGetValue("checkCodeId", out strTemp))
                                {
                                    m_checkCodeId = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("errorinfo", out strTemp))
                                {
                                    tempdescription = Convert.ToString(strTemp);
                                }
                                // strTemp is reused across the lookups, so here it reflects only
                                // the errorinfo lookup and is null when that key is missing. For
                                // example, a reply carrying checkCodeUrl but no errorinfo keeps
                                // the incoming description.
                                if (strTemp != null)
                                {
                                    description = tempdescription;
                                }
                                result = errCode;

                                // The flag is set even without a checkCodeUrl, so the next
                                // LoginParamSet sends check-code parameters whenever the stored id
                                // and code are non-null.
                                m_needcheckCode = true;
                                if (errCode != TbResultCode.RESULT_NOERROR)
                                {
                                    tbEvent.m_Result = errCode;
                                }
                                tbEvent.m_Description = description;
                                tbEvent.m_Context = context;
                                OnHandleTBEvent(tbEvent);
                                OnLoginFailed(tbEvent);
                            }
                            else
                            {
                                // Any other errCode logs out, takes errorinfo as the description
                                // when present, and raises both events; m_needcheckCode is left as
                                // it was.
                                LogOut();
                                if (dict.TryGetValue("errorinfo", out strTemp))
                                {
                                    string tempdescription = Convert.ToString(strTemp);
                                    if (tempdescription != null)
                                    {
                                        description = tempdescription;
                                    }
                                }
                                result = errCode;

                                if (errCode != TbResultCode.RESULT_NOERROR)
                                {
                                    tbEvent.m_Result = errCode;
                                }
                                tbEvent.m_Description = description;
                                tbEvent.m_Context = context;
                                OnHandleTBEvent(tbEvent);
                                OnLoginFailed(tbEvent);
                            }
                        }
                        else
                        {
                            // A transport failure raises LoginFailed with a null event and then
                            // calls the base callback.
                            OnLoginFailed(null);
                            base.AsyncRequestCallback(BusinessRequestType.LOGIN_REQ, result, description, context, auctionResult);
                        }
                    }
                    break;

                case BusinessRequestType.AUTO_LOGIN_REQ:
                    {
                        if (result == TbResultCode.RESULT_NOERROR)
                        {
                            TBEventArgs tbEvent = new TBEventArgs(BusinessRequestType.AUTO_LOGIN_REQ);
                            m_autologinreq.getResponseObj();
                            Dictionary<String, Object> dict = auctionResult;
                            TbResultCode errCode = (TbResultCode)dict["errCode"];
                            Object strTemp = "";
                            if (errCode == TbResultCode.RESULT_NOERROR)
                            {
                                // Auto-login reads fewer fields than password login: userId and
                                // token are not updated, and TOKEN and LUN are not rewritten.
                                if (dict.TryGetValue("sid", out strTemp))
                                {
                                    m_sid = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("logintime", out strTemp))
                                {
                                    m_logintime = Convert.ToInt64(strTemp);
                                }
                                if (dict.TryGetValue("nick", out strTemp))
                                {
                                    m_nick = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("topSession", out strTemp))
                                {
                                    m_topSession = Convert.ToString(strTemp);
                                }
                                if (dict.TryGetValue("ecode", out strTemp))
                                {
                                    m_loginEcode = Convert.ToString(strTemp);
                                }
                                m_lr.IsAutoLogin = true;
                                // m_passwordsize holds whatever this instance last set in Login,
                                // or 0 for a fresh instance; it is not persisted on this path.
                                m_lr.passwordsize = m_passwordsize;

                                m_lr.username = m_nick;
                                m_lr.loginEcode = m_loginEcode;
                                
                                //存储自动登录后的状态
                                PersistMgr.getInstance().store("SID", m_sid);
                                PersistMgr.getInstance().store("LA", m_lr.IsAutoLogin);
                                PersistMgr.getInstance().store("LOGINECODE", m_lr.loginEcode);

                                m_isLogined = true;
                                // OnLoginSuccessed runs here, before OnHandleTBEvent below, which
                                // reverses the password-login order; it receives null instead of
                                // the event.
                                OnLoginSuccessed(null);
                            }
                            else
                            {
                                // A rejected auto-login deletes LA, TOKEN and LOGINECODE, so
                                // AutoLogin returns false until a password login stores them
                                // again.
                                ClearAutoLogin();
                                String tempdescription = null;
                                if (dict.TryGetValue("errorinfo", out strTemp))
                                {
                                    tempdescription = Convert.ToString(strTemp);
                                }
                                // When "errorinfo" is absent or null, strTemp is null and
                                // description keeps the value passed in.
                                if (strTemp != null)
                                {
                                    description = tempdescription;
                                }
                                result = errCode;
                                OnLoginFailed(null);
                              
                            }
                            // Both branches reach this point, so OnHandleTBEvent fires on success
                            // and on failure; on failure tbEvent carries the server's errCode.
                            if (errCode != TbResultCode.RESULT_NOERROR)
                            {
                                tbEvent.m_Result = errCode;
                            }
                            tbEvent.m_Description = description;
                            tbEvent.m_Context = context;
                            OnHandleTBEvent(tbEvent);

                        }
                        else
                        {
                            // A transport failure also drops the stored auto-login data, then
                            // reports through the base callback and LoginFailed(null).
                            ClearAutoLogin();
                            base.AsyncRequestCallback(BusinessRequestType.AUTO_LOGIN_REQ, result, description, context, auctionResult);
                            OnLoginFailed(null);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The backing delegate is static, so subscribers are shared by every LoginImp. The
        /// instance that handled the reply is passed as sender.
        /// </summary>
        private static EventHandler<TBEventArgs> loginSuccessed;
        public static event EventHandler<TBEventArgs> LoginSuccessed
        {
            add
            {
                // A delegate already in the invocation list is skipped, so subscribing the same
                // handler twice still yields one call. Contains compares delegates by method and
                // target.
                if (loginSuccessed == null ||
                    (loginSuccessed != null && !loginSuccessed.GetInvocationList().Contains(value)))
                {
                    loginSuccessed += value;
                }
            }
            remove
            {
                loginSuccessed -= value;
            }
        }
        /// <summary>
        /// e is null after an auto-login success, so handlers must accept a null argument.
        /// </summary>
        protected virtual void OnLoginSuccessed(TBEventArgs e)
        {
            if (loginSuccessed != null)
                loginSuccessed(this, e);
        }
        private static EventHandler<TBEventArgs> loginFailed;
        public static event EventHandler<TBEventArgs> LoginFailed
        {
            add
            {
                if (loginFailed == null ||
                    (loginFailed != null && !loginFailed.GetInvocationList().Contains(value)))
                {
                    loginFailed += value;
                }
            }
            remove
            {
                loginFailed -= value;
            }
        }
        /// <summary>
        /// Raised with null on transport failures and on auto-login failures, and with the event on
        /// password-login errors.
        /// </summary>
        protected virtual void OnLoginFailed(TBEventArgs e)
        {
            if (loginFailed != null)
                loginFailed(this, e);
        }
    }
}
