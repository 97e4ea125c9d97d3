// A replacement of the shop's API server, written for this project; it is not the real server.
// The catalogue: search (goods, shops, a shop's goods), suggestions, hot words, categories, TMS,
// the home layer (banners, recommendations, category tiles), item detail, description, pictures,
// SKU, comments, shop info and rate, promotions, sucai, followed goods (selfdom), ads, waterfall.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace DorviNix.ApiServer
{
    public sealed class CatalogApi : ApiBase
    {
        public const string DetailAction = "detail::";   // 8 characters, then the good's id

        public CatalogApi(Store s) : base(s) { }

        public void Register(Dictionary<string, Func<Req, JObject>> api3, Dictionary<string, Func<Req, JObject>> api3Root, Dictionary<string, Func<Req, JObject>> router)
        {
            api3Root["com.norvalia.client.getTms"] = Tms;
            api3["mtop.tm.client.getMainRecommend"] = MainRecommend;
            api3["mtop.tm.client.getMainBanner"] = MainBanner;
            api3["mtop.tm.client.getAllBanner"] = AllBanner;
            api3["mtop.tm.client.getAllRecommend"] = AllRecommend;
            api3["mtop.tm.client.getCategory"] = HomeCategories;
            api3["com.norvalia.search.api.getSuggest"] = Suggest;
            api3["com.norvalia.search.api.getCategory"] = CategoryTree;
            api3["com.norvalia.search.api.getShopItemList"] = ShopItems;
            api3["com.norvalia.search.api.searchShop"] = SearchShop;
            api3["mtop.wdetail.getItemDetail"] = Detail;
            api3["mtop.webthumb.request"] = Pictures;
            api3["mtop.wdetail.getItemRates"] = Rates;
            api3["mtop.shop.getWapShopInfo"] = ShopInfo;
            api3["com.norvalia.mtop.trade.getAllPromotion"] = Promotion;
            api3["com.norvalia.wireless.sucai.getItems"] = Sucai;
            api3["com.norvalia.wap.rest2.wo"] = Selfdom;
            api3["com.norvalia.client.api.market.getAdsMainPage"] = Ads;
            api3["com.norvalia.client.api.market.getAdsDetailPage"] = AdsDetail;
            router["norvalia.item.get"] = ItemGet;
        }

        // ---- shared pieces ----
        public static string Pic(Good g, int k) { return "http://img.norvalia.example/bao/uploaded/i" + (k + 1) + "/" + g.Id + "_" + (k + 1) + ".jpg"; }

        private static string Sized(string url, string pix) { return string.IsNullOrEmpty(pix) ? url : url + "_" + pix + ".jpg"; }

        private static bool Has(string text, string part) { return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0; }

        public static bool Matches(Good g, string q)
        {
            if (string.IsNullOrWhiteSpace(q)) return true;
            foreach (string t in q.Split(new[] { ' ', '\t', '+' }, StringSplitOptions.RemoveEmptyEntries))
                if (!(Has(g.Title, t) || Has(g.Sub.name, t) || Has(g.Tile.title, t) || Has(g.Seller.nick, t) || Has(g.Seller.title, t))) return false;
            return true;
        }

        private int Popularity(Good g) { return g.Sold + 5 * S.Comments.Count(c => c.GoodId == g.Id) + 10 * S.LikeCount(g); }

        private static int RateSum(Seller s) { return s.rankType * 5 + s.rankNum; }

        private static List<Good> Ordered(IEnumerable<Good> goods, Func<Good, decimal> key, bool desc)
        {
            return (desc ? goods.OrderByDescending(key) : goods.OrderBy(key)).ThenBy(g => g.Id, StringComparer.Ordinal).ToList();
        }

        private static decimal? Dec(string s)
        {
            decimal d;
            return !string.IsNullOrWhiteSpace(s) && decimal.TryParse(s.Trim(), System.Globalization.NumberStyles.Number, Store.Inv, out d) ? d : (decimal?)null;
        }

        private Good Find(string id) { return S.GoodOrFail(id); }

        private IEnumerable<Good> InCategory(string cat)
        {
            return S.GoodList.Where(g => g.Sub.id == cat || g.Tile.id == cat);
        }

        // ---- search.htm: no envelope ----
        public JObject Search(Req r)
        {
            string q = (r.Q("q") ?? "").Trim(), cat = r.Q("catmap"), loc = r.Q("loc"), pix = r.Q("pix");
            if (q.Length > 0)
            {
                int n;
                S.SearchCounts.TryGetValue(q, out n);
                S.SearchCounts[q] = n + 1;
            }
            decimal? lo = Dec(r.Q("start_price")), hi = Dec(r.Q("end_price"));
            IEnumerable<Good> found = S.GoodList.Where(g => Matches(g, q));
            if (!string.IsNullOrEmpty(cat)) found = found.Where(g => g.Sub.id == cat || g.Tile.id == cat);
            if (!string.IsNullOrEmpty(loc)) found = found.Where(g => Has(g.Seed.loc, loc));
            if (lo.HasValue && lo.Value > 0) found = found.Where(g => g.EffPrice >= lo.Value);
            if (hi.HasValue && hi.Value > 0) found = found.Where(g => g.EffPrice <= hi.Value);
            if (r.Q("user_type") == "1") found = found.Where(g => g.Seller.mall);
            if (r.Q("shipping") == "2") found = found.Where(g => g.Seed.post == 0);
            if (r.Q("lptime") == "1") found = found.Where(g => g.HasProm);
            if (r.Q("support_cod") == "1") found = found.Where(g => g.Seed.cod);
            List<Good> list;
            switch (r.Q("sort") ?? "")
            {
                case "_sale": list = Ordered(found, g => g.Sold, true); break;
                case "bid": list = Ordered(found, g => g.EffPrice, false); break;
                case "_bid": list = Ordered(found, g => g.EffPrice, true); break;
                case "_ratesum": list = Ordered(found, g => RateSum(g.Seller), true); break;
                default: list = Ordered(found, g => Popularity(g), true); break;
            }
            int page = Math.Max(1, r.Int("page", 1)), size = r.Int("n", 20);
            if (size <= 0) size = 20;
            return J.O("totalResults", list.Count.ToString(), "totalPage", (list.Count == 0 ? 0 : J.Pages(list.Count, size)).ToString(),
                "page", page.ToString(), "pageSize", size.ToString(),
                "itemsArray", J.A(J.Page(list, page, size), g => J.O(
                    "item_id", g.Id, "title", g.Title, "spuId", "", "sold", g.Sold.ToString(), "nick", g.Seller.nick,
                    "isB2c", g.Seller.mall ? "1" : "0", "fastPostFee", Store.Money(g.Seed.post), "price", Store.Money(g.Price),
                    "isInLimitPromotion", J.B(g.HasProm), "priceWithRate", Store.Money(g.EffPrice) + "元",
                    "ratesum", RateSum(g.Seller).ToString(), "pic_path", Sized(Pic(g, 0), pix), "location", g.Seed.loc,
                    "userType", g.Seller.mall ? "1" : "0", "catmap", g.Sub.id)));
        }

        /// <summary>Hot words: the seed's, the most searched first.</summary>
        public JObject HotWords(Req r)
        {
            List<string> words = S.Seed.hotWords.Select((w, i) => new { w, i })
                .OrderByDescending(x => S.SearchCounts.ContainsKey(x.w) ? S.SearchCounts[x.w] : 0).ThenBy(x => x.i).Select(x => x.w).ToList();
            return J.O("searchList", J.A(words, w => J.O("key", w)));
        }

        private JObject Suggest(Req r)
        {
            string key = (r.P("key") ?? r.P("q") ?? "").Trim();
            List<string> words = new List<string>();
            if (key.Length > 0)
            {
                IEnumerable<string> pool = S.Seed.hotWords
                    .Concat(S.Seed.categories.SelectMany(c => c.subs.Select(x => x.name)))
                    .Concat(S.GoodList.Select(g => g.Title));
                foreach (string w in pool)
                    if (Has(w, key) && !words.Contains(w)) words.Add(w);
            }
            var result = words.Select(w => new { w, n = S.GoodList.Count(g => Matches(g, w)) }).Where(x => x.n > 0).Take(10);
            return J.O("result", J.A(result, x => J.O("keyword", x.w, "count", x.n.ToString())));
        }

        private JObject CategoryTree(Req r)
        {
            string q = r.P("q"), catId = r.P("catId");
            List<JObject> all = new List<JObject>();
            if (string.IsNullOrEmpty(catId))
            {
                foreach (Category c in S.Seed.categories)
                    all.Add(J.O("catId", c.id, "name", c.title, "num", InCategory(c.id).Count(g => Matches(g, q)).ToString(), "leaf", false, "url", ""));
            }
            else
            {
                Category c = S.Seed.categories.FirstOrDefault(x => x.id == catId);
                if (c == null && !S.Seed.categories.Any(x => x.subs.Any(y => y.id == catId)))
                    throw new ApiFail("FAIL_BIZ_CATEGORY_NOT_FOUND", "类目不存在");
                if (c != null)
                    foreach (SubCategory sub in c.subs)
                        all.Add(J.O("catId", sub.id, "name", sub.name, "num", InCategory(sub.id).Count(g => Matches(g, q)).ToString(), "leaf", true, "url", ""));
            }
            if (!string.IsNullOrWhiteSpace(q)) all = all.Where(o => (string)o["num"] != "0").ToList();
            int start = Math.Max(0, r.Int("nextIndex", 0)), size = r.Int("pageSize", 20);
            List<JObject> page = all.Skip(start).Take(size <= 0 ? 20 : size).ToList();
            return J.O("categoryData", J.O("nextIndex", (start + page.Count).ToString(), "bottom", start + page.Count >= all.Count, "catList", new JArray(page.ToArray())));
        }

        private JObject ShopItems(Req r)
        {
            Seller s = S.SellerOf(r.P("uid"));
            if (s == null) throw new ApiFail("FAIL_BIZ_SHOP_NOT_FOUND", "店铺不存在");
            IEnumerable<Good> found = S.GoodList.Where(g => g.Seller == s && Matches(g, r.P("q")));
            int days = r.Int("newDays", 0);
            if (days > 0) found = found.Where(g => g.Listed >= DateTime.Now.AddDays(-days));
            if (!string.IsNullOrEmpty(r.P("catId"))) found = found.Where(g => g.Sub.id == r.P("catId") || g.Tile.id == r.P("catId"));
            decimal? lo = Dec(r.P("startPrice")), hi = Dec(r.P("endPrice"));
            if (lo.HasValue && lo.Value > 0) found = found.Where(g => g.EffPrice >= lo.Value);
            if (hi.HasValue && hi.Value > 0) found = found.Where(g => g.EffPrice <= hi.Value);
            List<Good> list;
            switch (r.P("sort") ?? "")
            {
                case "hotsell": list = Ordered(found, g => g.Sold, true); break;
                case "bid": list = Ordered(found, g => g.EffPrice, false); break;
                case "_bid": list = Ordered(found, g => g.EffPrice, true); break;
                case "oldstarts": list = Ordered(found, g => g.Listed.Ticks, false); break;
                default: list = Ordered(found, g => Popularity(g), true); break;
            }
            int page = Math.Max(1, r.Int("currentPage", 1)), size = r.Int("pageSize", 20);
            return J.O("totalResults", list.Count.ToString(), "currentPage", page.ToString(),
                "itemsArray", J.A(J.Page(list, page, size), g => J.O("title", g.Title, "picUrl", Pic(g, 0), "auctionId", g.Id,
                    "sold", g.Sold.ToString(), "reservePrice", Store.Money(g.EffPrice), "auctionType", "b", "hdfk", g.Seed.cod ? "1" : "0", "leftTime", "")));
        }

        private JObject SearchShop(Req r)
        {
            string q = r.P("q"), loc = r.P("loc"), type = r.P("type");
            IEnumerable<Seller> found = S.Seed.sellers.Where(s => string.IsNullOrWhiteSpace(q) || Has(s.title, q) || Has(s.nick, q)
                || S.GoodList.Any(g => g.Seller == s && Matches(g, q)));
            if (!string.IsNullOrEmpty(loc)) found = found.Where(s => Has(s.location, loc));
            if (type == "b" || type == "1") found = found.Where(s => s.mall);
            List<Seller> list = (r.P("sort") == "_ratesum" || r.P("sort") == "ratesum" ? found.OrderByDescending(RateSum) : found.OrderByDescending(s => S.GoodList.Where(g => g.Seller == s).Sum(g => g.Sold)))
                .ThenBy(s => s.id).ToList();
            int page = Math.Max(1, r.Int("currentPage", 1)), size = r.Int("pageSize", 20);
            return J.O("totalResults", list.Count.ToString(), "currentPage", page.ToString(),
                "itemArray", J.A(J.Page(list, page, size), s => J.O("shopRate", ShopRate(s), "title", s.title,
                    "picUrl", "http://img.norvalia.example/shop-logo/" + s.shopId + ".png", "location", s.location, "rateSum", RateSum(s).ToString(),
                    "keyBiz", string.Join(" ", S.GoodList.Where(g => g.Seller == s).Select(g => g.Tile.title).Distinct()),
                    "isb", s.mall ? 1 : 0, "shopType", s.mall ? "B" : "C", "bShopType", s.mall ? "1" : "0", "tag", "",
                    "id", s.shopId, "uid", s.id, "sid", s.shopId, "nick", s.nick)));
        }

        private JObject ShopRate(Seller s)
        {
            return J.O("seller", s.nick, "userType", s.mall ? 1 : 0, "rankType", s.rankType, "rankNum", s.rankNum, "goodRatePercent", S.GoodRate(s),
                "conform", s.merchScore.ToString("0.0", Store.Inv), "attitude", s.serviceScore.ToString("0.0", Store.Inv),
                "speed", s.consignScore.ToString("0.0", Store.Inv), "regTime", s.created);
        }

        // ---- TMS: root-level items / catList ----
        private JObject Tms(Req r)
        {
            string route = r.P("route") ?? "";
            JArray items = new JArray(), cats = new JArray();
            if (route.EndsWith("urlconfig")) items = J.A(S.Seed.urlConfig, u => J.O("url", u.url, "name", u.name));
            else if (route.Contains("waterfall")) items = new JArray(J.O("url", S.Seed.waterfallUrl, "name", "waterfall"));
            else if (route.EndsWith("category"))
                cats = J.A(S.Seed.categories, c => J.O("catId", c.id, "name", c.title, "num", InCategory(c.id).Count().ToString(), "leaf", false, "url", ""));
            else Console.Error.WriteLine("unknown TMS route: " + route);
            return J.O("api", r.Api, "v", r.Q("v") ?? "*", "ret", new JArray("SUCCESS::调用成功"), "route", route, "items", items, "catList", cats);
        }

        // ---- the home layer ----
        private List<Good> ThemeGoods(Theme t)
        {
            if (t.goods != null && t.goods.Count > 0) return t.goods.Select(Find).ToList();
            IEnumerable<Good> pool = string.IsNullOrEmpty(t.cat) ? S.GoodList : InCategory(t.cat);
            return (t.sort == "new" ? Ordered(pool, g => g.Listed.Ticks, true) : Ordered(pool, g => g.Sold, true)).Take(6).ToList();
        }

        private static T ByKey<T>(IEnumerable<T> all, Func<T, string> key, string wanted)
        {
            if (string.IsNullOrWhiteSpace(wanted)) throw new ApiFail("FAIL_BIZ_PARAM_MISSING", "缺少参数 requestURL");
            wanted = wanted.Trim();
            string tail = wanted.TrimEnd('/').Substring(wanted.TrimEnd('/').LastIndexOf('/') + 1);
            foreach (T x in all)
            {
                string k = key(x);
                if (string.IsNullOrEmpty(k)) continue;
                string kt = k.TrimEnd('/').Substring(k.TrimEnd('/').LastIndexOf('/') + 1);
                if (k == wanted || kt == tail) return x;
            }
            throw new ApiFail("FAIL_BIZ_NOT_FOUND", "没有找到 " + wanted);
        }

        private JObject MainRecommend(Req r)
        {
            return J.O("recommends", J.A(S.Seed.themes, t => J.O("id", t.id, "name", t.name, "desc", t.desc, "imageUrl", t.image,
                "itemCount", ThemeGoods(t).Count.ToString(), "json", t.key, "taoke", "0", "unid", t.id)));
        }

        private JObject MainBanner(Req r)
        {
            return J.O("banners", J.A(S.Seed.banners, c => J.O("imageURL", c.image,
                "action", string.IsNullOrEmpty(c.key) ? "static" : "campaign:" + c.key)));
        }

        private JObject AllBanner(Req r)
        {
            Campaign c = ByKey(S.Seed.banners, x => x.key, r.P("requestURL"));
            List<Good> goods = c.goods.Select(Find).ToList();
            JArray rows = new JArray();
            rows.Add(J.O("height", "300", "cells", new JArray(J.O("bgColor", c.color, "height", "300", "width", "640",
                "images", new JArray(J.O("imageUrl", c.image, "imageHeight", "300", "imageWidth", "640", "action", "static")), "labels", new JArray()))));
            rows.Add(J.O("height", "80", "cells", new JArray(J.O("bgColor", c.color, "height", "80", "width", "640", "images", new JArray(),
                "labels", new JArray(J.O("text", c.title + " · 共" + goods.Count + "件", "fontAlign", "center", "fontColor", "333333", "fontsize", "32", "fontMargin", "10"))))));
            for (int i = 0; i < goods.Count; i += 2)
            {
                List<Good> pair = goods.Skip(i).Take(2).ToList();
                rows.Add(J.O("height", "420", "cells", J.A(pair, g => J.O("bgColor", c.color, "height", "420", "width", pair.Count == 2 ? "310" : "640",
                    "images", new JArray(J.O("imageUrl", Pic(g, 0), "imageHeight", "302", "imageWidth", "302", "action", DetailAction + g.Id)),
                    "labels", new JArray(J.O("text", g.Title + " ¥" + Store.Money(g.EffPrice), "fontAlign", "left", "fontColor", "cc0000", "fontsize", "24", "fontMargin", "8"))))));
            }
            return J.O("banners", rows);
        }

        private JObject AllRecommend(Req r)
        {
            Theme t = ByKey(S.Seed.themes, x => x.key, r.P("requestURL"));
            List<Good> goods = ThemeGoods(t);
            JArray rows = new JArray();
            int at = 0, pattern = 0;
            while (at < goods.Count)
            {
                int n = Math.Min(pattern % 3 + 1, goods.Count - at);
                int w = n == 1 ? 640 : n == 2 ? 315 : 210, h = n == 1 ? 300 : w;
                JArray cells = new JArray();
                for (int k = 0; k < n; k++)
                {
                    Good g = goods[at + k];
                    cells.Add(J.O("recommendImages", new JArray(J.O("height", h.ToString(), "width", w.ToString(), "image", Pic(g, 0),
                        "action", DetailAction + g.Id, "left", (k * (w + 5)).ToString(), "top", "0"))));
                }
                rows.Add(J.O("recommendCell", cells));
                at += n;
                pattern++;
            }
            return J.O("title", t.name, "recommends", rows);
        }

        private JObject HomeCategories(Req r)
        {
            return J.O("categories", J.A(S.Seed.categories, c => J.O("title", c.title, "subTitleString", string.Join(" ", c.subs.Select(x => x.name)),
                "subTitles", J.A(c.subs, x => J.O("ClassID", x.id, "Name", x.name, "PicUrl", "http://img.norvalia.example/cat/" + x.id + ".png",
                    "ImageName", "cat_" + x.id + ".png", "ItemMargin", "0,0,0,50")))));
        }

        // ---- item detail and its parts ----
        private JObject Detail(Req r)
        {
            Good g = Find(r.P("itemNumId") ?? r.P("itemId"));
            Seller s = g.Seller;
            List<Comment> comments = S.CommentsOf(g);
            JObject sku = J.O("props", J.A(g.SkuProps, p => J.O("propId", S.PropId(p.Key), "propName", p.Key,
                    "values", J.A(p.Value, v => J.O("valueId", S.ValueId(p.Key, v), "name", v, "valueAlias", v, "imgUrl", "")))),
                "skus", J.A(g.Skus, k => J.O("skuId", k.Id, "price", Store.Cents(k.Price), "quantity", k.Stock.ToString(), "ppath", k.Ppath)),
                // The client fills its list in place, so its Skus setter never computes these two.
                "lowPrice", g.Skus.Count == 0 ? 0 : (double)g.Skus.Min(k => k.Price), "highPrice", g.Skus.Count == 0 ? 0 : (double)g.Skus.Max(k => k.Price));
            JArray promotion = new JArray();
            if (g.HasProm)
            {
                string price = g.Skus.Count == 0 ? Store.Money(g.EffPrice) + "元"
                    : Store.Money(g.Skus.Min(k => g.PromOf(k.Price))) + "-" + Store.Money(g.Skus.Max(k => g.PromOf(k.Price))) + "元";
                if (g.Skus.Count > 0 && g.Skus.Min(k => k.Price) == g.Skus.Max(k => k.Price)) price = Store.Money(g.PromOf(g.Skus[0].Price)) + "元";
                promotion.Add(J.O("name", "限时折扣", "type", "LIMIT", "description", "限时特价 " + price, "price", price,
                    "ext", J.O("remaining", "", "limit_count", "0", "tjbNeed", "", "itemId", g.Id)));
            }
            decimal post = g.Seed.post;
            JObject delivery = post == 0
                ? J.O("title", "卖家承担运费", "deliveryFeeType", 2, "deliveryFees", new JArray(), "destination", "全国")
                : J.O("title", "快递: " + Store.Money(post) + "元", "deliveryFeeType", 1, "destination", "全国",
                    "deliveryFees", new JArray(J.O("title", "快递 " + Store.Money(post) + "元"), J.O("title", "EMS " + Store.Money(post + 10) + "元"), J.O("title", "平邮 " + Store.Money(Math.Max(post - 2, 0)) + "元")));
            return J.O(
                "item", J.O("itemNumId", g.Id, "title", g.Title, "price", Store.Cents(g.Skus.Count > 0 ? g.Skus.Min(k => k.Price) : g.Price),
                    "stuffStatus", "全新", "itemStatus", g.StockLeft > 0 ? "NORMAL" : "SOLDOUT", "location", g.Seed.loc,
                    "picsPath", J.A(Enumerable.Range(0, g.Seed.pics), k => Pic(g, k)), "totalSoldQuantity", g.Sold.ToString(),
                    "evaluateCount", comments.Count.ToString(), "quantity", g.StockLeft.ToString(), "soldout", J.B(g.StockLeft <= 0),
                    "favcount", S.LikeCount(g).ToString(), "sku", J.B(g.Skus.Count > 0), "tag", J.O("value", g.HasProm ? "LIMIT" : "")),
                "seller", J.O("userNumId", s.id, "location", s.location, "nick", s.nick, "type", s.mall ? "B" : "C", "phone", s.phone, "mobile", s.mobile,
                    "certify", s.mall ? "商城认证" : "实名认证", "credit", J.O("level", RateSum(s).ToString()), "goodRatePercent", S.GoodRate(s),
                    "userRegDate", s.created,
                    "evaluateInfo", new JArray(
                        J.O("title", "宝贝与描述相符", "score", s.merchScore.ToString("0.0", Store.Inv) + "分", "evaluatorCount", s.dsrCount.ToString()),
                        J.O("title", "卖家的服务态度", "score", s.serviceScore.ToString("0.0", Store.Inv) + "分", "evaluatorCount", s.dsrCount.ToString()),
                        J.O("title", "卖家发货的速度", "score", s.consignScore.ToString("0.0", Store.Inv) + "分", "evaluatorCount", s.dsrCount.ToString()))),
                "guarantees", s.mall
                    ? new JArray(J.O("title", "正品保障", "icon", ""), J.O("title", "7天退换", "icon", ""))
                    : new JArray(J.O("title", "7天退换", "icon", "")),
                "delivery", delivery,
                "trade", J.O("tag", "", "cartSupport", g.StockLeft > 0, "buySupport", J.B(g.StockLeft > 0), "url", r.BaseUrl + "/trade/buy.htm?item_id=" + g.Id),
                "promotion", promotion,
                "props", J.A(g.Seed.props ?? new Dictionary<string, string>(), p => J.O("propId", S.PropId(p.Key), "propName", p.Key,
                    "values", new JArray(J.O("id", S.ValueId(p.Key, p.Value), "name", p.Value, "valueAlias", p.Value, "imgUrl", "")))),
                "jhsItemInfo", null,
                // A good without SKUs has no sku part: the client reads its absence as "no properties to pick".
                "sku", g.Skus.Count > 0 ? sku : null);
        }

        private JObject Pictures(Req r)
        {
            Good g = Find(r.P("itemId") ?? r.P("itemNumId"));
            int w = r.Int("width", 0);
            return J.O("itemId", g.Id, "picList", J.A(Enumerable.Range(0, g.Seed.pics), k => w > 0 ? Sized(Pic(g, k), w + "x" + w) : Pic(g, k)));
        }

        private static string Mask(string nick)
        {
            if (string.IsNullOrEmpty(nick)) return "匿名";
            return nick.Substring(0, 1) + "***" + (nick.Length > 1 ? nick.Substring(nick.Length - 1) : "");
        }

        private JObject Rates(Req r)
        {
            Good g = Find(r.P("auctionNumId") ?? r.P("itemNumId"));
            IEnumerable<Comment> cs = S.CommentsOf(g);
            string type = r.P("rateType");
            int t;
            if (!string.IsNullOrEmpty(type) && int.TryParse(type, out t)) cs = cs.Where(c => c.Rate == t);
            if (r.P("hasRateContent") == "1") cs = cs.Where(c => !string.IsNullOrWhiteSpace(c.Text));
            if (r.P("hasRateContent") == "0") cs = cs.Where(c => string.IsNullOrWhiteSpace(c.Text));
            List<Comment> list = r.P("orderType") == "rater_star" ? cs.OrderByDescending(c => c.Star).ThenByDescending(c => c.Date).ToList() : cs.ToList();
            if (list.Count == 0) throw new ApiFail("NO_RATES", "暂时还没有评价");
            int page = Math.Max(1, r.Int("pageNo", 1)), size = r.Int("pageSize", 10);
            return J.O("total", list.Count.ToString(), "totalPage", J.Pages(list.Count, size).ToString(), "currentPage", page.ToString(),
                "rateList", J.A(J.Page(list, page, size), c => J.O("id", c.Id, "userId", c.Anony ? "" : c.UserId, "userNick", c.Anony ? Mask(c.Nick) : c.Nick,
                    "userStar", c.Star, "annoy", c.Anony ? 1 : 0, "rateType", c.Rate, "feedback", c.Text, "feedbackDate", Store.Iso(c.Date),
                    "reply", c.Reply ?? "", "skuMap", SkuMap(c.SkuText))));
        }

        public static JObject SkuMap(string text)
        {
            JObject o = new JObject();
            foreach (string part in (text ?? "").Split(';'))
            {
                int at = part.IndexOf(':');
                if (at > 0) o[part.Substring(0, at)] = part.Substring(at + 1);
            }
            return o;
        }

        private JObject ShopInfo(Req r)
        {
            Seller s = S.SellerOf(r.P("sellerId") ?? r.P("shopId"));
            if (s == null) throw new ApiFail("FAIL_BIZ_SHOP_NOT_FOUND", "店铺不存在");
            string[] place = (s.location ?? "").Split(' ');
            return J.O("id", s.shopId, "title", s.title, "isMall", s.mall, "nick", s.nick, "wapIcon", "http://img.norvalia.example/shop-logo/" + s.shopId + ".png",
                "rankType", s.rankType, "rankNum", s.rankNum, "prov", place[0], "city", place.Length > 1 ? place[1] : place[0],
                "phone", s.phone, "phoneExt", "", "collectorCount", S.ShopLikeCount(s),
                "shopDSRScore", J.O("merchandisScore", s.merchScore, "mg", Math.Round(s.merchScore - 4.6, 2), "serviceScore", s.serviceScore,
                    "sg", Math.Round(s.serviceScore - 4.6, 2), "consignmentScore", s.consignScore, "cg", Math.Round(s.consignScore - 4.6, 2),
                    "sellerGoodPercent", S.GoodRate(s)));
        }

        /// <summary>rate_index.htm: the seller's credit, by one of its goods; no envelope.</summary>
        public JObject RateIndex(Req r)
        {
            string id = r.Q("item_num_id");
            Good g;
            Seller s = id != null && S.Goods.TryGetValue(id, out g) ? g.Seller : S.SellerOf(r.Q("seller_id") ?? r.Q("user_id"));
            if (s == null) return J.O("result", "false", "message", "宝贝不存在");
            return J.O("result", "true", "seller", s.nick, "userType", s.mall ? "1" : "0", "rankType", s.rankType.ToString(), "rankNum", s.rankNum.ToString(),
                "goodratepercent", S.GoodRate(s), "conform", s.merchScore.ToString("0.0", Store.Inv), "attitude", s.serviceScore.ToString("0.0", Store.Inv),
                "speed", s.consignScore.ToString("0.0", Store.Inv), "regtime", s.created);
        }

        private JObject Promotion(Req r)
        {
            Good g = Find(r.P("itemNumId") ?? r.P("itemId"));
            string skuId = r.P("skuId");
            Sku k = string.IsNullOrEmpty(skuId) ? null : g.Skus.FirstOrDefault(x => x.Id == skuId);
            if (!string.IsNullOrEmpty(skuId) && k == null) throw new ApiFail("FAIL_BIZ_SKU_NOT_FOUND", "宝贝规格不存在");
            JArray list = new JArray();
            if (g.HasProm)
            {
                decimal p = g.PromOf(k != null ? k.Price : g.Skus.Count > 0 ? g.Skus.Min(x => x.Price) : g.Price);
                list.Add(J.O("name", "限时折扣", "type", "LIMIT", "description", "限时特价 " + Store.Money(p) + "元", "price", Store.Money(p) + "元", "ext", J.O("itemId", g.Id)));
            }
            if (g.Seed.post > 0 && g.EffPrice < 99)
                list.Add(J.O("name", "满99元包邮", "type", "MJS", "description", "本店满99元包邮", "price", "0.00元", "ext", J.O("itemId", g.Id)));
            return J.O("promotion", list);
        }

        private JObject Sucai(Req r)
        {
            string tag = r.P("tagName"), user = r.P("userName");
            List<Good> list = Ordered(S.GoodList.Where(g => Matches(g, tag) && (string.IsNullOrEmpty(user) || S.SellerOf(user) == null || g.Seller == S.SellerOf(user))),
                g => g.Sold, true);
            if (list.Count == 0) throw new ApiFail("not find mat data", "没有找到素材");
            int page = Math.Max(1, r.Int("currentPage", 1)), size = r.Int("pageSize", 10);
            return J.O("totalItem", list.Count.ToString(), "currentPage", page.ToString(), "itemList", J.A(J.Page(list, page, size), g => J.O(
                "buyerRate", J.A(S.CommentsOf(g).Take(2), c => (JToken)c.Text), "favPop", S.LikeCount(g), "itemId", g.Id, "itemName", g.Title,
                "marketPrice", (double)g.Price, "myRate", "", "normalPrice", (double)g.EffPrice, "picUrl", Pic(g, 0), "pid", g.Sub.id,
                "shopId", g.Seller.shopId, "shopName", g.Seller.title, "soldAmount", g.Sold)));
        }

        // ---- selfdom: channels of goods a user can follow ----
        private JObject SelfdomItem(Good g, Channel ch, User u, List<Good> list, int i)
        {
            bool follows = u != null && u.Follows.ContainsKey(g.Id);
            DateTime followed = follows ? u.Follows[g.Id] : g.Listed;
            return J.O("gmtFollow", Store.Iso(followed), "favoriteCount", S.Users.Values.Count(x => x.Follows.ContainsKey(g.Id)),
                "replyCount", S.CommentsOf(g).Count, "originalPrice", Store.Cents(g.Price), "imageSmallUrl", Pic(g, 0), "itemId", g.Id,
                "describe", g.Title, "nextItemId", i + 1 < list.Count ? list[i + 1].Id : "", "previousItemId", i > 0 ? list[i - 1].Id : "",
                "smallBrandImage", "http://img.norvalia.example/shop-logo/" + g.Seller.shopId + ".png", "materialUserNick", g.Seller.nick,
                "isvCName", ch == null ? "所有宝贝" : ch.name, "isvCode", ch == null ? "404" : ch.code, "follow", follows,
                "groupData", Store.Iso(followed.Date), "nextIsvCode", ch == null ? "404" : ch.code, "previousIsvCode", ch == null ? "404" : ch.code);
        }

        private Channel ChannelOf(Good g) { return S.Seed.channels.FirstOrDefault(c => c.goods.Contains(g.Id)); }

        private JObject Selfdom(Req r)
        {
            string method = r.P("method") ?? "";
            int refreshNo = Math.Max(1, r.Int("refreshNo", 1)), refreshSize = r.Int("refreshSize", 10);
            switch (method)
            {
                case "queryChannelList":
                    return J.O("result", J.A(S.Seed.channels.Select((c, i) => new { c, i }), x => J.O("channelCode", x.c.code, "channelName", x.c.name,
                        "isSelected", false, "channelFace", x.c.image, "faceWidth", 100, "channelType", 1, "sequence", x.i + 1, "isMagic", false)));
                case "queryItemListByChannel":
                {
                    string code = r.P("channelCode") ?? "404";
                    Channel ch = S.Seed.channels.FirstOrDefault(c => c.code == code);
                    if (ch == null && code != "404") throw new ApiFail("FAIL_BIZ_CHANNEL_NOT_FOUND", "频道不存在");
                    List<Good> list = ch == null ? Ordered(S.GoodList, g => g.Listed.Ticks, true) : ch.goods.Select(Find).ToList();
                    User u = OptUser(r);
                    List<Good> page = J.Page(list, refreshNo, refreshSize);
                    return J.O("result", J.O("refreshNo", refreshNo.ToString(), "itemDetailList",
                        J.A(page, g => SelfdomItem(g, ch ?? ChannelOf(g), u, list, list.IndexOf(g)))));
                }
                case "queryItemListByUser":
                {
                    User u = NeedUser(r);
                    List<Good> list = u.Follows.OrderByDescending(f => f.Value).Select(f => S.Goods[f.Key]).ToList();
                    List<Good> page = J.Page(list, refreshNo, refreshSize);
                    return J.O("result", J.O("refreshNo", refreshNo.ToString(), "itemNum", list.Count.ToString(), "code", "follow", "name", "我的关注",
                        "type", 0, "itemDetailList", J.A(page, g => SelfdomItem(g, ChannelOf(g), u, list, list.IndexOf(g))), "itemGroupByDateList", new JArray()));
                }
                case "addItemById":
                case "deleteItemById":
                {
                    User u = NeedUser(r);
                    Good g = Find(r.P("itemId"));
                    bool add = method == "addItemById";
                    if (add && u.Follows.ContainsKey(g.Id)) throw new ApiFail("FAIL_BIZ_ALREADY_FOLLOWED", "已经关注过该宝贝");
                    if (!add && !u.Follows.ContainsKey(g.Id)) throw new ApiFail("FAIL_BIZ_NOT_FOLLOWED", "没有关注该宝贝");
                    if (add) u.Follows[g.Id] = DateTime.Now; else u.Follows.Remove(g.Id);
                    return J.O("result", true, "itemNum", u.Follows.Count.ToString());
                }
                default:
                    throw new ApiFail("FAIL_SYS_METHOD_NOT_FOUND", "未知的方法 " + method);
            }
        }

        // ---- ads ----
        private IEnumerable<Advert> LiveAds()
        {
            DateTime now = DateTime.Now;
            return S.Seed.ads.Where(a => S.Started.AddDays(a.fromDays) <= now && now <= S.Started.AddDays(a.toDays));
        }

        private JObject Ads(Req r)
        {
            string codes = (r.P("areaCodes") ?? "[wp7_corp_area]").Trim().TrimStart('[').TrimEnd(']');
            string type = r.P("type");
            JObject items = new JObject();
            List<Advert> all = new List<Advert>();
            foreach (string code in codes.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                List<Advert> list = LiveAds().Where(a => a.area == code && (string.IsNullOrEmpty(type) || a.type == type)).OrderByDescending(a => a.weight).ToList();
                all.AddRange(list);
                items[code] = J.A(list, AdJson);
            }
            if (codes.Contains(",")) items[codes] = J.A(all, AdJson);
            return J.O("items", items);
        }

        private JToken AdJson(Advert a)
        {
            return J.O("name", a.name, "url", "http://m.norvalia.example/ads/" + a.pid, "type", a.type, "picUrl", a.image, "areaCode", a.area, "keyword", a.keyword,
                "startDate", Store.Time(S.Started.AddDays(a.fromDays)), "endDate", Store.Time(S.Started.AddDays(a.toDays)), "weight", a.weight.ToString(),
                "id", a.id, "pid", a.pid, "categoryKeyword", a.keyword);
        }

        private JObject AdsDetail(Req r)
        {
            string pid = Need(r, "pid", "广告位");
            Advert a = S.Seed.ads.FirstOrDefault(x => x.pid == pid);
            if (a == null) throw new ApiFail("FAIL_BIZ_ADS_NOT_FOUND", "活动不存在");
            List<Good> list = a.goods != null && a.goods.Count > 0 ? a.goods.Select(Find).ToList() : Ordered(S.GoodList.Where(g => Matches(g, a.keyword)), g => g.Sold, true);
            int start = Math.Max(0, r.Int("startIndex", 0)), size = r.Int("pageSize", 10);
            return J.O("total", list.Count.ToString(), "items", J.A(list.Skip(start).Take(size <= 0 ? 10 : size), g => J.O("data", J.O(
                "item_id", g.Id, "itemId", g.Id, "title", g.Title, "price", Store.Money(g.Price), "promotion", Store.Money(g.EffPrice) + "元",
                "imgUrl", Pic(g, 0), "pic_path", Pic(g, 0), "nick", g.Seller.nick, "loc", g.Seed.loc, "isB2C", g.Seller.mall,
                "biz30day", g.Sold, "isLimitProm", g.HasProm, "ratesum", RateSum(g.Seller), "userType", g.Seller.mall ? 1 : 0))));
        }

        // ---- the router's item.get (desc as HTML) ----
        private JObject ItemGet(Req r)
        {
            Good g = Find(r.P("num_iid"));
            string html = "<div class=\"desc\"><p>" + WebUtility.HtmlEncode(g.Seed.desc) + "</p>"
                + string.Join("", Enumerable.Range(0, g.Seed.pics).Select(k => "<img src=\"" + Pic(g, k) + "\" />"))
                + "<ul>" + string.Join("", (g.Seed.props ?? new Dictionary<string, string>()).Select(p => "<li>" + WebUtility.HtmlEncode(p.Key + "：" + p.Value) + "</li>")) + "</ul></div>";
            return J.O("item", J.O("num_iid", g.Id, "title", g.Title, "desc", html));
        }

        // ---- the pages with no envelope ----
        /// <summary>wap_item_detail_attribute.htm: the description, cut in pages of 40 characters.</summary>
        public JObject DescriptionPage(Req r)
        {
            Good g = Find(r.Q("item_num_id"));
            string text = g.Seed.desc ?? "";
            const int per = 40;
            int pages = Math.Max(1, (text.Length + per - 1) / per), dp = Math.Min(Math.Max(1, r.Int("dp", 1)), pages);
            string part = text.Length == 0 ? "" : text.Substring((dp - 1) * per, Math.Min(per, text.Length - (dp - 1) * per));
            string stext = string.Join("；", (g.Seed.props ?? new Dictionary<string, string>()).Select(p => p.Key + "：" + p.Value));
            return J.O("totalpage", pages.ToString(), "currentpage", dp.ToString(), "dtext", part, "stext", stext);
        }

        /// <summary>item_detail.htm?ajaxport=1: a good's SKU tables; no envelope.</summary>
        public JObject SkuPage(Req r)
        {
            Good g = Find(r.Q("item_num_id") ?? r.Q("itemId") ?? r.Q("itemNumId") ?? r.Q("id"));
            JObject sel = new JObject();
            foreach (Sku k in g.Skus)
                sel[";" + k.Ppath + ";"] = J.O("skuId", long.Parse(k.Id), "price", Store.Money(k.Price), "promPrice", Store.Money(g.PromOf(k.Price)), "quantity", k.Stock.ToString());
            JObject refs = new JObject();
            foreach (Sku k in g.Skus)
                foreach (string pv in k.Ppath.Split(';'))
                {
                    JArray a = refs[pv] as JArray ?? new JArray();
                    a.Add(k.Id);
                    refs[pv] = a;
                }
            return J.O("skuPrice", Store.Money(g.Skus.Count > 0 ? g.Skus.Min(k => k.Price) : g.Price), "promPrice", Store.Money(g.EffPrice), "wwStatus", 1,
                "quantity", g.StockLeft, "skuSelMap", sel,
                "skuShowMap", J.A(g.SkuProps, p => J.O("proKey", p.Key, "skuList", J.A(p.Value, v => J.O("propertyId", long.Parse(S.PropId(p.Key)),
                    "valueId", long.Parse(S.ValueId(p.Key, v)), "valueText", v, "properties", S.PropId(p.Key) + ":" + S.ValueId(p.Key, v),
                    "hasImg", false, "sImg", "", "bImg", "")))),
                "skuRefMap", refs, "imgData", J.O("imgList", J.A(Enumerable.Range(0, g.Seed.pics), k => J.O("pic", Pic(g, k)))),
                "itemType", g.Seller.mall ? "b" : "c", "canAddCart", g.StockLeft > 0, "canBuy", g.StockLeft > 0, "postFee", Store.Money(g.Seed.post),
                "fixPromPic", "", "buyUrl", r.BaseUrl + "/trade/buy.htm?item_id=" + g.Id);
        }

        /// <summary>The waterfall feed: "json = " and two columns of goods, the most popular first.</summary>
        public string Waterfall(Req r)
        {
            List<Good> list = Ordered(S.GoodList.Where(g => g.StockLeft > 0), g => Popularity(g), true);
            JArray cols = new JArray(new JArray(), new JArray());
            for (int i = 0; i < list.Count; i++)
            {
                Good g = list[i];
                ((JArray)cols[i % 2]).Add(J.O("Img", Pic(g, 0), "Height", (200 + (int.Parse(g.Id) % 3) * 60).ToString(), "href", "http://a.m.norvalia.com/i" + g.Id + ".htm"));
            }
            return "json = " + J.O("imgs", cols).ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
