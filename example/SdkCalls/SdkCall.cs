// The SDK's example, for this project only: the calls a caller makes through the SDK's business
// classes, each started on its class and waited for on the dispatcher until the class raises its
// result event; then what the class holds. The classes without an event are waited for on what they
// keep (url-config) or answer at once (data-cache, which saves what the call before it held); the
// remote page view is loaded in an open popup, as a page is when shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;
using LanroVik.Navigation;
using SybeRo.com.norvalia.belrivia;

namespace DorviNix.SdkCalls
{
    /// <summary>
    /// Holds one call's outcome for Print. A null Event makes Print show only Returned, which it
    /// casts to TbResultCode whenever it is not null, so Returned holds either null or a
    /// TbResultCode.
    /// </summary>
    public sealed class SdkResult
    {
        /// <summary>The class's result event; null if none came in time.</summary>
        public TBEventArgs Event;

        /// <summary>What the call returned at once (a TbResultCode; waited for only if it is TBR_ASYNC_SUCCESS).</summary>
        public object Returned;

        /// <summary>What the class holds once the event came.</summary>
        public object Held;
    }

    /// <summary>
    /// Table maps each call name to its argument pattern and its call. Program reads the pattern to
    /// count arguments, Run invokes the call and keeps its Held for data-cache, and Print formats
    /// the SdkResult. SetUp must come before any Run: it attaches the dispatcher that Pump drives
    /// and creates the downloader that RemotePage uses.
    /// </summary>
    public static class SdkCall
    {
        /// <summary>Goods made by the calls stay, so a later call (description-more) goes on with the same one.</summary>
        private static readonly Dictionary<string, Item> goods = new Dictionary<string, Item>();

        /// <summary>The run's one remote page downloader.</summary>
        private static RemotePageDownloader pages;

        /// <summary>What the last call held; data-cache saves it.</summary>
        private static object lastHeld;

