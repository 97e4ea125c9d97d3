// A replacement of the shop's API server, written for this project; it is not the real server.
// Accounts and the system calls: time stamp, config, app token, login, auto-login, user info,
// update check, feedback, statistics counts and remote pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Newtonsoft.Json.Linq;

namespace DorviNix.ApiServer
{
    /// <summary>What every area's handlers share: the store and who is asking.</summary>
    public abstract class ApiBase
    {
        protected readonly Store S;
        protected ApiBase(Store store) { S = store; }

        /// <summary>
        /// The caller: a valid sid (query or data), or TOP session; when the request carries none
        /// of them at all, the session last opened from the same device (imei). Null if none.
        /// </summary>
        protected User OptUser(Req r)
        {
            bool presented = false;
            foreach (string key in new[] { "sid", "session", "s_id" })
            {
                foreach (string v in new[] { r.Data[key] == null ? null : (string)r.Data[key], r.Q(key) })
                {
                    if (v == null) continue;
                    presented = true;
                    Session s;
                    if (v.Length > 0 && S.Sessions.TryGetValue(v, out s)) return s.User;
                }
            }
            if (presented) return null;
            Session d;
            string imei = r.Q("imei");
            return imei != null && S.DeviceSessions.TryGetValue(imei, out d) ? d.User : null;
        }

        protected User NeedUser(Req r)
        {
            User u = OptUser(r);
            if (u == null) throw new ApiFail(AccountApi.NeedLoginCode, "登录已失效，请重新登录");
            return u;
        }

        protected static string Need(Req r, string key, string what)
        {
            string v = r.P(key);
            if (string.IsNullOrWhiteSpace(v)) throw new ApiFail("FAIL_BIZ_PARAM_MISSING", "缺少参数 " + key + "（" + what + "）");
            return v.Trim();
        }
    }

    public sealed class AccountApi : ApiBase
    {
        public const string NeedLoginCode = "ERR_SID_INVALID";

        public AccountApi(Store s) : base(s) { }

