/*
 * Tests SDK rules without the app. A ShopInfoBusiness fetch against a LoopbackServer with a fixed
 * body shows how the envelope's ret code becomes the event result. Connection helpers' SyncPaser
 * is fed parsed JSON directly, and request URLs built by helpers are split into query pairs. The
 * last test logs in through a loopback server that answers the app-token and login APIs, then
 * checks where the returned sid is added. Because both LoopbackServer and LoginImp change
 * process-wide state, the class joins the shared collection and logs out before and after that
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Security.Cryptography;
using System.Threading.Tasks;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.communication;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DorviNix.Tests
{
    /// <summary>
    /// The rules the SDK's jobs rest on: how a reply envelope becomes a result, how a request is
    /// built, and that the request-type names of a helper and its business class meet.
    /// </summary>
    [Collection("server")]
    public class SdkRulesTests
    {
        private static async Task<TBEventArgs> FetchShopInfo(string reply)
        {
            // Every request gets the same body; the server is disposed only after the result event
            // arrives, so successive calls run one after another.
            using (new LoopbackServer(request => reply))
            {
                var done = new TaskCompletionSource<TBEventArgs>();
                var business = new ShopInfoBusiness();
                business.HandleTBEvent += (s, e) => done.TrySetResult(e);
                business.FetchData("42");
                return await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
            }
        }

        [Fact]
        public async Task ReplyEnvelopeReachesTheBusinessClassAsItsResult()
        {
            TBEventArgs ok = await FetchShopInfo("{\"ret\":[\"SUCCESS::调用成功\"],\"data\":{\"id\":\"42\",\"title\":\"A &amp; B\"}}");
            // A success body, with or without data, gives a success result under the shop-info
            // request type.
            Assert.Equal(BusinessRequestType.GET_SHOPINFO_REQ, ok.m_EventId);
            Assert.Equal(TbResultCode.TBR_SUCCESS, ok.m_Result);

            TBEventArgs noData = await FetchShopInfo("{\"ret\":[\"SUCCESS::调用成功\"]}");
            Assert.Equal(TbResultCode.TBR_SUCCESS, noData.m_Result);

            // An ERR_SID_INVALID code maps to need-login, and the text after the double colon
            // becomes the description.
            TBEventArgs needLogin = await FetchShopInfo("{\"ret\":[\"ERR_SID_INVALID::请先登录\"],\"data\":{}}");
            Assert.Equal(TbResultCode.TBR_NEED_LOGIN_FIRST, needLogin.m_Result);
            Assert.Equal("请先登录", needLogin.m_Description);

            // Any other failure code maps to a net error that still carries its message.
            TBEventArgs failed = await FetchShopInfo("{\"ret\":[\"FAIL_BIZ_SHOP_CLOSED::店铺已关闭\"],\"data\":{}}");
            Assert.Equal(TbResultCode.TBR_NET_ERROR, failed.m_Result);
            Assert.Equal("店铺已关闭", failed.m_Description);
        }

        [Fact]
        public void HelpersReadEnvelopesByTheirOwnRules()
        {
            var shop = new GetShopInfoConnHelper().SyncPaser(
                JObject.Parse("{\"ret\":[\"SUCCESS::ok\"],\"data\":{\"id\":\"42\",\"title\":\"A &amp; B\"}}"), BusinessRequestType.GET_SHOPINFO_REQ);
            // This helper HTML-decodes the title, so &amp; reads as &.
            Assert.Equal("A & B", ((ShopInfoItem)shop["resultData"]).Title);

            // The address helper maps its own empty code to a no-data result rather than a
            // failure, with the message under errorinfo.
            var empty = new GetAddressConnHelper().SyncPaser(
                JObject.Parse("{\"ret\":[\"ADDRESS_EMPTY::没有收货地址\"]}"), TaoApiRequestType.TAOAPITYPE_GETADDRESS);
            Assert.Equal(TbResultCode.TBR_NO_DATA, (TbResultCode)empty["errCode"]);
            Assert.Equal("没有收货地址", empty["errorinfo"]);

            // This reply has no ret envelope at all; errCode 0 and the parsed URL item show that
            // the helper reads the items array directly.
            var waterfallUrl = new TmsConnHelper(HttpRequestType.REQUEST_TYPE_WF_URL).SyncPaser(
                JObject.Parse("{\"items\":[{\"url\":\"http://feed.example/wf.htm\",\"name\":\"wf\"}]}"), HttpRequestType.REQUEST_TYPE_WF_URL);
            Assert.Equal(0, (int)waterfallUrl["errCode"]);
            Assert.Equal("http://feed.example/wf.htm", ((UrlInfoItem)((List<object>)waterfallUrl["resultData"])[0]).url);
        }

        [Fact]
        public void RequestTypeNamesOfAHelperAndItsBusinessClassMeet()
        {
            // Each helper's ReqType must equal the constant its business class uses, cast to int
            // where the constant's type differs.
            Assert.Equal((int)RequestType.GET_ADDRESSLIST, new GetAddressConnHelper().ReqType);
            Assert.Equal(TaoApiRequestType.TAOAPITYPE_SHOPINFO, new GetShopInfoConnHelper().ReqType);
            Assert.Equal((int)ConnectionManager.netType.BUYINFO_REQ, new TradeBuyInfoConnHelper().ReqType);
            Assert.Equal(TaoApiRequestType.TAOAPITYPE_TRADE_CREATETRADE, new CreateTradeOrderConnHelper().ReqType);
            Assert.Equal((int)RequestType.NEWPIE_TRADE_CONFIRMPAYMENT_CART, new CartCreateTradeOrderConnHelper().ReqType);
            Assert.Equal(CommandID.DO_CART_TRADEBUY, new CartTradeBuyInfoConnHelper().ReqType);
            Assert.Equal((int)BusinessServiceRequestType.getTradeFullInfo, new GetTradeFullInfoConnHelper().ReqType);
            Assert.Equal(ReqEvents.SYNC_ACCOUNTINFO, new UserInfoConnHelper().ReqType);
            Assert.Equal(BusinessDef.RT_FeedBack, new UserFeedBackConnHelp().ReqType);
            Assert.Equal(BusinessRequestType.SEARCH_ITEM_PAGE, new SearchConnHelper().ReqType);
            Assert.Equal(BusinessRequestType.LOGIN_REQ, new LoginConnHelper(272).ReqType);
            // The trade status is sent by its name; an alias must read as the server's name.
            Assert.Equal("TRADE_FINISHED", TradesRecordDo.TradeStatus.FINISHED.ToString());
            Assert.Equal("WAIT_BUYER_PAY", TradesRecordDo.TradeStatus.TRADE_STATUS_WAIT_BUYER_PAY.ToString());
        }

        private static Dictionary<string, string> Query(string url)
        {
            // HttpUtility decodes the query, so values such as the JSON in data come back
            // unescaped.
            var query = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
            return query.AllKeys.ToDictionary(k => k, k => query[k]);
        }

        [Fact]
        public async Task JsonReqBuilderBuildsQueryAndDataAndAddsTheSidOnceLoggedIn()
        {
            // Logs out first, so the URLs below are built without a sid whatever an earlier test
            // left behind.
            LoginImp.LogOut();
            var login = new LoginConnHelper(272);
            login.SetMtopApiParams("username", "张三");
            // A number parameter is sent as a string inside the data JSON, as the expected "5"
            // shows.
            login.SetMtopApiParams("n", 5);
            string url = login.GetRequestFullUrl();
            Assert.StartsWith("http://api.m.norvalia.com/rest/api3.do?", url);
            var query = Query(url);
            Assert.Equal("com.norvalia.client.sys.login", query["api"]);
            Assert.Equal("wp7", query["imsi"]);
            Assert.Equal(BaseConfigRes.Ttid, query["ttid"]);
            Assert.False(string.IsNullOrEmpty(query["imei"]));
            Assert.True(query.ContainsKey("v"));
            Assert.Equal("{\"username\":\"张三\",\"n\":\"5\"}", JObject.Parse(query["data"]).ToString(Newtonsoft.Json.Formatting.None));
            Assert.False(Query(new AuctionDetailConnHelper().GetRequestFullUrl()).ContainsKey("sid"));
            Assert.StartsWith("http://", new SearchShopConnHelper().GetRequestFullUrl());

            using (RSA rsa = RSA.Create(1024))
            {
                RSAParameters key = rsa.ExportParameters(false);
                // Decimal modulus and exponent joined by a literal backslash-n, the form the
                // app-token reply carries here.
                string pubKey = new BigInteger(key.Modulus, true, true) + "\\n" + new BigInteger(key.Exponent, true, true);
                using (new LoopbackServer(request =>
                {
                    string api = request.QueryString["api"];
                    // Login first asks for an app token and public key, then sends the login
                    // itself; any other API gets an empty success.
                    if (api == "com.norvalia.client.sys.getAppToken")
                        return "{\"ret\":[\"SUCCESS::ok\"],\"data\":{\"pubKey\":\"" + pubKey + "\",\"token\":\"tk\"}}";
                    if (api == "com.norvalia.client.sys.login")
                        return "{\"ret\":[\"SUCCESS::ok\"],\"data\":{\"sid\":\"SID-1\",\"nick\":\"u\",\"ecode\":\"ec\",\"logintime\":\"0\"}}";
                    return "{\"ret\":[\"SUCCESS::ok\"],\"data\":{}}";
                }))
                {
                    BaseConfigRes.SetAppKeySecret("testkey", "testsecret");
                    var done = new TaskCompletionSource<TBEventArgs>();
                    var loginImp = new LoginImp();
                    loginImp.HandleTBEvent += (s, e) => { if (e.m_EventId == 272) done.TrySetResult(e); };
                    loginImp.Login("u", "pw", "", false);
                    TBEventArgs reply = await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
                    Assert.Equal(TbResultCode.TBR_SUCCESS, reply.m_Result);
                }
            }
            try
            {
                // After login, the sid from the reply is added to the detail request, while the
                // TMS request is built without it.
                Assert.Equal("SID-1", Query(new AuctionDetailConnHelper().GetRequestFullUrl())["sid"]);
                Assert.False(Query(new TmsConnHelper(BusinessDef.RT_GetTmsUrl).GetRequestFullUrl()).ContainsKey("sid"));
            }
            finally
            {
                // Logs out even when an assertion fails, so the sid does not carry into other
                // tests in the collection.
                LoginImp.LogOut();
            }
        }
    }
}