        /// <summary>Name → (arguments, the call).</summary>
        public static readonly Dictionary<string, KeyValuePair<string, Func<string[], SdkResult>>> Table = new Dictionary<string, KeyValuePair<string, Func<string[], SdkResult>>>
        {
            ["login"] = C("USER PASSWORD [auto]", a => { var b = new LoginImp(); return Await(b, () => { b.Login(a[0], a[1], "", a.Length > 2); return null; }, () => new { Nick = LoginImp.GetNick(), Sid = LoginImp.GetSID() }); }),
            ["autologin"] = C("", a => { var b = new LoginImp(); return Await(b, () => { b.AutoLogin(); return null; }, () => new { Nick = LoginImp.GetNick(), Sid = LoginImp.GetSID() }); }),
            ["shops"] = C("KEYWORD", a => { var b = new SearchShopImp(); b.SetKeyword(a[0]); return Await(b, () => b.RefreshData(), b.GetSourceList); }),
            ["shop-goods"] = C("SELLER", a => { var b = new SearchShopAuctionImp(); b.SetUid(a[0]); return Await(b, () => b.RefreshData(), b.GetSourceList); }),
            ["hot-words"] = C("", a => { var b = new SearchHotWordsImp(); return Await(b, () => b.fetchData(), b.getHotWordsList); }),
            ["ads"] = C("AREA", a => { var b = new AdvertiseImp(); b.SetAreaCode(a[0]); return Await(b, () => b.FetchData(), b.GetSourceList); }),
            ["ads-detail"] = C("PID", a => { var b = new AdsDetailListImp(); b.SetPidType(a[0]); return Await(b, () => b.FetchData(), b.GetSourceList); }),
            ["promotion"] = C("ITEM", a => { var b = new PromotionBusiness(); return Await(b, () => b.FetchData(new PromotionParam { ItemNumId = a[0] }), () => b.PromotionItem == null ? null : b.PromotionItem.promotion); }),
            ["waterfall"] = C("", a => { var b = new WaterFallImp(); return Await(b, () => b.FetchData(), b.GetSourceList); }),
            ["sucai"] = C("TAG", a => { var b = new SucaiAuctionImp(); b.SetTagName(a[0]); return Await(b, () => b.RefreshData(), b.GetSourceList); }),
            ["channels"] = C("", a => { var b = new SelfdomBusiness(); return Await(b, () => b.FetchData_GetChannelList(), b.DataProvider_ChannelList.getData); }),
            ["channel-goods"] = C("CHANNEL", a => { var b = new SelfdomBusiness(); b.SetParams(new GetAuctionByChannelParam { ChannelCode = a[0] }); return Await(b, () => b.RefreshData_GetAuctionByChannel(BusinessConfigRes.PageSize), b.DataProvider_AucListByChannel.getData); }),
            ["followed"] = C("", a => { var b = new SelfdomBusiness(); return Await(b, () => b.RefreshData_GetAuctionByUser(BusinessConfigRes.PageSize), b.DataProvider_AucListByUser.getData); }),
            ["follow"] = C("ITEM", a => { var b = new SelfdomBusiness(); return Await(b, () => b.AddAuctionAttention(new AddAuctionAttentionParam { ItemId = a[0] }), () => null); }),
            ["unfollow"] = C("ITEM", a => { var b = new SelfdomBusiness(); return Await(b, () => b.DelAuctionAttention(new DelAuctionAttentionParam { ItemId = a[0] }), () => null); }),
            ["like-goods"] = C("ITEM", a => { var b = new CollectionImp(); return Await(b, () => b.AddAuctionCollection(a[0]), () => null); }),
            ["like-shop"] = C("SHOP", a => { var b = new CollectionImp(); return Await(b, () => b.AddShopCollection(a[0]), () => null); }),
            ["liked-goods"] = C("", a => { var b = new CollectionImp(); return Await(b, () => b.RefreshAuctionCollection(), b.getAuctionList); }),
            ["liked-shops"] = C("", a => { var b = new CollectionImp(); return Await(b, () => b.RefreshShopCollection(), b.getShopList); }),
            ["unlike-goods"] = C("INFOID", a => { var b = new CollectionImp(); return Await(b, () => b.DelAuctionCollection(a[0]), () => null); }),
            ["unlike-shop"] = C("INFOID", a => { var b = new CollectionImp(); return Await(b, () => b.DelShopCollection(a[0]), () => null); }),
            ["shop-info"] = C("SELLER", a => { var b = new ShopInfoBusiness(); return Await(b, () => b.FetchData(a[0]), () => b.ShopInfoItem); }),
            ["shop-rate"] = C("ITEM", a => { var b = new ShopDo(); return Await(b, () => b.FetchShopRate(a[0]), () => b.ShopRate); }),
            ["description"] = C("ITEM", a => { var b = Good(a[0]); return Await(b, () => b.FetchAuctionDescription(), () => b.AuctionDescription); }),
            ["description-more"] = C("ITEM", a => { var b = Good(a[0]); return Await(b, () => b.FetchAuctionDescriptionMore(), () => b.AuctionDescription); }),
            ["deliver"] = C("ITEM QUANTITY", a => { var b = Good(a[0]); return Await(b, () => b.FetchBuyAuctionDeliverInfo(a[1]), () => b.BuyAuctionDeliverInfoList); }),
            ["detail-images"] = C("ITEM", a => { var b = new AuctionDetailImageImp(); b.SetItemId(long.Parse(a[0])); return Await(b, () => b.FetchData(), b.GetUrlList); }),
            ["categories"] = C("CATEGORY", a => { var r = new ApiRequest(new CategoryConnHelper()); r.setMtopApiParams("catId", a[0]); return Send(r); }),
            ["sku"] = C("ITEM", a => { var r = new ApiRequest(new AuctionSKUConnHelper()); r.setParam("item_num_id", a[0]); return Send(r); }),
            ["comment"] = C("ORDER GOOD|NEUTRAL|BAD TEXT", a => { var b = new TradeItem { Tid = a[0] }; return Await(b, () => Sent(b.AddAuctionComment(new AddCommentParam { result = Enum.Parse<AddCommentParam.CommentResult>(a[1], true), Content = a[2] })), () => null); }),
            ["comment-mall"] = C("ORDER ITEM SCORE TEXT", a => { var b = new TradeItem { Tid = a[0] }; var p = new AddCommentForMallParam { serviceQualityScore = a[2], saleConsignmentScore = a[2], logisticsServiceScore = a[2] }; p.arr.Add(new AddCommentForMallParam.orderChild { key = a[1], orderMerchandiseScore = a[2], feedback = a[3] }); return Await(b, () => Sent(b.AddAuctionCommentForMall(p)), () => null); }),
            ["remind"] = C("ORDER STATUS", a => { var b = new TradeItem { Tid = a[0], Status = a[1] }; return Await(b, () => Sent(b.RemindSeller()), () => null); }),
            ["recharge-categories"] = C("", a => { var b = new RechargeBusiness(); return Await(b, () => { b.SendRequest_GetChargeCategoryList(); return null; }, () => b.m_category); }),
            ["recharge-item"] = C("ACCOUNT FACE CATEGORY", a => { var b = new RechargeBusiness(); return Await(b, () => { b.SendRequest_GetMobileEcardInfo(a[0], a[1], a[2]); return null; }, () => b.m_mobileEcardInfo); }),
            ["recharge-order"] = C("ACCOUNT ITEM", a => { var b = new RechargeBusiness(); return Await(b, () => { b.SendRequest_CreateOrder(LoginImp.GetSID(), a[0], a[1]); return null; }, () => b.m_orderInfo); }),
            ["update"] = C("", a => { var b = new UpdateDoImp(); return Await(b, () => b.FetchData(), b.GetUpdateDoInfo); }),
            ["config"] = C("", a => { var b = new NetworkChecker(); return Await(h => b.HandleTBEvent += h, h => b.HandleTBEvent -= h, () => b.FetchData(), () => null); }),
            ["url-config"] = C("KEY", a => { UrlConfigManager.FetchUrlConfig(); Pump(() => IsolatedStorageHelper.GetKeyValue<string>(a[0]) != null); return new SdkResult { Event = new TBEventArgs(0), Held = UrlConfigManager.GetUrlByKey(a[0]) }; }),
            ["count"] = C("0|1", a => { var b = new DoStatisticsCount(); return Await(h => b.HandleTBEvent += h, h => b.HandleTBEvent -= h, () => { b.doCount(int.Parse(a[0])); return null; }, () => null); }),
            ["remote-page"] = C("NAME", a => RemotePage(a[0])),
            ["remote-page-view"] = C("NAME", a => { var b = new RemotePageDownloader(); var page = new TBRemotePage { RemotePageName = a[0] }; page.Resources.Add(TBRemotePage.RemotePageDownloaderResourceKey, b); var shown = new Popup { Child = page }; return Await(h => b.HandleTBEvent += h, h => b.HandleTBEvent -= h, () => { shown.IsOpen = true; return null; }, () => { shown.IsOpen = false; return page.Content; }); }),
            ["image"] = C("URL", a => { var b = new ImageProxy(); SdkResult r = Await(h => b.HandleTBEvent += h, h => b.HandleTBEvent -= h, () => b.FetchImage(a[0], null), () => null); r.Held = r.Event == null ? null : r.Event.m_Data; return r; }),
            ["data-cache"] = C("KEY", a => { TbResultCode saved = TBDataCache.GetDataCacheInstance().SyncSaveCacheData(a[0], lastHeld, DataCacheType.PERSIST_FILE); return new SdkResult { Event = new TBEventArgs(0) { m_Result = saved }, Held = new TBDataCache().SyncGetCacheData<object>(a[0], DataCacheType.PERSIST_FILE) }; }),
        };

