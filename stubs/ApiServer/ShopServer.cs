// A replacement of the shop's API server, written for this project; it is not the real server.
// The HTTP side: a listener on 127.0.0.1, the request as the handlers see it, the envelopes the
// client's parsers read, and the dispatch on the path and the api=/method= parameter.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorviNix.ApiServer
{
    /// <summary>One request: its path, query (plus a form body if one came) and the JSON "data".</summary>
    public sealed class Req
    {
        public string Method, Path, RawUrl, Host;
        public NameValueCollection Query = new NameValueCollection();
        public JObject Data = new JObject();
        public string Api;

        public string Q(string key) { return Query[key]; }

        /// <summary>A parameter from the JSON data, else from the query string.</summary>
        public string P(string key)
        {
            JToken t = Data[key];
            if (t != null && t.Type != JTokenType.Null) return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            return Query[key];
        }

        public bool Has(string key) { return Data[key] != null || Query[key] != null; }

        public int Int(string key, int dflt)
        {
            int v;
            string s = P(key);
            return s != null && int.TryParse(s.Trim(), out v) ? v : dflt;
        }

        public string BaseUrl { get { return "http://" + Host; } }
    }

    public sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body;

        public static Reply Json(JToken t) { return new Reply { Body = Encoding.UTF8.GetBytes(t.ToString(Formatting.None)) }; }
        public static Reply Text(string s, string type) { return new Reply { ContentType = type, Body = Encoding.UTF8.GetBytes(s) }; }
    }

    public sealed class ShopServer : IDisposable
    {
        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        public Store Store { get; private set; }

        private HttpListener listener;
        private Thread thread;
        private readonly Dictionary<string, Func<Req, JObject>> api3 = new Dictionary<string, Func<Req, JObject>>();
        private readonly Dictionary<string, Func<Req, JObject>> api3Root = new Dictionary<string, Func<Req, JObject>>();
        private readonly Dictionary<string, Func<Req, JObject>> router = new Dictionary<string, Func<Req, JObject>>();
        private AccountApi account;
        private CatalogApi catalog;
        private TradeApi trade;

        /// <summary>Starts a server with a fresh store from the seed. Port 0 picks a free loopback port.</summary>
        public static ShopServer Start(int port)
        {
            ShopServer s = new ShopServer();
            s.Store = Store.FromSeed();
            s.account = new AccountApi(s.Store);
            s.catalog = new CatalogApi(s.Store);
            s.trade = new TradeApi(s.Store);
            s.account.Register(s.api3, s.router);
            s.catalog.Register(s.api3, s.api3Root, s.router);
            s.trade.Register(s.api3, s.router);
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                    s.listener = l;
                    s.Port = p;
                    break;
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (port != 0 || attempt >= 5) throw;
                }
            }
            s.thread = new Thread(s.Loop) { IsBackground = true, Name = "ShopServer:" + s.Port };
            s.thread.Start();
            return s;
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int p = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return p;
        }

        public void Stop()
        {
            HttpListener l = listener;
            listener = null;
            if (l != null) { try { l.Close(); } catch (Exception) { } }
        }

        public void Dispose() { Stop(); }

        private void Loop()
        {
            while (true)
            {
                HttpListener l = listener;
                if (l == null || !l.IsListening) return;
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            Reply reply;
            Req req = null;
            try
            {
                req = Read(ctx.Request);
                lock (Store) reply = Dispatch(req);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error on " + ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + ": " + e);
                reply = Reply.Json(Fail(req, "FAIL_SYS_INTERNAL_ERROR", "服务器内部错误"));
                reply.Status = 500;
            }
            Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath
                + (req != null && req.Api != null ? " " + req.Api : "") + " -> " + reply.Status + " (" + reply.Body.Length + " bytes)");
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        private static Req Read(HttpListenerRequest r)
        {
            Req req = new Req { Method = r.HttpMethod, Path = r.Url.AbsolutePath, RawUrl = r.RawUrl, Host = r.Headers["Host"] ?? r.Url.Authority };
            string query = r.Url.Query;
            req.Query = HttpUtility.ParseQueryString(query.StartsWith("?") ? query.Substring(1) : query, Encoding.UTF8);
            if (r.HasEntityBody)
            {
                string body;
                using (StreamReader sr = new StreamReader(r.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
                if (body.Length > 0 && (r.ContentType ?? "").Contains("form"))
                {
                    NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                    foreach (string k in form.AllKeys) if (k != null && req.Query[k] == null) req.Query[k] = form[k];
                }
            }
            string data = req.Query["data"];
            if (!string.IsNullOrEmpty(data))
            {
                try { req.Data = JObject.Parse(data); }
                catch (JsonException) { req.Data = null; }
            }
            req.Api = req.Query["api"] ?? req.Query["method"];
            return req;
        }

        // ---- envelopes ----
        public static JObject Ok(Req r, JObject data)
        {
            return new JObject { ["api"] = r.Api, ["v"] = r.Q("v") ?? "*", ["ret"] = new JArray("SUCCESS::调用成功"), ["data"] = data };
        }

        public static JObject Fail(Req r, string code, string message)
        {
            return new JObject { ["api"] = r == null ? null : r.Api, ["v"] = r == null ? "*" : r.Q("v") ?? "*", ["ret"] = new JArray(code + "::" + message), ["data"] = new JObject() };
        }

        private static JObject RouterError(string code, string subCode, string message)
        {
            return new JObject { ["error_response"] = new JObject { ["code"] = code, ["msg"] = "Remote service error", ["sub_code"] = subCode, ["sub_msg"] = message } };
        }

        // ---- dispatch ----
        private Reply Dispatch(Req r)
        {
            string p = r.Path.ToLowerInvariant();
            if (r.Data == null) return Reply.Json(Fail(r, "FAIL_SYS_PARAM_FORMAT_ERROR", "data 参数不是合法的 JSON"));
            if (p.EndsWith("/api3.do") || p.EndsWith("/api2.do")) return Api3(r);
            if (p.EndsWith("/router/rest")) return Router(r);
            try
            {
                if (p.EndsWith("/search.htm")) return Reply.Json(catalog.Search(r));
                if (p.EndsWith("/go/rgn/mobile/searchjson.html")) return Reply.Json(Ok(r, catalog.HotWords(r)));
                if (p.EndsWith("/auction/item_detail.htm")) return Reply.Json(catalog.SkuPage(r));
                if (p.EndsWith("/auction/wap_item_detail_attribute.htm")) return Reply.Json(catalog.DescriptionPage(r));
                if (p.EndsWith("/trade/rate/rate_index.htm")) return Reply.Json(catalog.RateIndex(r));
                if (p.Contains("/wp7_client_") && p.EndsWith(".xaml")) return account.RemotePageXaml(r);
                if (p == new Uri(Store.Seed.waterfallUrl).AbsolutePath.ToLowerInvariant()) return Reply.Text(catalog.Waterfall(r), "text/plain; charset=utf-8");
                if (p.EndsWith("/count.htm")) return Reply.Json(Ok(r, account.Count(r)));
                Reply page = trade.WebPage(r, p);
                if (page != null) return page;
                if (IsImage(p)) return new Reply { ContentType = "image/png", Body = Png(r.Path) };
            }
            catch (ApiFail f)
            {
                return Reply.Json(Fail(r, f.Code, f.Message));
            }
            Console.Error.WriteLine("unknown request: " + r.Method + " " + r.RawUrl);
            return Reply.Json(Fail(r, "FAIL_SYS_API_NOT_FOUNDED", "未知的请求 " + r.Path));
        }

        private Reply Api3(Req r)
        {
            Func<Req, JObject> h;
            string api = r.Api ?? "";
            try
            {
                if (api3Root.TryGetValue(api, out h)) return Reply.Json(h(r));
                if (api3.TryGetValue(api, out h)) return Reply.Json(Ok(r, h(r)));
            }
            catch (ApiFail f)
            {
                return Reply.Json(Fail(r, f.Code, f.Message));
            }
            Console.Error.WriteLine("unknown api: " + r.Method + " " + r.RawUrl);
            return Reply.Json(Fail(r, "FAIL_SYS_API_NOT_FOUNDED", "API不存在: " + api));
        }

        private Reply Router(Req r)
        {
            Func<Req, JObject> h;
            string method = r.Api ?? "";
            if (!router.TryGetValue(method, out h))
            {
                Console.Error.WriteLine("unknown method: " + r.Method + " " + r.RawUrl);
                return Reply.Json(RouterError("22", "isv.invalid-method", "不存在的方法名: " + method));
            }
            try
            {
                string name = method.Substring(method.IndexOf('.') + 1).Replace('.', '_') + "_response";
                return Reply.Json(new JObject { [name] = h(r) });
            }
            catch (ApiFail f)
            {
                if (f.Code == AccountApi.NeedLoginCode) return Reply.Json(RouterError("27", "invalid-sessionkey", f.Message));
                return Reply.Json(RouterError("15", "isv." + f.Code.ToLowerInvariant(), f.Message));
            }
        }

        private static bool IsImage(string p)
        {
            foreach (string ext in new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" })
                if (p.EndsWith(ext) || p.Contains(ext + "_")) return true;
            return p.Contains("/bao/") || p.Contains("/imgextra/") || p.Contains("/checkcode/");
        }

        // ---- a 1x1 PNG whose colour is computed from the path ----
        public static byte[] Png(string path)
        {
            uint h = 2166136261;
            foreach (char c in path) h = (h ^ c) * 16777619;
            byte[] raw = { 0, (byte)(h >> 16 | 0x80), (byte)(h >> 8 | 0x80), (byte)(h | 0x80) };
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type);
            s.Write(BigEndian((uint)data.Length), 0, 4);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            s.Write(BigEndian(Crc(t.Concat(data).ToArray())), 0, 4);
        }

        private static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        private static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }

    /// <summary>Small helpers the handlers share.</summary>
    public static class J
    {
        /// <summary>An object from key/value pairs; values become JSON as they are.</summary>
        public static JObject O(params object[] kv)
        {
            JObject o = new JObject();
            for (int i = 0; i + 1 < kv.Length; i += 2)
            {
                object v = kv[i + 1];
                o[(string)kv[i]] = v == null ? JValue.CreateNull() : v as JToken ?? JToken.FromObject(v);
            }
            return o;
        }

        public static JArray A<T>(IEnumerable<T> items, Func<T, JToken> f)
        {
            return new JArray(items.Select(f).ToArray());
        }

        public static int Pages(int total, int size) { return size <= 0 ? 1 : Math.Max(1, (total + size - 1) / size); }

        public static List<T> Page<T>(List<T> all, int page, int size)
        {
            if (page < 1) page = 1;
            if (size <= 0) size = 20;
            long skip = (long)(page - 1) * size;
            return skip >= all.Count ? new List<T>() : all.Skip((int)skip).Take(size).ToList();
        }

        public static string B(bool b) { return b ? "true" : "false"; }
    }
}
