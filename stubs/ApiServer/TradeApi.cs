// A replacement of the shop's API server, written for this project; it is not the real server.
// Trading: cart, buy info, order creation (single and from the cart), orders and their counts,
// order detail, confirm-goods URL, reminding the seller, rating, logistics, addresses,
// administrative divisions, likes (collections), recharge, and the web pages that pay/confirm.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DorviNix.ApiServer
{
    public sealed class TradeApi : ApiBase
    {
        // The client's data classes name their payment fields with this prefix (e.g. <prefix>_no).
        private const string PayField = "alipay";

        public TradeApi(Store s) : base(s) { }

        public void Register(Dictionary<string, Func<Req, JObject>> api3, Dictionary<string, Func<Req, JObject>> router)
        {
            api3["com.norvalia.mtop.cart.addCart"] = AddCart;
            api3["com.norvalia.mtop.cart.deleteCart"] = DeleteCart;
            api3["com.norvalia.mtop.cart.updateCartCount"] = UpdateCart;
            api3["com.norvalia.mtop.cart.addFavor"] = CartToLike;
            api3["com.norvalia.mtop.cart.queryCartList"] = CartList;
            api3["com.norvalia.mtop.cart.buildConfirmOrderInfo"] = CartConfirm;
            api3["com.norvalia.mtop.cart.createCartOrder"] = CartOrder;
            api3["mtop.trade.queryTradeBuy"] = BuyInfo;
            api3["mtop.trade.createOrder"] = CreateOrder;
            api3["com.norvalia.mtop.trade.getConfirmPageUrl"] = ConfirmGoodsUrl;
            api3["com.norvalia.mtop.trade.notifyDelivery"] = RemindSeller;
            api3["com.norvalia.mtop.trade.rateForMall"] = RateForMall;
            api3["mtop.logistic.boughtitemlogistic"] = LogisticsBrief;
            api3["mtop.logistic.getlogisticbyorder"] = LogisticsDetail;
            api3["com.norvalia.mtop.deliver.getAddressList"] = AddressList;
            api3["com.norvalia.mtop.deliver.createAddress"] = r => SaveAddress(r, true);
            api3["com.norvalia.mtop.deliver.editAddress"] = r => SaveAddress(r, false);
            api3["com.norvalia.mtop.deliver.deleteAddress"] = DeleteAddress;
            api3["com.norvalia.mtop.deliver.editAddressStatus"] = DefaultAddress;
            api3["com.norvalia.mtop.deliver.getProvince"] = r => J.O("province", J.A(S.Seed.regions, DivisionJson));
            api3["com.norvalia.mtop.deliver.getDivisionChild"] = DivisionChildren;
            api3["com.norvalia.client.favorite.manage"] = Favorites;
            api3["mtop.ecard.charge.getChargeCatList"] = r => J.O("catData", J.A(S.Seed.recharge, c => J.O("name", c.name, "id", c.id,
                "faceValues", J.A(c.faces, f => J.O("faceName", f + "元", "faceVID", f.ToString())))));
            api3["mtop.ecard.charge.getMobileEcardItemInfo"] = RechargeItem;
            api3["com.norvalia.twc.api.charge.createOrder"] = RechargeOrder;
            router["norvalia.trades.bought.get"] = TradesBought;
            router["norvalia.trade.fullinfo.get"] = r => J.O("trade", TradeJson(OrderOf(NeedUser(r), r.P("tid")), r));
            router["norvalia.traderate.add"] = AddRate;
        }

        // ---- shared pieces ----
        private static decimal UnitOriginal(Good g, Sku k) { return k != null ? k.Price : g.Price; }
        private static int Available(Good g, Sku k) { return k != null ? k.Stock : g.Skus.Count > 0 ? g.StockLeft : g.Stock; }

        private static Sku SkuOf(Good g, string skuId, bool required)
        {
            if (!string.IsNullOrEmpty(skuId))
            {
                Sku k = g.Skus.FirstOrDefault(x => x.Id == skuId.Trim());
                if (k == null) throw new ApiFail("FAIL_BIZ_SKU_NOT_FOUND", "宝贝规格不存在");
                return k;
            }
            if (required && g.Skus.Count > 0) throw new ApiFail("FAIL_BIZ_SKU_REQUIRED", "请选择宝贝规格");
            return null;
        }

        private static int Qty(Req r, string key, int dflt)
        {
            string s = r.P(key);
            int q;
            if (string.IsNullOrWhiteSpace(s)) return dflt;
            if (!int.TryParse(s.Trim(), out q) || q <= 0) throw new ApiFail("FAIL_BIZ_QUANTITY_INVALID", "购买数量不正确");
            return q;
        }

        private Order OrderOf(User u, string tid)
        {
            Order o = S.Orders.FirstOrDefault(x => x.Tid == (tid ?? "").Trim() && x.User == u);
            if (o == null) throw new ApiFail("FAIL_BIZ_ORDER_NOT_FOUND", "订单不存在");
            return o;
        }

        private static string ShippingName(int mode)
        {
            switch (mode)
            {
                case 0: return "free";
                case -1: return "post";
                case -7: return "ems";
                case -11: return "cod";
                default: return "express";
            }
        }

        private static JArray Postage(IEnumerable<Good> goods)
        {
            List<Good> list = goods.ToList();
            decimal fee = list.Max(g => g.Seed.post);
            JArray a = new JArray();
            if (fee == 0) a.Add(J.O("shipping", 0, "mode", 0, "name", "卖家包邮", "price", "0.00", "postFee", 0, "desc", "卖家包邮"));
            else
            {
                foreach (int mode in new[] { -4, -7, -1 })
                {
                    decimal f = Store.PostFee(list, ShippingName(mode));
                    string name = mode == -4 ? "快递" : mode == -7 ? "EMS" : "平邮";
                    a.Add(J.O("shipping", mode, "mode", mode, "name", name, "price", Store.Money(f), "postFee", Store.Cents(f), "desc", name));
                }
            }
            if (list.All(g => g.Seed.cod)) a.Add(J.O("shipping", -11, "mode", -11, "name", "货到付款", "price", "0.00", "postFee", 0, "desc", "货到付款"));
            return a;
        }

        private Address AddressFor(User u, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                Address a = u.Addresses.FirstOrDefault(x => x.Id == id.Trim());
                if (a == null) throw new ApiFail("FAIL_BIZ_ADDRESS_NOT_FOUND", "收货地址不存在");
                return a;
            }
            Address d = u.Addresses.FirstOrDefault(x => x.IsDefault) ?? u.Addresses.FirstOrDefault();
            if (d == null) throw new ApiFail("FAIL_BIZ_NO_ADDRESS", "请先添加收货地址");
            return d;
        }

        private JObject AddressJson(Address a)
        {
            List<Division> path = S.DivisionPath(a.Division) ?? new List<Division>();
            return J.O("province", path.Count > 0 ? path[0].name : "", "city", path.Count > 1 ? path[1].name : "", "area", path.Count > 2 ? path[2].name : "",
                "addressDetail", a.Detail, "fullName", a.Name, "mobile", a.Mobile, "post", a.Post, "deliverId", a.Id, "status", a.IsDefault ? 1 : 0, "divisionCode", a.Division);
        }

        // ---- cart ----
        private JObject CartDisplay(Good g, Sku k, int qty)
        {
            return J.O("pic", CatalogApi.Pic(g, 0), "promPrice", Store.Cents(g.PromOf(UnitOriginal(g, k)) * qty), "quantity", qty,
                "skuInfo", k == null ? "" : k.Text, "title", g.Title);
        }

        private JObject CartHidden(CartLine l)
        {
            return J.O("cartId", l.Id, "itemId", l.Good.Id, "oldPrice", Store.Cents(UnitOriginal(l.Good, l.Sku)), "skuId", l.Sku == null ? "" : l.Sku.Id);
        }

        private JObject CartConfig(Seller s) { return J.O("id", s.id, "name", s.title, "type", 0); }

        private JObject AddCart(Req r)
        {
            User u = NeedUser(r);
            Good g = S.GoodOrFail(Need(r, "itemNumId", "宝贝"));
            Sku k = SkuOf(g, r.P("skuId"), true);
            int qty = Qty(r, "quantity", 1);
            CartLine line = u.Cart.FirstOrDefault(l => l.Good == g && l.Sku == k);
            int want = qty + (line == null ? 0 : line.Qty);
            if (want > Available(g, k)) throw new ApiFail("AddItemToCartError_CART_ITEM_QUANTITY_LACK", "库存不足，最多可购买" + Available(g, k) + "件");
            if (line == null && u.Cart.Count >= 50) throw new ApiFail("AddItemToCartError_MEMBER_CART_ITEM_OVER_MAX_NUM", "购物车已满");
            if (line == null) { line = new CartLine { Id = S.NewId("6"), Good = g, Sku = k }; u.Cart.Add(line); }
            line.Qty = want;
            line.Added = DateTime.Now;
            return J.O("cartId", line.Id, "quantity", line.Qty.ToString(), "cartCount", u.Cart.Count.ToString());
        }

        private List<CartLine> Lines(User u, string ids)
        {
            List<CartLine> lines = new List<CartLine>();
            foreach (string id in (ids ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                CartLine l = u.Cart.FirstOrDefault(x => x.Id == id);
                if (l == null) throw new ApiFail("FAIL_BIZ_CART_NOT_EXIST", "购物车中没有这件宝贝");
                if (!lines.Contains(l)) lines.Add(l);
            }
            if (lines.Count == 0) throw new ApiFail("FAIL_BIZ_PARAM_MISSING", "缺少参数 cartId");
            return lines;
        }

        private JObject DeleteCart(Req r)
        {
            User u = NeedUser(r);
            List<CartLine> lines = Lines(u, r.P("cartId") ?? r.P("cartIds"));
            foreach (CartLine l in lines) u.Cart.Remove(l);
            return J.O("deleted", lines.Count.ToString(), "cartCount", u.Cart.Count.ToString());
        }

        private JObject UpdateCart(Req r)
        {
            User u = NeedUser(r);
            CartLine l = Lines(u, r.P("cartId")).First();
            int qty = Qty(r, "quantity", 0);
            if (qty == 0) throw new ApiFail("FAIL_BIZ_QUANTITY_INVALID", "购买数量不正确");
            if (qty > Available(l.Good, l.Sku)) throw new ApiFail("UpdateCartCountError_CART_ITEM_QUANTITY_LACK", "库存不足，最多可购买" + Available(l.Good, l.Sku) + "件");
            l.Qty = qty;
            return J.O("cartId", l.Id, "quantity", l.Qty.ToString());
        }

        private JObject CartToLike(Req r)
        {
            User u = NeedUser(r);
            CartLine l = Lines(u, r.P("cartId")).First();
            Like like = AddLike(u, l.Good, null);
            u.Cart.Remove(l);
            return J.O("infoId", like.InfoId, "cartCount", u.Cart.Count.ToString());
        }

        private JObject CartList(Req r)
        {
            User u = NeedUser(r);
            List<CartLine> lines = u.Cart.OrderByDescending(l => l.Added).ToList();
            Func<IEnumerable<CartLine>, JArray> groups = ls => J.A(ls.GroupBy(l => l.Good.Seller), grp => J.O(
                "attributes", J.O("sellerId", grp.Key.id, "shopId", grp.Key.shopId), "cartConfig", CartConfig(grp.Key),
                "cartList", J.A(grp, l => J.O("cartItemDisplayPart", CartDisplay(l.Good, l.Sku, l.Qty), "cartItemHiddenPart", CartHidden(l)))));
            return J.O("CartList", J.O("validList", groups(lines.Where(l => Available(l.Good, l.Sku) >= l.Qty)),
                "invalidList", groups(lines.Where(l => Available(l.Good, l.Sku) < l.Qty))), "cartCount", lines.Count.ToString());
        }

        private JObject CartConfirm(Req r)
        {
            User u = NeedUser(r);
            List<CartLine> lines = Lines(u, r.P("cartIds"));
            foreach (CartLine l in lines)
                if (Available(l.Good, l.Sku) < l.Qty) throw new ApiFail("FAIL_BIZ_ITEM_QUANTITY_LACK", l.Good.Title + " 库存不足");
            Address a = AddressFor(u, r.P("addressId"));
            JArray parts = new JArray();
            List<string> info = new List<string>();
            foreach (IGrouping<Seller, CartLine> grp in lines.GroupBy(l => l.Good.Seller))
            {
                decimal goods = grp.Sum(l => l.Good.PromOf(UnitOriginal(l.Good, l.Sku)) * l.Qty);
                decimal post = Store.PostFee(grp.Select(l => l.Good), "express");
                JArray options = Postage(grp.Select(l => l.Good));
                info.Add(grp.Key.id + ":" + string.Join(",", grp.Select(l => l.Id)));
                parts.Add(J.O("cartConfig", CartConfig(grp.Key),
                    "cartItemManifestPartList", J.A(grp, l => J.O("cartItemDisplayPart", CartDisplay(l.Good, l.Sku, l.Qty), "cartItemHiddenPart", CartHidden(l),
                        "cartItemHiddenData", J.O("attributes", J.O("quantity_" + l.Id, l.Qty.ToString())))),
                    "cartOrderLevelPart", J.O("cartOrderDisplayPart", J.O("orderTotalPrice", Store.Cents(goods + post)),
                        "cartOrderHiddenData", J.O("attributes", J.O("goodsTotal_" + grp.Key.id, Store.Cents(goods).ToString()))),
                    "cartOrderPostPart", J.O("orderPostInfoPart", options[0], "orderPostInfoPartList", options)));
            }
            return J.O("confirmOrderInfo", J.O("addressPart", AddressJson(a), "cartOrderManifestPartList", parts,
                "manifestPart", J.O("cartAllOrderHiddenData", J.O("attributes", J.O("orderInfoString", string.Join("|", info),
                    "cartIds", string.Join(",", lines.Select(l => l.Id)))), "cartAllOrderHiddenPart", new JObject())));
        }

        private JObject CartOrder(Req r)
        {
            User u = NeedUser(r);
            List<CartLine> lines = Lines(u, r.P("cartIds"));
            foreach (CartLine l in lines)
                if (Available(l.Good, l.Sku) < l.Qty) throw new ApiFail("FAIL_BIZ_ITEM_QUANTITY_LACK", l.Good.Title + " 库存不足");
            Address a = AddressFor(u, r.P("addressId"));
            List<Order> made = new List<Order>();
            foreach (IGrouping<Seller, CartLine> grp in lines.GroupBy(l => l.Good.Seller))
            {
                string identity = grp.Key.id + ":0|";
                int mode;
                string post = r.P(identity + "post");
                if (!int.TryParse(post, out mode)) mode = -4;
                if (mode == -11 && !grp.All(l => l.Good.Seed.cod)) throw new ApiFail("FAIL_BIZ_COD_UNSUPPORTED", "该店铺宝贝不支持货到付款");
                List<OrderLine> ol = grp.Select(l => new OrderLine { Good = l.Good, Sku = l.Sku, Qty = l.Qty, Unit = l.Good.PromOf(UnitOriginal(l.Good, l.Sku)) }).ToList();
                string anony = r.P(identity + "anony") ?? "";
                made.Add(S.NewOrder(u, ol, a, ShippingName(mode), r.P(identity + "memo"), anony == "1" || anony == "true", DateTime.Now));
                foreach (CartLine l in grp) u.Cart.Remove(l);
            }
            string payNos = string.Join(",", made.Where(o => o.Status == "WAIT_BUYER_PAY").Select(o => o.PayNo));
            return J.O("orderIds", J.O("bizOrderIds", string.Join(",", made.Select(o => o.Tid)), PayField + "OrderIds", payNos,
                PayField + "Url", payNos.Length > 0 ? r.BaseUrl + "/batch_payment.do?trade_nos=" + payNos : r.BaseUrl + "/trade/order/order_detail.htm?pay_order_id=" + made[0].Tid));
        }

        // ---- single-item buy ----
        private static JObject Label(string name, string key, string value, string feature)
        {
            return J.O("name", name, "type", "LABEL", "key", key, "value", value, "feature", feature);
        }

        private JObject BuyInfo(Req r)
        {
            User u = OptUser(r);
            Good g = S.GoodOrFail(Need(r, "itemId", "宝贝"));
            Sku k = SkuOf(g, r.P("skuId"), false);
            int qty = Qty(r, "quantity", 1);
            if (qty > Available(g, k)) throw new ApiFail("FAIL_BIZ_ITEM_QUANTITY_LACK", "库存不足，最多可购买" + Available(g, k) + "件");
            decimal orig = k != null ? k.Price : g.Skus.Count > 0 ? g.Skus.Min(x => x.Price) : g.Price, unit = g.PromOf(orig);
            string address = r.P("address");
            List<Address> addresses = u == null ? new List<Address>()
                : string.IsNullOrEmpty(address) || address == "all" ? u.Addresses.OrderByDescending(a => a.IsDefault).ToList() : new List<Address> { AddressFor(u, address) };
            JArray postage = Postage(new[] { g });
            // Without an address the postage comes with an address that has no id (none chosen).
            JArray deliver = addresses.Count == 0 ? new JArray(J.O("address", J.O("deliverId", null), "postage", postage))
                : J.A(addresses, a => J.O("address", AddressJson(a), "postage", postage));
            decimal post = Store.PostFee(new[] { g }, "express");
            JArray prom = new JArray();
            if (g.HasProm) prom.Add(Label("限时折扣", "umpItemPromId", "prom" + g.Id, "省" + Store.Money((orig - unit) * qty) + "元"));
            return J.O("needAddress", true,
                "payInfo", new JArray(Label("宝贝总价", "goodsTotal", Store.Money(unit * qty), ""), Label("运费", "postFee", Store.Money(post), ""),
                    Label("实付款", "realPay", Store.Money(unit * qty + post), "")),
                "hidden", J.O("skuId", k == null ? "" : k.Id, "insureData", "", "quantity", qty.ToString(), "itemId", g.Id, "outOrderId", ""),
                "itemInfo", J.O("picUrl", CatalogApi.Pic(g, 0), "price", (double)orig, "promPrice", (double)unit, "quantity", Available(g, k).ToString(), "title", g.Title),
                "promInfo", prom, "pointPrice", 0, "extInfo", J.O("checkCode", "", "ext", new JArray()), "virtualInfo", new JArray(), "deliverList", deliver);
        }

        private JObject CreateOrder(Req r)
        {
            User u = NeedUser(r);
            Good g = S.GoodOrFail(Need(r, "itemId", "宝贝"));
            Sku k = SkuOf(g, r.P("skuId"), true);
            int qty = Qty(r, "quantity", 1);
            if (qty > Available(g, k)) throw new ApiFail("FAIL_BIZ_ITEM_QUANTITY_LACK", "库存不足，最多可购买" + Available(g, k) + "件");
            Address a = AddressFor(u, r.P("addressId"));
            int mode;
            if (!int.TryParse(r.P("shipping"), out mode)) mode = g.Seed.post == 0 ? 0 : -4;
            if (mode == -11 && !g.Seed.cod) throw new ApiFail("FAIL_BIZ_COD_UNSUPPORTED", "该宝贝不支持货到付款");
            string anony = r.P("anony") ?? "";
            Order o = S.NewOrder(u, new List<OrderLine> { new OrderLine { Good = g, Sku = k, Qty = qty, Unit = g.PromOf(UnitOriginal(g, k)) } },
                a, ShippingName(mode), r.P("memo"), anony == "1" || anony.ToLowerInvariant() == "true", DateTime.Now);
            return J.O(PayField + "OrderId", o.PayNo, "bizOrderId", o.Tid, "buyerNumId", u.Id, "secrityPay", !o.Cod,
                "nextUrl", o.Cod ? r.BaseUrl + "/trade/order/order_detail.htm?pay_order_id=" + o.Tid : r.BaseUrl + "/w/trade_pay.do?trade_no=" + o.PayNo);
        }

        // ---- orders ----
        private static List<string> Statuses(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            List<string> list = new List<string>();
            foreach (string part in s.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                string p = part.StartsWith("TRADE_STATUS_") ? part.Substring("TRADE_STATUS_".Length) : part;
                switch (p.ToUpperInvariant())
                {
                    case "INVALID_STATUS": return null;
                    case "FINISHED": p = "TRADE_FINISHED"; break;
                    case "WAITCONFIRMORDER": p = "WAIT_BUYER_CONFIRM_GOODS"; break;
                    case "WAITPAY": p = "WAIT_BUYER_PAY"; break;
                    case "WAITSEND": p = "WAIT_SELLER_SEND_GOODS"; break;
                }
                list.Add(p.ToUpperInvariant());
            }
            return list;
        }

        private static DateTime? When(string s)
        {
            DateTime t;
            return !string.IsNullOrWhiteSpace(s) && DateTime.TryParseExact(s.Trim(), new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)
                ? t : (DateTime?)null;
        }

        private JObject TradesBought(Req r)
        {
            User u = NeedUser(r);
            List<string> statuses = Statuses(r.P("status"));
            DateTime? from = When(r.P("start_created")), to = When(r.P("end_created"));
            string title = r.P("title"), seller = r.P("seller_nick");
            List<Order> list = S.Orders.Where(o => o.User == u && (statuses == null || statuses.Contains(o.Status))
                && (!from.HasValue || o.Created >= from.Value) && (!to.HasValue || o.Created <= to.Value)
                && (string.IsNullOrEmpty(title) || o.Lines.Any(l => l.Good.Title.Contains(title)))
                && (string.IsNullOrEmpty(seller) || o.Seller.nick == seller)).OrderByDescending(o => o.Created).ToList();
            if (list.Count == 0) return J.O("total_results", 0);
            int page = Math.Max(1, r.Int("page_no", 1)), size = r.Int("page_size", 40);
            return J.O("total_results", list.Count, "totalPage", J.Pages(list.Count, size), "page", page,
                "trades", J.O("trade", J.A(J.Page(list, page, size), o => TradeJson(o, r))));
        }

        /// <summary>
        /// Several fields come out fixed whatever the order holds: adjust_fee, cod_fee and
        /// real_point_fee are zero, receiver_phone is empty, seller_rate is false, and each line's
        /// refund_status is always NO_REFUND. This stub keeps no price adjustments, points, seller
        /// ratings or refunds, so these values never change the way a live trade record's would.
        /// </summary>
        private JObject TradeJson(Order o, Req r)
        {
            List<Division> path = S.DivisionPath(o.Receiver.Division) ?? new List<Division>();
            decimal discount = o.Lines.Sum(l => (UnitOriginal(l.Good, l.Sku) - l.Unit) * l.Qty);
            bool finished = o.Status == "TRADE_FINISHED";
            Func<DateTime?, string> t = d => d.HasValue ? Store.Time(d.Value) : "";
            // The client takes "sid" as the order's id (detail, logistics), and reads the lines while it takes "pic_path", so that comes last.
            return J.O("tid", o.Tid, "status", o.Status, "status_text", Store.StatusText(o.Status), "type", o.Cod ? "cod" : "guarantee_trade",
                "title", o.Lines[0].Good.Title, "num", o.Qty.ToString(), "num_iid", o.Lines[0].Good.Id, "price", Store.Money(o.Lines[0].Unit),
                "payment", Store.Money(o.Total), "total_fee", Store.Money(o.Goods), "post_fee", Store.Money(o.PostFee), "discount_fee", Store.Money(discount),
                "adjust_fee", "0.00", "point_fee", "0", "real_point_fee", "0", "buyer_obtain_point_fee", ((int)o.Goods).ToString(),
                "received_payment", finished ? Store.Money(o.Total) : "0.00", "cod_fee", "0.00", "cod_status", o.Cod ? (finished ? "SIGN_IN" : "NEW_CREATED") : "",
                "created", Store.Time(o.Created), "modified", Store.Time(o.Modified), "pay_time", t(o.PayTime), "consign_time", t(o.ConsignTime), "end_time", t(o.EndTime),
                "buyer_nick", o.User.Nick, "seller_nick", o.Seller.nick, "seller_mobile", o.Seller.mobile, "seller_phone", o.Seller.phone,
                "seller_rate", "false", "buyer_rate", J.B(o.Lines.All(l => l.Rated)), "can_rate", J.B(finished && !o.Lines.All(l => l.Rated)),
                "shipping_type", o.Shipping, "sid", o.Tid,
                "receiver_name", o.Receiver.Name, "receiver_state", path.Count > 0 ? path[0].name : "", "receiver_city", path.Count > 1 ? path[1].name : "",
                "receiver_district", path.Count > 2 ? path[2].name : "", "receiver_address", o.Receiver.Detail, "receiver_zip", o.Receiver.Post,
                "receiver_mobile", o.Receiver.Mobile, "receiver_phone", "", "buyer_memo", o.Memo, PayField + "_no", o.PayNo,
                "orders", J.O("order", J.A(o.Lines, l => J.O("oid", l.Oid, "num_iid", l.Good.Id, "title", l.Good.Title, "price", Store.Money(UnitOriginal(l.Good, l.Sku)),
                    "num", l.Qty.ToString(), "total_fee", Store.Money(l.Unit * l.Qty), "payment", Store.Money(l.Unit * l.Qty),
                    "discount_fee", Store.Money((UnitOriginal(l.Good, l.Sku) - l.Unit) * l.Qty), "adjust_fee", "0.00", "pic_path", CatalogApi.Pic(l.Good, 0),
                    "refund_status", "NO_REFUND", "buyer_rate", J.B(l.Rated), "seller_rate", "false", "seller_type", o.Seller.mall ? "B" : "C",
                    "status", o.Status, "sku_id", l.Sku == null ? "" : l.Sku.Id, "sku_properties_name", l.Sku == null ? "" : l.Sku.Text))),
                "pic_path", CatalogApi.Pic(o.Lines[0].Good, 0));
        }

        private JObject ConfirmGoodsUrl(Req r)
        {
            User u = NeedUser(r);
            Order o = OrderOf(u, r.P("payOrderId") ?? r.P("orderId"));
            if (o.Status != "WAIT_BUYER_CONFIRM_GOODS") throw new ApiFail("FAIL_BIZ_ORDER_STATUS", "该订单当前不能确认收货（" + Store.StatusText(o.Status) + "）");
            return J.O("result", r.BaseUrl + "/trade/confirm_goods.htm?tid=" + o.Tid + "&sid=" + (r.P("sid") ?? ""));
        }

        /// <summary>Reminding the seller makes the seller ship: the order waits for the buyer's confirmation.</summary>
        private JObject RemindSeller(Req r)
        {
            User u = NeedUser(r);
            Order o = OrderOf(u, r.P("orderId"));
            if (o.Status != "WAIT_SELLER_SEND_GOODS") throw new ApiFail("FAIL_BIZ_ORDER_STATUS", "该订单当前不需要提醒发货（" + Store.StatusText(o.Status) + "）");
            o.Reminded = true;
            S.Ship(o, DateTime.Now);
            return J.O("result", "true", "status", o.Status, "mailNo", o.MailNo);
        }

        private static int RateOf(string result)
        {
            switch ((result ?? "").Trim().ToLowerInvariant())
            {
                case "good": case "1": return 1;
                case "neutral": case "0": return 0;
                case "bad": case "-1": return -1;
                default: throw new ApiFail("FAIL_BIZ_RATE_RESULT", "评价结果不正确");
            }
        }

        private void Rate(Order o, OrderLine l, int rate, string text, bool anony)
        {
            if (string.IsNullOrWhiteSpace(text)) text = rate > 0 ? "好评！" : rate == 0 ? "中评" : "差评";
            S.Comments.Add(new Comment { Id = S.NewId(""), GoodId = l.Good.Id, Nick = o.User.Nick, UserId = o.User.Id, Text = text.Trim(),
                SkuText = l.Sku == null ? "" : l.Sku.Text, Rate = rate, Star = o.User.Seed.level, Anony = anony, Date = DateTime.Now });
            l.Rated = true;
        }

        private JObject AddRate(Req r)
        {
            User u = NeedUser(r);
            Order o = OrderOf(u, r.P("tid"));
            if (o.Status != "TRADE_FINISHED") throw new ApiFail("FAIL_BIZ_ORDER_STATUS", "交易成功后才能评价");
            string oid = r.P("oid");
            List<OrderLine> lines = string.IsNullOrEmpty(oid) ? o.Lines : o.Lines.Where(l => l.Oid == oid).ToList();
            if (lines.Count == 0) throw new ApiFail("FAIL_BIZ_ORDER_NOT_FOUND", "子订单不存在");
            if (lines.All(l => l.Rated)) throw new ApiFail("FAIL_BIZ_ALREADY_RATED", "该订单已经评价过了");
            int rate = RateOf(r.P("result"));
            foreach (OrderLine l in lines.Where(l => !l.Rated)) Rate(o, l, rate, r.P("content"), (r.P("anony") ?? "") == "true");
            return J.O("trade_rate", J.O("tid", o.Tid, "oid", string.IsNullOrEmpty(oid) ? lines[0].Oid : oid, "created", Store.Time(DateTime.Now)));
        }

        private JObject RateForMall(Req r)
        {
            User u = NeedUser(r);
            Order o = OrderOf(u, r.P("orderId"));
            if (o.Status != "TRADE_FINISHED") throw new ApiFail("FAIL_BIZ_ORDER_STATUS", "交易成功后才能评价");
            if (o.MallRated) throw new ApiFail("FAIL_BIZ_ALREADY_RATED", "该订单已经评价过了");
            double service, consign, logistics;
            if (!double.TryParse(r.P("serviceQualityScore"), NumberStyles.Float, CultureInfo.InvariantCulture, out service) || service < 1 || service > 5
                || !double.TryParse(r.P("saleConsignmentScore"), NumberStyles.Float, CultureInfo.InvariantCulture, out consign) || consign < 1 || consign > 5
                || !double.TryParse(r.P("logisticsServiceScore"), NumberStyles.Float, CultureInfo.InvariantCulture, out logistics) || logistics < 1 || logistics > 5)
                throw new ApiFail("FAIL_BIZ_SCORE_INVALID", "请为店铺打分（1-5分）");
            JArray arr;
            try { arr = JArray.Parse(r.P("arr") ?? "[]"); }
            catch (Exception) { throw new ApiFail("FAIL_BIZ_PARAM_FORMAT", "评价内容格式不正确"); }
            double merch = 0;
            int scored = 0;
            for (int i = 0; i < arr.Count; i++)
            {
                JToken c = arr[i];
                string key = (string)c["key"];
                OrderLine l = o.Lines.FirstOrDefault(x => x.Oid == key || x.Good.Id == key) ?? (i < o.Lines.Count ? o.Lines[i] : null);
                if (l == null || l.Rated) continue;
                double score;
                if (!double.TryParse((string)c["orderMerchandiseScore"], NumberStyles.Float, CultureInfo.InvariantCulture, out score)) score = 5;
                string text;
                try { text = Encoding.UTF8.GetString(Convert.FromBase64String((string)c["feedback"] ?? "")); }
                catch (FormatException) { text = (string)c["feedback"]; }
                Rate(o, l, score >= 4 ? 1 : score >= 3 ? 0 : -1, text, (string)c["rateAnnoy"] == "1");
                merch += score;
                scored++;
            }
            Seller s = o.Seller;
            int n = s.dsrCount;
            if (scored > 0) s.merchScore = Math.Round((s.merchScore * n + merch / scored) / (n + 1), 1);
            s.serviceScore = Math.Round((s.serviceScore * n + service) / (n + 1), 1);
            s.consignScore = Math.Round((s.consignScore * n + (consign + logistics) / 2) / (n + 1), 1);
            s.dsrCount = n + 1;
            o.MallRated = true;
            return J.O("result", "true", "orderId", o.Tid);
        }

        // ---- logistics ----
        private JObject LogisticsBrief(Req r)
        {
            User u = NeedUser(r);
            List<Order> list = S.Orders.Where(o => o.User == u && o.ConsignTime.HasValue).OrderByDescending(o => o.ConsignTime.Value).ToList();
            int num = Math.Max(1, r.Int("num", 1));
            if (list.Count == 0 || num > list.Count) throw new ApiFail("ERRCODE_NOLOG_FAIL", "暂无物流信息");
            Order o = list[num - 1];
            return J.O("total", list.Count.ToString(), "currentNum", num.ToString(), "logistic", J.O(
                "picUrl", CatalogApi.Pic(o.Lines[0].Good, 0), "num", o.Qty.ToString(), "title", o.Lines[0].Good.Title, "paid", Store.Money(o.Total),
                "status", Store.StatusText(o.Status), "seller", o.Seller.nick, "wwUrl", "", "latestLogistic", o.Events.Last().Desc,
                "payOrderId", o.Tid, "sellerPhone", o.Seller.phone, PayField + "No", o.PayNo));
        }

        private JObject LogisticsDetail(Req r)
        {
            User u = NeedUser(r);
            Order o = OrderOf(u, r.P("orderId"));
            // An order not shipped yet has no company, waybill or events.
            return J.O("logisTypeName", o.Cod ? "货到付款" : "快递", "logisType", o.Cod ? 0 : 1, "name", o.Company ?? "", "orderCode", o.Tid, "mailNo", o.MailNo ?? "",
                "orderStatus", Store.StatusText(o.Status), "detail", J.A(o.Events, e => J.O("statusTime", Store.Iso(e.Time), "statusDesc", e.Desc)), "payOrderId", o.Tid);
        }

        // ---- addresses and divisions ----
        private JObject AddressList(Req r)
        {
            User u = NeedUser(r);
            if (u.Addresses.Count == 0) throw new ApiFail("ADDRESS_EMPTY", "您还没有收货地址");
            return J.O("addressList", J.A(u.Addresses.OrderByDescending(a => a.IsDefault), AddressJson));
        }

        private JObject SaveAddress(Req r, bool create)
        {
            User u = NeedUser(r);
            Address a = create ? new Address() : AddressFor(u, Need(r, "deliverId", "收货地址"));
            string name = Need(r, "fullName", "收货人"), mobile = Need(r, "mobile", "手机号码"), post = Need(r, "post", "邮政编码"),
                division = Need(r, "divisionCode", "所在地区"), detail = Need(r, "addressDetail", "详细地址");
            if (name.Length > 25) throw new ApiFail("FAIL_BIZ_NAME_TOO_LONG", "收货人姓名不能超过25个字");
            if (mobile.Length != 11 || !mobile.All(char.IsDigit) || mobile[0] != '1') throw new ApiFail("FAIL_BIZ_MOBILE_INVALID", "手机号码格式不正确");
            if (post.Length != 6 || !post.All(char.IsDigit)) throw new ApiFail("FAIL_BIZ_POST_INVALID", "邮政编码格式不正确");
            if (S.DivisionPath(division) == null) throw new ApiFail("FAIL_BIZ_DIVISION_INVALID", "所在地区不正确");
            if (detail.Length < 5) throw new ApiFail("FAIL_BIZ_ADDRESS_TOO_SHORT", "详细地址不能少于5个字");
            if (create && u.Addresses.Count >= 20) throw new ApiFail("FAIL_BIZ_ADDRESS_OVER_MAX", "收货地址最多只能保存20个");
            a.Name = name; a.Mobile = mobile; a.Post = post; a.Division = division; a.Detail = detail;
            if (create)
            {
                a.Id = S.NewId("");
                a.IsDefault = u.Addresses.Count == 0;
                u.Addresses.Add(a);
            }
            return J.O("deliverId", a.Id, "result", "true");
        }

        private JObject DeleteAddress(Req r)
        {
            User u = NeedUser(r);
            Address a = AddressFor(u, Need(r, "deliverId", "收货地址"));
            u.Addresses.Remove(a);
            if (a.IsDefault && u.Addresses.Count > 0) u.Addresses[0].IsDefault = true;
            return J.O("deliverId", a.Id, "result", "true");
        }

        private JObject DefaultAddress(Req r)
        {
            User u = NeedUser(r);
            Address a = AddressFor(u, Need(r, "deliverId", "收货地址"));
            foreach (Address x in u.Addresses) x.IsDefault = x == a;
            return J.O("deliverId", a.Id, "result", "true");
        }

        private static JObject DivisionJson(Division d)
        {
            return J.O("divisionName", d.name, "divisionCode", d.code, "isLeaf", d.children == null || d.children.Count == 0 ? "1" : "0", "divisionChildList", new JArray());
        }

        private JObject DivisionChildren(Req r)
        {
            List<Division> path = S.DivisionPath(Need(r, "divisionCode", "地区编码"));
            if (path == null) throw new ApiFail("FAIL_BIZ_DIVISION_NOT_FOUND", "地区不存在");
            return J.O("childDivision", J.A(path.Last().children ?? new List<Division>(), DivisionJson));
        }

        // ---- likes (collections) of goods and shops ----
        private Like AddLike(User u, Good g, Seller shop)
        {
            if (u.Likes.Any(l => (g != null && l.Good == g) || (shop != null && l.Shop == shop)))
                throw new ApiFail("ALREADY_COLLECTION", g != null ? "该宝贝已收藏，请不要重复收藏" : "该店铺已收藏，请不要重复收藏");
            Like like = new Like { InfoId = S.NewId(""), Good = g, Shop = shop, Added = DateTime.Now };
            u.Likes.Add(like);
            return like;
        }

        private JObject Favorites(Req r)
        {
            User u = NeedUser(r);
            string f = (r.P("func") ?? "").ToLowerInvariant();
            bool shop = f.Contains("shop") || (f.Length == 0 && r.Has("shopId"));
            if (f.Contains("get") || f.Contains("list") || f.Contains("query"))
            {
                List<Like> list = u.Likes.Where(l => shop ? l.Shop != null : l.Good != null).OrderByDescending(l => l.Added).ToList();
                int page = Math.Max(1, r.Int("page", 1)), size = r.Int("pageSize", 10);
                return J.O("totalPages", J.Pages(list.Count, size).ToString(), "currentPage", page.ToString(), "totalResults", list.Count.ToString(),
                    "itemArray", J.A(J.Page(list, page, size), l => shop
                        ? J.O("title", l.Shop.title, "shopId", l.Shop.shopId, "credit", (l.Shop.rankType * 5 + l.Shop.rankNum).ToString(), "suid", l.Shop.id,
                            "picUrl", "http://img.norvalia.example/shop-logo/" + l.Shop.shopId + ".png", "seller", l.Shop.nick,
                            "collectorCount", S.ShopLikeCount(l.Shop).ToString(), "infoId", l.InfoId)
                        : J.O("title", l.Good.Title, "itemNumId", l.Good.Id, "price", Store.Money(l.Good.EffPrice), "picUrl", CatalogApi.Pic(l.Good, 0),
                            "seller", l.Good.Seller.nick, "collectorCount", S.LikeCount(l.Good).ToString(), "infoId", l.InfoId)));
            }
            if (f.Contains("del") || f.Contains("remove") || (f.Length == 0 && r.Has("infoId")))
            {
                List<string> ids = Need(r, "infoId", "收藏").Split(',').Select(x => x.Trim()).ToList();
                List<Like> gone = u.Likes.Where(l => ids.Contains(l.InfoId)).ToList();
                if (gone.Count == 0) throw new ApiFail("FAIL_BIZ_COLLECTION_NOT_FOUND", "收藏不存在");
                foreach (Like l in gone) u.Likes.Remove(l);
                return J.O("result", "success", "deleted", gone.Count.ToString());
            }
            if (shop)
            {
                Seller s = S.SellerOf(Need(r, "shopId", "店铺"));
                if (s == null) throw new ApiFail("FAIL_BIZ_SHOP_NOT_FOUND", "店铺不存在");
                return J.O("result", "success", "infoId", AddLike(u, null, s).InfoId);
            }
            Good g = S.GoodOrFail(Need(r, "itemNumId", "宝贝"));
            return J.O("result", "success", "infoId", AddLike(u, g, null).InfoId);
        }

        // ---- recharge ----
        private RechargeCat RechargeCatOf(string id)
        {
            RechargeCat c = S.Seed.recharge.FirstOrDefault(x => x.id == (id ?? "").Trim());
            if (c == null) throw new ApiFail("FAIL_BIZ_CATEGORY_NOT_FOUND", "充值类目不存在");
            return c;
        }

        private static string Account(Req r)
        {
            string a = (r.P("account") ?? "").Trim();
            if (a.Length != 11 || !a.All(char.IsDigit) || a[0] != '1') throw new ApiFail("ACCOUNT_PARSE_ERR", "手机号码格式不正确");
            return a;
        }

        private JObject RechargeItemJson(RechargeCat c, int face, string area)
        {
            return J.O("price", Store.Money(face * 0.995m), "sellerNick", c.name + "充值中心", "sellerID", "r" + c.id, "rootCatId", "150401",
                "name", c.name + " " + face + "元 话费充值", "xid", "x" + c.id + "_" + face, "itemId", "r" + c.id + "_" + face, "brandId", c.id,
                "areaAndCatName", area + c.name, "shopName", c.name + "充值中心");
        }

        private JObject RechargeItem(Req r)
        {
            Account(r);
            RechargeCat c = RechargeCatOf(r.P("catId"));
            int face;
            if (!int.TryParse(r.P("faceVid"), out face) || !c.faces.Contains(face)) throw new ApiFail("FAIL_BIZ_FACE_NOT_FOUND", "没有这个面值");
            List<Division> area = S.DivisionPath(r.P("areaId"));
            return J.O("itemData", RechargeItemJson(c, face, area == null ? "" : area[0].name));
        }

        private JObject RechargeOrder(Req r)
        {
            User u = NeedUser(r);
            string account = Account(r), item = Need(r, "itemId", "充值宝贝");
            string[] parts = item.TrimStart('r').Split('_');
            int face;
            if (parts.Length != 2 || !int.TryParse(parts[1], out face)) throw new ApiFail("FAIL_BIZ_ITEM_NOT_FOUND", "充值宝贝不存在");
            RechargeCat c = RechargeCatOf(parts[0]);
            if (!c.faces.Contains(face)) throw new ApiFail("FAIL_BIZ_FACE_NOT_FOUND", "没有这个面值");
            RechargeOrder o = new RechargeOrder { TradeNo = S.NewId("7"), PayNo = DateTime.Now.ToString("yyyyMMdd") + S.NewId("12"), Account = account, ItemId = item,
                Title = c.name + " " + face + "元 话费充值", Price = Math.Round(face * 0.995m, 2), User = u, Status = "WAIT_BUYER_PAY", Created = DateTime.Now };
            S.Recharges.Add(o);
            return J.O("tradeNo", o.TradeNo, "payOrderId", o.PayNo);
        }

        // ---- the web pages the client opens: pay, confirm goods, order detail ----
        private static string Html(string title, string body)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>"
                + WebUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>";
        }

        private static string Para(string text) { return "<p>" + WebUtility.HtmlEncode(text) + "</p>"; }

        public Reply WebPage(Req r, string p)
        {
            bool pay = p.Contains("trade_pay") || p.Contains("batch_payment"), confirm = p.Contains("confirmgoods") || p.Contains("confirm_goods"),
                cod = p.Contains("baobei_pay"), detail = p.Contains("order_detail");
            if (!pay && !confirm && !cod && !detail) return null;
            List<string> payNos = new List<string>(), tids = new List<string>();
            foreach (string k in r.Query.AllKeys.Where(k => k != null))
            {
                List<string> values = r.Query[k].Split(',').Select(x => x.Trim()).Where(x => x.Length > 0 && x != "null").ToList();
                if (k.EndsWith("trade_no") || k.EndsWith("trade_nos")) payNos.AddRange(values);
                if (k == "pay_order_id" || k == "tid" || k == "order_id") tids.AddRange(values);
            }
            User u = OptUser(r);
            Reply page;
            if (u == null) page = Reply.Text(Html("请先登录", Para("登录后才能查看和处理订单。")), "text/html; charset=utf-8");
            else
            {
                List<Order> orders = S.Orders.Where(o => o.User == u && (payNos.Contains(o.PayNo) || tids.Contains(o.Tid))).ToList();
                List<RechargeOrder> charges = S.Recharges.Where(o => o.User == u && payNos.Contains(o.PayNo)).ToList();
                StringBuilder body = new StringBuilder();
                string title;
                if (orders.Count == 0 && charges.Count == 0) title = "订单不存在";
                else if (detail)
                {
                    title = "订单详情";
                    foreach (Order o in orders)
                    {
                        body.Append(Para("订单号 " + o.Tid + "：" + Store.StatusText(o.Status) + "，实付 ¥" + Store.Money(o.Total) + "（含运费 ¥" + Store.Money(o.PostFee) + "）"));
                        foreach (OrderLine l in o.Lines) body.Append(Para(l.Good.Title + (l.Sku == null ? "" : "（" + l.Sku.Text + "）") + " × " + l.Qty + " ¥" + Store.Money(l.Unit)));
                    }
                }
                else if (pay)
                {
                    title = "付款结果";
                    foreach (Order o in orders)
                    {
                        // Opening the pay page is enough to pay. Each matching order still in
                        // WAIT_BUYER_PAY goes straight to S.Pay and no payment is taken, whereas
                        // the real pay page charges the buyer before the order counts as paid.
                        if (o.Status == "WAIT_BUYER_PAY") { S.Pay(o, DateTime.Now); body.Append(Para("订单 " + o.Tid + " 已付款 ¥" + Store.Money(o.Total) + "：" + string.Join("、", o.Lines.Select(l => l.Good.Title + " × " + l.Qty)))); }
                        else body.Append(Para("订单 " + o.Tid + " 无需付款（" + Store.StatusText(o.Status) + "）"));
                    }
                    foreach (RechargeOrder c in charges)
                    {
                        // A recharge order jumps straight to TRADE_FINISHED when the page is
                        // opened. No payment is taken and no account is topped up.
                        if (c.Status == "WAIT_BUYER_PAY") { c.Status = "TRADE_FINISHED"; body.Append(Para(c.Title + " 已付款 ¥" + Store.Money(c.Price) + "，充值号码 " + c.Account)); }
                        else body.Append(Para(c.Title + " 已付过款"));
                    }
                }
                else
                {
                    title = "确认收货";
                    foreach (Order o in orders)
                    {
                        bool can = o.Status == "WAIT_BUYER_CONFIRM_GOODS" || (cod && o.Cod && o.Status == "WAIT_SELLER_SEND_GOODS");
                        if (can) { S.Finish(o, DateTime.Now); body.Append(Para("订单 " + o.Tid + " 已确认收货，交易成功，¥" + Store.Money(o.Total) + " 已付给卖家 " + o.Seller.nick)); }
                        else body.Append(Para("订单 " + o.Tid + " 当前不能确认收货（" + Store.StatusText(o.Status) + "）"));
                    }
                }
                page = Reply.Text(Html(title, body.ToString()), "text/html; charset=utf-8");
            }
            return page;
        }
    }
}