        /// <summary>
        /// Pairs an argument pattern with its call to keep Table's entries short; the bracketed
        /// optional word in a pattern is matched by Program, not here.
        /// </summary>
        private static KeyValuePair<string, Func<string[], SdkResult>> C(string args, Func<string[], SdkResult> call)
        {
            return new KeyValuePair<string, Func<string[], SdkResult>>(args, call);
        }

        /// <summary>
        /// Returns the Item kept for id, creating it with only AuctionId set on first use, so
        /// "description 5 description-more 5" in one run works on the same Item object.
        /// </summary>
        private static Item Good(string id)
        {
            Item item;
            if (!goods.TryGetValue(id, out item))
            {
                goods[id] = item = new Item { AuctionId = id };
            }
            return item;
        }

        /// <summary>
        /// What the app sets up before any call: the app key, the dispatcher on this thread, and the
        /// phone's application service (its State keeps values between calls, e.g. the feed URL).
        /// </summary>
        public static void SetUp()
        {
            // The key and secret are set before any business class is made, since every later
            // request goes out after this line.
            BaseConfigRes.SetAppKeySecret("YOUR_APP_KEY", "YOUR_APP_SECRET");
            // The dispatcher is attached here before anything posts work to it; Pump and Await run
            // it on this same thread.
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            new PhoneApplicationService();
            // Clearing goods and making a new downloader lets a second SetUp start without the
            // Items or downloader of an earlier run.
            goods.Clear();
            pages = new RemotePageDownloader();
        }

