// The SDK's example, for this project only: the calls a caller makes through the SDK's business
// classes, each started on its class and waited for on the dispatcher until the class raises its
// result event; then what the class holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.communication;

namespace DorviNix.SdkCalls
{
    public sealed class SdkResult
    {
        /// <summary>The class's result event; null if none came in time.</summary>
        public TBEventArgs Event;

        /// <summary>What the call returned at once (a TbResultCode; waited for only if it is TBR_ASYNC_SUCCESS).</summary>
        public object Returned;

        /// <summary>What the class holds once the event came.</summary>
        public object Held;
    }

    public static class SdkCall
    {
        /// <summary>Goods made by the calls stay, so a later call (description-more) goes on with the same one.</summary>
        private static readonly Dictionary<string, Item> goods = new Dictionary<string, Item>();

        /// <summary>Name → (arguments, the call).</summary>
        public static readonly Dictionary<string, KeyValuePair<string, Func<string[], SdkResult>>> Table = new Dictionary<string, KeyValuePair<string, Func<string[], SdkResult>>>
        {
            ["login"] = C("USER PASSWORD", a => { var b = new LoginImp(); return Await(b, () => { b.Login(a[0], a[1], "", false); return null; }, () => new { Nick = LoginImp.GetNick(), Sid = LoginImp.GetSID() }); }),
            ["shops"] = C("KEYWORD", a => { var b = new SearchShopImp(); b.SetKeyword(a[0]); return Await(b, () => b.RefreshData(), b.GetSourceList); }),
            ["shop-goods"] = C("SELLER", a => { var b = new SearchShopAuctionImp(); b.SetUid(a[0]); return Await(b, () => b.RefreshData(), b.GetSourceList); }),
            ["hot-words"] = C("", a => { var b = new SearchHotWordsImp(); return Await(b, () => b.fetchData(), b.getHotWordsList); }),
            ["ads"] = C("AREA", a => { var b = new AdvertiseImp(); b.SetAreaCode(a[0]); return Await(b, () => b.FetchData(), b.GetSourceList); }),
            ["ads-detail"] = C("PID", a => { var b = new AdsDetailListImp(); b.SetPidType(a[0]); return Await(b, () => b.FetchData(), b.GetSourceList); }),
            ["promotion"] = C("ITEM", a => { var b = new PromotionBusiness(); return Await(b, () => b.FetchData(new PromotionParam { ItemNumId = a[0] }), () => b.PromotionItem == null ? null : b.PromotionItem.promotion); }),
            ["waterfall"] = C("", a => { var b = new WaterFallImp(); return Await(b, () => b.RefreshData(), b.GetSourceList); }),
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
        };

        private static KeyValuePair<string, Func<string[], SdkResult>> C(string args, Func<string[], SdkResult> call)
        {
            return new KeyValuePair<string, Func<string[], SdkResult>>(args, call);
        }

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
            BaseConfigRes.SetAppKeySecret("YOUR_APP_KEY", "YOUR_APP_SECRET");
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            new PhoneApplicationService();
            goods.Clear();
        }

        /// <summary>Makes the named call with its arguments.</summary>
        public static SdkResult Run(string name, params string[] args)
        {
            return Table[name].Value(args);
        }

        private static SdkResult Await(BaseBusiness business, Func<object> start, Func<object> held)
        {
            SdkResult result = new SdkResult();
            EventHandler<TBEventArgs> done = (s, e) => { if (result.Event == null) result.Event = e; };
            business.HandleTBEvent += done;
            result.Returned = start();
            if (result.Returned == null || TbResultCode.TBR_ASYNC_SUCCESS.Equals(result.Returned))
            {
                Pump(() => result.Event != null);
            }
            business.HandleTBEvent -= done;
            result.Held = held();
            return result;
        }

        /// <summary>For the helpers no business class holds: the request's own answer, as an event.</summary>
        private static SdkResult Send(ApiRequest request)
        {
            Answer answer = new Answer();
            request.registerObserver(answer);
            request.SendApiRequest();
            Pump(() => answer.Event != null);
            return new SdkResult { Event = answer.Event, Held = answer.Event == null ? null : answer.Event.m_Data };
        }

        private sealed class Answer : IApiRequestListener
        {
            public TBEventArgs Event;

            public void AsyncRequestCallback(int reqType, TbResultCode result, string description, object context, Dictionary<string, object> requestResult)
            {
                TBEventArgs e = new TBEventArgs(reqType);
                e.m_Result = requestResult.ContainsKey("errCode") ? (TbResultCode)requestResult["errCode"] : result;
                e.m_Description = requestResult.ContainsKey("errorinfo") ? (string)requestResult["errorinfo"] : description;
                e.m_Data = requestResult.ContainsKey("resultData") ? requestResult["resultData"] : null;
                Event = e;
            }
        }

        private static void Pump(Func<bool> done)
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!done() && DateTime.UtcNow < end)
            {
                dispatcher.RunUntilIdle();
                dispatcher.WaitForWork(TimeSpan.FromMilliseconds(50));
            }
            dispatcher.RunUntilIdle();
        }

        // ---- printing what a class holds ----
        public static void Print(TextWriter w, string name, SdkResult r)
        {
            if (r.Event == null)
            {
                w.WriteLine(name + ": no result event" + (r.Returned == null ? "" : ", returned " + (int)(TbResultCode)r.Returned));
                return;
            }
            w.WriteLine(name + ": event " + r.Event.m_EventId + ", result " + (int)r.Event.m_Result
                + (string.IsNullOrEmpty(r.Event.m_Description) ? "" : " (" + r.Event.m_Description + ")"));
            IEnumerable list = r.Held is string ? null : r.Held as IEnumerable;
            if (list == null)
            {
                w.WriteLine("  " + Line(r.Held, 0));
                return;
            }
            foreach (object o in list)
            {
                w.WriteLine("  - " + Line(o, 0));
            }
        }

        private static bool Simple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        private static string Line(object o, int depth)
        {
            if (o == null) return "(nothing)";
            if (Simple(o.GetType())) return o.ToString();
            if (o is IEnumerable) return depth > 1 ? "[...]" : "[" + string.Join(", ", ((IEnumerable)o).Cast<object>().Select(x => Line(x, depth + 1))) + "]";
            if (depth > 1) return "{...}";
            List<string> parts = new List<string>();
            foreach (MemberInfo m in o.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo p = m as PropertyInfo;
                FieldInfo f = m as FieldInfo;
                Type t = p != null ? p.PropertyType : f != null ? f.FieldType : null;
                if (t == null || (p != null && (!p.CanRead || p.GetIndexParameters().Length > 0))) continue;
                if (!Simple(t) && !typeof(IEnumerable).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("System")) continue;
                object v = p != null ? p.GetValue(o) : f.GetValue(o);
                if (v == null || "".Equals(v) || typeof(Delegate).IsAssignableFrom(t)) continue;
                parts.Add(m.Name + "=" + Line(v, depth + 1));
            }
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}