        public void Register(Dictionary<string, Func<Req, JObject>> api3, Dictionary<string, Func<Req, JObject>> router)
        {
            api3["mtop.common.getTimestamp"] = r => J.O("t", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
            api3["com.norvalia.client.sys.config"] = Config;
            api3["com.norvalia.client.sys.getAppToken"] = AppToken;
            api3["com.norvalia.client.sys.login"] = Login;
            api3["com.norvalia.client.sys.autoLogin"] = AutoLogin;
            api3["com.norvalia.client.sys.updatecheck"] = UpdateCheck;
            api3["com.norvalia.client.user.feedback"] = FeedBack;
            router["norvalia.user.get"] = UserGet;
        }

        private JObject Config(Req r)
        {
            JObject data = new JObject();
            foreach (string item in (r.P("items") ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                string v;
                data[item] = S.Seed.config.TryGetValue(item, out v) ? v : "";
            }
            return data;
        }

        private JObject AppToken(Req r)
        {
            string token = S.RandomHex(20);
            S.AppTokens[token] = r.P("key") ?? "";
            return J.O("pubKey", S.Modulus.ToString() + "\\n" + S.PublicExponent.ToString(), "token", token);
        }

        private JObject Login(Req r)
        {
            string name = r.P("username") ?? "", token = r.P("token") ?? "", key;
            if (!S.AppTokens.TryGetValue(token, out key) || (key.Length > 0 && !string.Equals(key, name, StringComparison.OrdinalIgnoreCase)))
                throw new ApiFail("FAIL_TOKEN_INVALID", "登录令牌已失效，请重新登录");
            S.AppTokens.Remove(token);
            User u;
            if (!S.Users.TryGetValue(name, out u)) u = S.UserByNick(name);
            string plain = S.DecryptPassword(r.P("password"));
            if (u == null || plain == null || plain != u.Seed.password)
                throw new ApiFail("ERROR_PASSWORD_NOT_MATCH", "您输入的账户名和密码不匹配");
            Session s = S.NewSession(u, r.Q("imei"));
            u.AutoToken = S.RandomHex(20);
            return J.O("sid", s.Sid, "time", DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString(), "ecode", s.Ecode, "nick", u.Nick,
                "userId", u.Id, "topSession", s.TopSession, "logintime", DateTimeOffset.Now.ToUnixTimeSeconds().ToString(), "token", u.AutoToken);
        }

        private JObject AutoLogin(Req r)
        {
            string token = r.P("token") ?? "";
            User u = token.Length == 0 ? null : S.Users.Values.FirstOrDefault(x => x.AutoToken == token);
            if (u == null) throw new ApiFail("FAIL_AUTOLOGIN_TOKEN_INVALID", "自动登录已失效，请重新登录");
            Session s = S.NewSession(u, r.Q("imei"));
            return J.O("sid", s.Sid, "logintime", DateTimeOffset.Now.ToUnixTimeSeconds().ToString(), "nick", u.Nick, "ecode", s.Ecode, "topSession", s.TopSession);
        }

        private JObject UserGet(Req r)
        {
            string nick = r.P("nick");
            User u = string.IsNullOrEmpty(nick) ? NeedUser(r) : S.UserByNick(nick);
            if (u == null) throw new ApiFail("USER_NOT_EXIST", "用户不存在");
            int finished = S.Orders.Count(o => o.User == u && o.Status == "TRADE_FINISHED");
            int good = u.Seed.goodNum + finished, total = u.Seed.totalNum + finished;
            return J.O("user", J.O(
                "user_id", u.Id, "nick", u.Nick, "sex", u.Seed.sex, "avatar", "http://img.norvalia.example/avatar/" + u.Id + ".jpg",
                "created", u.Seed.created, "last_visit", Store.Time(u.LastVisit),
                "buyer_credit", J.O("good_num", good.ToString(), "level", (u.Seed.level + good / 50).ToString(), "score", good.ToString(), "total_num", total.ToString()),
                "seller_credit", J.O("good_num", "0", "level", "0", "score", "0", "total_num", "0"),
                "location", J.O("city", u.Seed.city, "state", u.Seed.state, "country", "中国")));
        }

        private JObject UpdateCheck(Req r)
        {
            string ttid = r.Q("ttid") ?? "";
            string mine = ttid.Contains("_") ? ttid.Substring(ttid.LastIndexOf('_') + 1) : (r.Q("v") ?? "");
            Version have, newest = Version.Parse(S.Seed.version.newest);
            bool update = Version.TryParse(mine, out have) && have < newest;
            return J.O("desc", update ? S.Seed.version.desc : "已是最新版本", "isupdate", update ? "1" : "0", "currentver", S.Seed.version.newest,
                "url", update ? S.Seed.version.url : "", "enf", update ? S.Seed.version.force : "0", "size", update ? S.Seed.version.size : "");
        }

        private JObject FeedBack(Req r)
        {
            User u = NeedUser(r);
            string content = (r.P("content") ?? "").Trim();
            if (content.Length == 0) throw new ApiFail("FAIL_BIZ_CONTENT_EMPTY", "反馈内容不能为空");
            if (content.Length > 500) throw new ApiFail("FAIL_BIZ_CONTENT_TOO_LONG", "反馈内容不能超过500字");
            Feedback f = new Feedback { Id = S.NewId("fb"), User = u, Content = content, AppType = r.P("apptype") ?? "", Time = DateTime.Now };
            S.Feedbacks.Add(f);
            return J.O("feedbackId", f.Id, "count", S.Feedbacks.Count(x => x.User == u).ToString());
        }

        /// <summary>Statistics: counts per client action (clt_act), e.g. startup, login1.</summary>
        public JObject Count(Req r)
        {
            string act = r.Q("clt_act") ?? "unknown";
            int n;
            S.StatCounts.TryGetValue(act, out n);
            S.StatCounts[act] = n + 1;
            return J.O("act", act, "count", (n + 1).ToString());
        }

        /// <summary>A remote page: loose XAML built from the seed's page of that name.</summary>
        public Reply RemotePageXaml(Req r)
        {
            string p = r.Path;
            int at = p.LastIndexOf("wp7_client_", StringComparison.OrdinalIgnoreCase) + "wp7_client_".Length;
            string name = p.Substring(at, p.Length - at - ".xaml".Length);
            RemotePage page = S.Seed.remotePages.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase));
            if (page == null)
            {
                Console.Error.WriteLine("unknown remote page: " + r.RawUrl);
                Reply missing = Reply.Text("no remote page " + name, "text/plain; charset=utf-8");
                missing.Status = 404;
                return missing;
            }
            string text = page.title + "\n" + page.text.Replace("{goods}", S.GoodList.Count.ToString()).Replace("{sellers}", S.Sellers.Count.ToString());
            string xaml = "<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" TextWrapping=\"Wrap\" Text=\""
                + SecurityElement.Escape(text).Replace("\n", "&#10;") + "\" />";
            return Reply.Text(xaml, "application/xaml+xml; charset=utf-8");
        }
    }
}
