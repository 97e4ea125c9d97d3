/*
 * Runs SDK calls end to end against a private server replacement. Each test gets its own
 * ShopServer on a free loopback port, and environment variables point the SDK at that server and
 * at a fresh storage folder. The test drives calls by name through SdkCall.Run, then checks both
 * the SDK's result (event, return code or held object) and the server's Store. Ok is for calls
 * that must succeed; expected failures call SdkCall.Run directly and read the event's description
 * or code. The environment variables are process-wide, so these tests rely on the assembly running
 * its tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.datacache;
using DorviNix.ApiServer;
using DorviNix.SdkCalls;
using SybeRo.com.norvalia.belrivia.DataObject;
using Xunit;

namespace DorviNix.Tests
{
    /// <summary>
    /// The SDK as a library, part 2: comments and reminders, recharge, the system calls, remote
    /// pages and the caches, each through the SDK's example against the server replacement.
    /// </summary>
    [Collection("server")]
    public class SdkCallTests2 : IDisposable
    {
        /// <summary>
        /// Port 0 lets the server pick a free port. xUnit builds a new class instance per test, so
        /// every test starts its own server with fresh seeded data.
        /// </summary>
        private readonly ShopServer server = ShopServer.Start(0);

        public SdkCallTests2()
        {
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", server.BaseUrl);
            // A new GUID-named folder per test keeps stored tokens and cached objects from one
            // test out of the next.
            Environment.SetEnvironmentVariable("DORVINIX_STORAGE_DIR", Path.Combine(Path.GetTempPath(), "dorvinix-" + Guid.NewGuid().ToString("N")));
            // The settings are static, so without this reset a value written by an earlier test
            // would still be visible.
            System.IO.IsolatedStorage.IsolatedStorageSettings.Reset();
            BaseConfigRes.Ttid = ""; // the app sets its own; the SDK's default carries the version
            SdkCall.SetUp();
        }

        public void Dispose()
        {
            // LogOut is static, so the login state would otherwise carry into the next test.
            LoginImp.LogOut();
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", null);
            server.Dispose();
        }

        /// <summary>
        /// Fails the test when the call produced no event or the event's m_Result is not
        /// TBR_SUCCESS; otherwise hands back the whole result so a test can read Held.
        /// </summary>
        private static SdkResult Ok(string call, params string[] args)
        {
            SdkResult r = SdkCall.Run(call, args);
            Assert.True(r.Event != null, call + ": no result event");
            Assert.Equal(TbResultCode.TBR_SUCCESS, r.Event.m_Result);
            return r;
        }

        private DorviNix.ApiServer.Store Store { get { return server.Store; } }

        /// <summary>
        /// Single throws when the tid matches no order or more than one, which fails the test.
        /// </summary>
        private Order OrderOf(string tid) { return Store.Orders.Single(o => o.Tid == tid); }

        [Fact]
        public void CommentsAndTheReminderAreRecordedOnTheOrder()
        {
            Ok("login", "buyer1", "test1234");
            Ok("comment", "8000001", "good", "坚果新鲜 & 包装好");
            Assert.True(OrderOf("8000001").Lines.All(l => l.Rated));
            Comment c = Store.Comments.Last();
            Assert.Equal(new object[] { "30014", "坚果新鲜 & 包装好", 1 }, new object[] { c.GoodId, c.Text, c.Rate });
            // A second comment on the same order is turned away, and the server's message comes
            // back as the event's description.
            Assert.Equal("该订单已经评价过了", SdkCall.Run("comment", "8000001", "bad", "again").Event.m_Description);

            // The seller's count is read before the mall comment so the test can check it rose by
            // exactly one.
            int dsr = Store.Sellers["1003"].dsrCount;
            Ok("comment-mall", "8000002", "30008", "4", "耳机不错");
            Assert.True(OrderOf("8000002").MallRated);
            Assert.Equal(dsr + 1, Store.Sellers["1003"].dsrCount);

            // Only an order waiting for the seller is reminded; another status sends nothing.
            Assert.Equal(TbResultCode.tbReturnParamerInvalid, SdkCall.Run("remind", "8000004", "WAIT_BUYER_PAY").Returned);
            Assert.False(OrderOf("8000004").Reminded);
            Ok("remind", "8000004", "WAIT_SELLER_SEND_GOODS");
            Assert.True(OrderOf("8000004").Reminded);
        }

        [Fact]
        public void RechargeCategoriesTheItemForAFaceValueAndTheOrder()
        {
            // The categories must match the seed in both order and face values, compared as
            // "id:face,face" strings.
            var cats = (List<RechargeCategoryItem>)Ok("recharge-categories").Held;
            Assert.Equal(Store.Seed.recharge.Select(c => c.id + ":" + string.Join(",", c.faces)),
                cats.Select(c => c.m_categoryID + ":" + string.Join(",", c.m_faceValues.Select(f => f.m_faceVID))));
            var item = (RechargeMobileEcardItem)Ok("recharge-item", "13812345678", "30", "1").Held;
            Assert.Equal("29.85", item.m_price);
            // A malformed phone number is rejected, with the server's message as the description.
            Assert.Equal("手机号码格式不正确", SdkCall.Run("recharge-item", "123", "30", "1").Event.m_Description);

            Ok("login", "buyer2", "hello5678");
            var order = (RechargeOrderItem)Ok("recharge-order", "13812345678", item.m_itemID).Held;
            RechargeOrder kept = Store.Recharges.Single();
            // The order the SDK hands back must carry the trade and payment numbers the server
            // stored, for the account and user that placed it.
            Assert.Equal(new[] { kept.TradeNo, kept.PayNo, kept.Account, kept.User.Nick }, new[] { order.m_tradeNo, order.m_payOrderID, "13812345678", "buyer2" });
        }

        [Fact]
        public void UpdateCheckConfigUrlConfigAndStartUpCount()
        {
            var update = (UpdateDoItem)Ok("update").Held;
            Assert.Equal(new[] { "1", Store.Seed.version.newest }, new[] { update.isupdate, update.currentver });
            // With the newest version set to the SDK's own version, the next check must report no
            // update ("0").
            Store.Seed.version.newest = BaseConfigRes.Version;
            Assert.Equal("0", ((UpdateDoItem)Ok("update").Held).isupdate);

            Ok("config");
            Assert.Equal(Store.Seed.urlConfig[0].url, Ok("url-config", Store.Seed.urlConfig[0].name).Held);

            Ok("count", "1");
            // "count" with argument "1" shows up on the server as the counter "startup1".
            Assert.Equal(1, Store.StatCounts["startup1"]);
        }

        [Fact]
        public void RemotePagesDownloadedAndShownAsThePagesContent()
        {
            // One downloader: each page's event names its page; an unknown page raises the failure event.
            RemotePage search = Store.Seed.remotePages.Single(p => p.name == "search");
            RemotePage story = Store.Seed.remotePages.Single(p => p.name == "story");
            var first = (KeyValuePair<string, TBRemotePageDownloaderEventArgs>)Ok("remote-page", "search").Held;
            var second = (KeyValuePair<string, TBRemotePageDownloaderEventArgs>)Ok("remote-page", "story").Held;
            // Run rather than Ok, since this call is expected to fail; its held pair still names
            // the page in its URL.
            var unknown = (KeyValuePair<string, TBRemotePageDownloaderEventArgs>)SdkCall.Run("remote-page", "nosuch").Held;
            Assert.Equal(new[] { "RemotePageDownloadSuccessed:search", "RemotePageDownloadSuccessed:story", "RemotePageDownloadFailed:nosuch" },
                new[] { first, second, unknown }.Select(e => e.Key + ":" + e.Value.RemotePageUrl));
            Assert.Contains(search.title, first.Value.RemotePageContent);
            Assert.Contains(story.title, second.Value.RemotePageContent);

            var shown = (TextBlock)Ok("remote-page-view", "story").Held;
            // The shown text is the title, a newline, then the text with "{goods}" replaced by the
            // number of goods.
            Assert.Equal(story.title + "\n" + story.text.Replace("{goods}", Store.GoodList.Count.ToString()), shown.Text);

            SdkResult missing = SdkCall.Run("remote-page-view", "nosuch");
            Assert.NotEqual(TbResultCode.TBR_SUCCESS, missing.Event.m_Result);
            Assert.Null(missing.Held);
        }

        [Fact]
        public void AnImageIsFetchedOnceThenAnsweredFromTheCache()
        {
            const string url = "http://img.norvalia.example/bao/sdkcalls-once.png";
            var first = (TBImage)Ok("image", url).Held;
            // The pool is filled asynchronously, so the test polls for up to 5000 ms until the URL
            // is cached.
            Assert.True(SpinWait.SpinUntil(() => ImagePool.GetImagePoolInstance().GetImageByUrl(url, DataCacheType.INVALID) != null, 5000));

            // With the server gone, the second fetch still answers: it made no request.
            server.Dispose();
            // This call proves the server is really gone: any request now ends in TBR_CONN_ERROR.
            Assert.Equal(TbResultCode.TBR_CONN_ERROR, SdkCall.Run("config").Event.m_Result);
            var second = (TBImage)Ok("image", url).Held;
            Assert.Equal(first.GetStream().ToArray(), second.GetStream().ToArray());

            // An answer from the cache hands back the caller's context, as a download does.
            ImageProxy proxy = new ImageProxy();
            TBEventArgs hit = null;
            proxy.HandleTBEvent += (s, e) => hit = e;
            // "3,1" is an arbitrary context; the event must hand it back unchanged.
            proxy.FetchImage(url, "3,1");
            // The event may be raised later, so the test polls for up to 5000 ms before reading
            // it.
            Assert.True(SpinWait.SpinUntil(() => hit != null, 5000));
            Assert.Equal("3,1", hit.m_Context);
        }

        [Fact]
        public void AutoLoginWithTheStoredTokenGivesANewSessionUntilAnotherLogin()
        {
            Ok("login", "buyer1", "test1234", "auto");
            string sid = LoginImp.GetSID();
            Ok("autologin");
            // Auto-login must issue a fresh session id, and that session belongs to the same user.
            Assert.NotEqual(sid, LoginImp.GetSID());
            Assert.Equal("buyer1", Store.Sessions[LoginImp.GetSID()].User.Nick);

            // Another login issues a new token; this phone still holds the old one.
            object token = PersistMgr.getInstance().load("TOKEN");
            Ok("login", "buyer1", "test1234", "auto");
            // The old token is put back to act as a phone that never saw the second login.
            PersistMgr.getInstance().store("TOKEN", token);
            Assert.Equal("自动登录已失效，请重新登录", SdkCall.Run("autologin").Event.m_Description);
        }

        [Fact]
        public void DataCacheSavesAnObjectAndRestoresItFromStorage()
        {
            // A list of the SDK's items held as objects reads back as the items.
            var cats = (List<object>)Ok("categories", "104").Held;
            var restored = (List<object>)Ok("data-cache", "kept").Held;
            Assert.Equal(cats.Cast<CategoryItem>().Select(c => c.CateId + c.CateName), restored.Cast<CategoryItem>().Select(c => c.CateId + c.CateName));

            // Saved again under the same key, the smaller object is the one restored.
            Ok("update");
            // The restored object is now an UpdateDoItem, checked through the URL it carries from
            // the seed.
            Assert.Equal(Store.Seed.version.url, ((UpdateDoItem)Ok("data-cache", "kept").Held).url);
        }
    }
}
