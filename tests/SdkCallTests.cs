/*
 * Runs SDK business calls by name through SdkCall.Run against a ShopServer started for each test
 * instance, and compares the results with that server's Store and seed data. The constructor
 * points the SDK at the server and at a fresh temporary storage directory, resets isolated-storage
 * settings and calls SdkCall.SetUp, all before any call runs. Dispose logs out, clears the address
 * variable and stops the server. The collection attribute groups this class with the others that
 * change the same process-wide settings, so xUnit does not run them in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.datacache;
using DorviNix.ApiServer;
using DorviNix.SdkCalls;
using Microsoft.Phone.Shell;
using Xunit;

namespace DorviNix.Tests
{
    /// <summary>
    /// The SDK as a library: the business classes the app does not call, each through the SDK's
    /// example (example/SdkCalls) against the server replacement, checked against its store.
    /// </summary>
    [Collection("server")]
    public class SdkCallTests : IDisposable
    {
        private readonly ShopServer server = ShopServer.Start(0);

        public SdkCallTests()
        {
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", server.BaseUrl);
            // A new directory per test instance, so cached data written by one test cannot answer
            // another test's calls.
            Environment.SetEnvironmentVariable("DORVINIX_STORAGE_DIR", Path.Combine(Path.GetTempPath(), "dorvinix-" + Guid.NewGuid().ToString("N")));
            System.IO.IsolatedStorage.IsolatedStorageSettings.Reset();
            SdkCall.SetUp();
        }

        public void Dispose()
        {
            LoginImp.LogOut();
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", null);
            server.Dispose();
        }

        private static List<T> Run<T>(string call, params string[] args)
        {
            // Ok fails the test first if the call did not succeed; the cast then throws if the
            // held result is not enumerable.
            SdkResult r = Ok(call, args);
            return ((System.Collections.IEnumerable)r.Held).Cast<T>().ToList();
        }

        /// <summary>
        /// Fails when the call raised no event or an event whose result is anything but success;
        /// where a failure is expected, SdkCall.Run is called directly instead.
        /// </summary>
        private static SdkResult Ok(string call, params string[] args)
        {
            SdkResult r = SdkCall.Run(call, args);
            Assert.True(r.Event != null, call + ": no result event");
            Assert.Equal(TbResultCode.TBR_SUCCESS, r.Event.m_Result);
            return r;
        }

        private DorviNix.ApiServer.Store Store { get { return server.Store; } }

        [Fact]
        public void ShopSearchAShopsGoodsAndHotWords()
        {
            Assert.Equal(new[] { "1001" }, Run<ShopDo>("shops", "云杉").Select(s => s.Uid));
            Assert.Equal(Store.GoodList.Where(g => g.Seller.id == "1001").Select(g => g.Id).OrderBy(x => x),
                Run<ShopAuctionItem>("shop-goods", "1001").Select(a => a.AuctionId).OrderBy(x => x));
            Assert.Equal(Store.Seed.hotWords, Run<string>("hot-words"));
        }

        [Fact]
        public void AdsOfTheMainPageAndTheGoodsOfOne()
        {
            Assert.Equal(new[] { "p1001", "p1002" }, Run<AdvertiseItem>("ads", "wp7_corp_area").Select(a => a.AdverPid));
            Assert.Equal(Store.Seed.ads[0].goods, Run<Item>("ads-detail", "p1001").Select(i => i.AuctionId));
        }

        [Fact]
        public void WaterfallFetchesItsUrlThenTheFeedAndSucaiFindsByTag()
        {
            List<WaterFallItem> feed = Run<WaterFallItem>("waterfall");
            // The waterfall call stores the feed URL in application state under this key before
            // fetching the feed, and the feed holds only goods with stock left.
            Assert.Equal(Store.Seed.waterfallUrl, PhoneApplicationService.Current.State["auctionWaterfall"]);
            Assert.Equal(Store.GoodList.Where(g => g.StockLeft > 0).Select(g => g.Id).OrderBy(x => x), feed.Select(w => w.NumId).OrderBy(x => x));
            Assert.Equal(new[] { "30003" }, Run<SucaiAuctionItem>("sucai", "连衣裙").Select(s => s.ItemId));

            // The feed was saved: its file holds it, and with the server gone the next fetch is answered from the cache.
            Assert.Equal(feed.Select(w => w.NumId), new TBDataCache().SyncGetCacheData<List<object>>("WaterFallData", DataCacheType.PERSIST_FILE).Cast<WaterFallItem>().Select(w => w.NumId));
            // The address still points at the stopped server, so the next fetch can only succeed
            // from the persisted cache file.
            server.Dispose();
            Assert.Equal(feed.Select(w => w.NumId), Run<WaterFallItem>("waterfall").Select(w => w.NumId));
        }

        [Fact]
        public void SelfdomChannelsTheirGoodsAndFollowingAGood()
        {
            // The channel list starts with an extra entry with code 404, ahead of the seeded
            // channels in seed order.
            Assert.Equal(new[] { "404" }.Concat(Store.Seed.channels.Select(c => c.code)), Run<SelfdomChannelItem>("channels").Select(c => c.ChannelCode));
            Assert.Equal(Store.Seed.channels[1].goods, Run<SelfdomAuctionItem>("channel-goods", "102").Select(a => a.ItemId));
            // Following and listing followed goods need a logged-in user.
            Ok("login", "buyer1", "test1234");

            Ok("follow", "30003");
            Assert.Equal(new[] { "30003" }, Store.Users["buyer1"].Follows.Keys);
            Assert.Equal(new[] { "30003" }, Run<SelfdomAuctionItem>("followed").Select(a => a.ItemId));
            Ok("unfollow", "30003");
            Assert.Empty(Store.Users["buyer1"].Follows);

            // The server's failure reaches the event: its code as a request failure, its message.
            TBEventArgs again = SdkCall.Run("unfollow", "30003").Event;
            Assert.Equal(TbResultCode.TBR_NET_ERROR, again.m_Result);
            Assert.Equal("没有关注该宝贝", again.m_Description);
        }

        [Fact]
        public void CollectionsOfGoodsAndShopsAddListDelete()
        {
            Ok("login", "buyer2", "hello5678");
            Ok("like-goods", "30007");
            Ok("like-shop", "5003");
            // Single fails if buyer2 already had liked goods or shops, so both lists must start
            // empty.
            CollectionAuctionItem good = Run<CollectionAuctionItem>("liked-goods").Single();
            CollectionShopItem shop = Run<CollectionShopItem>("liked-shops").Single();
            Assert.Equal("30007", good.ItemNumId);
            Assert.Equal("5003", shop.ShopId);

            // Deleting goes by each entry's InfoId, not by the good or shop id, and leaves the
            // user's likes empty.
            Ok("unlike-goods", good.InfoId);
            Ok("unlike-shop", shop.InfoId);
            Assert.Empty(Store.Users["buyer2"].Likes);
        }

        [Fact]
        public void ShopInfoAndShopRate()
        {
            Seller seller = Store.Sellers["1003"];
            ShopInfoItem info = (ShopInfoItem)Ok("shop-info", "1003").Held;
            Assert.Equal(seller.title, info.Title);
            Assert.Equal(seller.nick, info.Nick);
            ShopRateItem rate = (ShopRateItem)Ok("shop-rate", "30007").Held;
            Assert.Equal(seller.nick, rate.Seller);
            Assert.Equal(seller.rankNum, rate.RankNum);
        }

        [Fact]
        public void AGoodsDescriptionPagesDeliveryPicturesAndPromotion()
        {
            // The description comes in two parts: the first call returns the first 40 characters
            // of the seeded text and the "more" call returns the rest.
            string desc = Store.Goods["30003"].Seed.desc;
            Assert.Equal(desc.Substring(0, 40), ((AuctionDescriptionItem)Ok("description", "30003").Held).SellerDescription);
            Assert.Equal(desc.Substring(40), ((AuctionDescriptionItem)Ok("description-more", "30003").Held).SellerDescription);

            Ok("login", "buyer1", "test1234");
            List<BuyAuctionDeliverItem> deliver = Run<BuyAuctionDeliverItem>("deliver", "30003", "2");
            // Addresses come back with the default first; OrderByDescending is stable, so the
            // others keep their store order.
            Assert.Equal(Store.Users["buyer1"].Addresses.OrderByDescending(a => a.IsDefault).Select(a => a.Id), deliver.Select(d => d.Address.DeliverId));
            Assert.NotEmpty(deliver[0].Postage);

            // The seed holds a picture count, which is compared with the number of image URLs
            // returned.
            Assert.Equal(Store.Goods["30003"].Seed.pics, Run<string>("detail-images", "30003").Count);
            UMPPromotionInfo prom = Run<UMPPromotionInfo>("promotion", "30003").First();
            Assert.Equal(128.0, prom.Price);
        }

        [Fact]
        public void CategoryAndSkuHelpersThroughApiRequest()
        {
            Assert.Equal(new[] { "10201", "10202" }, Run<CategoryItem>("categories", "102").Select(c => c.CateId));
            AuctionSkuDo sku = (AuctionSkuDo)Ok("sku", "30003").Held;
            // Each store SKU yields one selection entry; the entry with SkuId 40033 must report a
            // quantity of "0".
            Assert.Equal(Store.Goods["30003"].Skus.Count, sku.SkuSelMap.Count);
            Assert.Equal("0", sku.SkuSelMap.Values.Single(s => s.SkuId == 40033).Quantity);
        }
    }
}