        /// <summary>Makes the named call with its arguments.</summary>
        public static SdkResult Run(string name, params string[] args)
        {
            SdkResult r = Table[name].Value(args);
            // Kept so a following data-cache call saves it, e.g. in "shops shoes data-cache k" the
            // shop list held by shops is what k stores.
            lastHeld = r.Held;
            return r;
        }

        /// <summary>
        /// Await for business classes, through their HandleTBEvent.
        /// </summary>
        private static SdkResult Await(BaseBusiness business, Func<object> start, Func<object> held)
        {
            return Await(h => business.HandleTBEvent += h, h => business.HandleTBEvent -= h, start, held);
        }

        /// <summary>For the classes with their own result event (services, the statistics count).</summary>
        private static SdkResult Await(Action<EventHandler<TBEventArgs>> subscribe, Action<EventHandler<TBEventArgs>> unsubscribe, Func<object> start, Func<object> held)
        {
            SdkResult result = new SdkResult();
            // Only the first event is kept; any later event raised before unsubscribing is
            // ignored.
            EventHandler<TBEventArgs> done = (s, e) => { if (result.Event == null) result.Event = e; };
            // Subscribing before start catches an event raised synchronously inside start, which
            // then sets Event before Pump is ever reached.
            subscribe(done);
            result.Returned = start();
            // Calls that return nothing are wrapped to return null and are always waited for; a
            // returned TbResultCode is waited for only when it is TBR_ASYNC_SUCCESS, so any other
            // code skips Pump and leaves Event null unless it was raised synchronously.
            if (result.Returned == null || TbResultCode.TBR_ASYNC_SUCCESS.Equals(result.Returned))
            {
                Pump(() => result.Event != null);
            }
            unsubscribe(done);
            // held runs after unsubscribing and even when no event came in time, so Held shows
            // what the class has at that point either way.
            result.Held = held();
            return result;
        }

        /// <summary>Holds the downloader's page event by its name, with the page's name and content.</summary>
        private static SdkResult RemotePage(string name)
        {
            KeyValuePair<string, TBRemotePageDownloaderEventArgs> page = default;
            // Each handler overwrites page with the event's name and arguments, so if both fire,
            // the later one is the one held.
            EventHandler<TBRemotePageDownloaderEventArgs> ok = (s, e) => page = KeyValuePair.Create("RemotePageDownloadSuccessed", e), failed = (s, e) => page = KeyValuePair.Create("RemotePageDownloadFailed", e);
            pages.RemotePageDownloadSuccessed += ok;
            pages.RemotePageDownloadFailed += failed;
            // The TBEvent wait comes first; held then pumps again, up to another 30 seconds, until
            // one of the two page events has filled page.
            SdkResult r = Await(h => pages.HandleTBEvent += h, h => pages.HandleTBEvent -= h, () => { pages.DownloadRemotePage(name); return null; }, () => { Pump(() => page.Value != null); return page; });
            // pages lives for the whole run, so the handlers are removed here; left attached, they
            // would keep firing on later downloads.
            pages.RemotePageDownloadSuccessed -= ok;
            pages.RemotePageDownloadFailed -= failed;
            return r;
        }

        /// <summary>A call that answers tbReturnOk has sent its request; any other answer is returned as it is.</summary>
        private static object Sent(TbResultCode code)
        {
            // Mapping tbReturnOk to null makes Await pump for the event, while any other code
            // becomes Returned and skips the wait; Print then shows that code's number when no
            // event came.
            return code == TbResultCode.tbReturnOk ? null : (object)code;
        }

        /// <summary>For the helpers no business class holds: the request's own answer, as an event.</summary>
        private static SdkResult Send(ApiRequest request)
        {
            // No business class wraps these helpers, so Answer takes the request's callback and
            // Pump waits until it has set Event, up to 30 seconds.
            Answer answer = new Answer();
            request.registerObserver(answer);
            request.SendApiRequest();
            Pump(() => answer.Event != null);
            // On timeout both Event and Held stay null, and Print reports "no result event".
            return new SdkResult { Event = answer.Event, Held = answer.Event == null ? null : answer.Event.m_Data };
        }

        /// <summary>
        /// Turns the request's callback into a TBEventArgs, so Send's result reads like a business
        /// class's event.
        /// </summary>
        private sealed class Answer : IApiRequestListener
        {
            public TBEventArgs Event;

            public void AsyncRequestCallback(int reqType, TbResultCode result, string description, object context, Dictionary<string, object> requestResult)
            {
                TBEventArgs e = new TBEventArgs(reqType);
                // An errCode entry in the result dictionary takes the place of the result
                // argument, and an errorinfo entry takes the place of description; the casts
                // expect those entries to be a TbResultCode and a string.
                e.m_Result = requestResult.ContainsKey("errCode") ? (TbResultCode)requestResult["errCode"] : result;
                e.m_Description = requestResult.ContainsKey("errorinfo") ? (string)requestResult["errorinfo"] : description;
                e.m_Data = requestResult.ContainsKey("resultData") ? requestResult["resultData"] : null;
                // Event is set last, after the other fields are filled, so Pump's check on it sees
                // a complete event.
                Event = e;
            }
        }

        /// <summary>
        /// Alternates running every queued item with a wait of up to 50 ms for new work, and stops
        /// once done holds or 30 seconds have passed; done is checked before each round.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!done() && DateTime.UtcNow < end)
            {
                dispatcher.RunUntilIdle();
                dispatcher.WaitForWork(TimeSpan.FromMilliseconds(50));
            }
            // A final pass runs whatever the step that met the condition queued after it, e.g.
            // work posted alongside the result event.
            dispatcher.RunUntilIdle();
        }

        // ---- printing what a class holds ----
        public static void Print(TextWriter w, string name, SdkResult r)
        {
            if (r.Event == null)
            {
                // Returned appears only when start returned a code, as its integer value.
                w.WriteLine(name + ": no result event" + (r.Returned == null ? "" : ", returned " + (int)(TbResultCode)r.Returned));
                return;
            }
            w.WriteLine(name + ": event " + r.Event.m_EventId + ", result " + (int)r.Event.m_Result
                + (string.IsNullOrEmpty(r.Event.m_Description) ? "" : " (" + r.Event.m_Description + ")"));
            // A string is IEnumerable over its characters, so it is excluded here and printed
            // whole rather than one character per line.
            IEnumerable list = r.Held is string ? null : r.Held as IEnumerable;
            if (list == null)
            {
                // A single value or object goes on one line; null prints as "(nothing)".
                w.WriteLine("  " + Line(r.Held, 0));
                return;
            }
            // Each element of a held list goes on its own line, starting at depth 0 like a single
            // value.
            foreach (object o in list)
            {
                w.WriteLine("  - " + Line(o, 0));
            }
        }

        /// <summary>
        /// Types whose ToString is printed as the value itself.
        /// </summary>
        private static bool Simple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        /// <summary>
        /// Formats o on one line, recursing into members and elements. At depth above 1, lists show
        /// as "[...]" and objects as "{...}": a held item (depth 0) shows its members' objects
        /// (depth 1), but their members show only as "{...}".
        /// </summary>
        private static string Line(object o, int depth)
        {
            if (o == null) return "(nothing)";
            if (Simple(o.GetType())) return o.ToString();
            TBImage image = o as TBImage;
            // An image prints its name, stream length and pixel size instead of its members.
            if (image != null) return "{Name=" + image.GetImgName() + ", Bytes=" + image.GetStream().Length + ", Pixels=" + image.GetImage().PixelWidth + "x" + image.GetImage().PixelHeight + "}";
            if (o is IEnumerable) return depth > 1 ? "[...]" : "[" + string.Join(", ", ((IEnumerable)o).Cast<object>().Select(x => Line(x, depth + 1))) + "]";
            if (depth > 1) return "{...}";
            List<string> parts = new List<string>();
            foreach (MemberInfo m in o.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo p = m as PropertyInfo;
                FieldInfo f = m as FieldInfo;
                Type t = p != null ? p.PropertyType : f != null ? f.FieldType : null;
                // Properties that cannot be read and indexers are skipped, since GetValue with no
                // index would fail on them.
                if (t == null || (p != null && (!p.CanRead || p.GetIndexParameters().Length > 0))) continue;
                // Non-simple, non-enumerable types from System namespaces, e.g. TimeSpan or Uri,
                // are left out.
                if (!Simple(t) && !typeof(IEnumerable).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("System")) continue;
                object v = p != null ? p.GetValue(o) : f.GetValue(o);
                // Null values, empty strings and delegate-typed members are dropped, so an object
                // with only such members prints as "{}".
                if (v == null || "".Equals(v) || typeof(Delegate).IsAssignableFrom(t)) continue;
                parts.Add(m.Name + "=" + Line(v, depth + 1));
            }
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}
