// A replacement of the shop's API server, written for this project; it is not the real server.
// The store: the seed file's contents plus everything the calls change (sessions, carts,
// addresses, orders, likes, follows, feedback, comments). One instance per server; every handler
// runs under a lock on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace DorviNix.ApiServer
{
    // ---- the seed file, as read ----
    public class Seed
    {
        public SeedVersion version;
        public Dictionary<string, string> config;
        public List<SeedUser> users;
        public List<Seller> sellers;
        public List<Category> categories;
        public List<SeedGood> goods;
        public List<SeedComment> comments;
        public List<Division> regions;
        public List<SeedAddress> addresses;
        public List<SeedOrder> orders;
        public List<string> hotWords;
        public List<Campaign> banners;
        public List<Theme> themes;
        public List<UrlItem> urlConfig;
        public string waterfallUrl;
        public List<Advert> ads;
        public List<Channel> channels;
        public List<RechargeCat> recharge;
        public List<RemotePage> remotePages;
        public List<string> logisticsCompanies;
    }

    public class SeedVersion { public string newest, url, desc, size, force; }
    public class SeedUser { public string id, name, password, nick, sex, city, state, created; public int level, goodNum, totalNum; }
    public class Seller
    {
        public string id, nick, shopId, title, location, phone, mobile, created;
        public bool mall;
        public int rankType, rankNum;
        public double merchScore, serviceScore, consignScore;
        public int dsrCount;
    }
    public class Category { public string id, title; public List<SubCategory> subs; }
    public class SubCategory { public string id, name; }
    public class SeedGood
    {
        public string id, title, cat, seller, loc, desc;
        public decimal price;
        public decimal? prom;
        public int stock, sold, pics = 3, days;
        public decimal post;
        public bool cod;
        public Dictionary<string, string> props;
        public List<SeedSku> skus;
    }
    public class SeedSku { public string id; public Dictionary<string, string> props; public decimal price; public int stock; }
    public class SeedComment { public string item, nick, text, sku; public int rate, days, star; public bool anony; }
    public class Division { public string code, name; public List<Division> children; }
    public class SeedAddress { public string id, user, name, mobile, post, division, detail; public bool isDefault; }
    public class SeedOrder { public string tid, user, status; public List<SeedOrderLine> lines; public double days; public bool rated; }
    public class SeedOrderLine { public string item, sku; public int qty; }
    public class Campaign { public string key, title, image, color; public List<string> goods; }
    public class Theme { public string id, key, name, desc, image, sort, cat; public List<string> goods; }
    public class UrlItem { public string name, url; }
    public class Advert { public string id, pid, area, name, type, keyword, image; public int weight, fromDays, toDays; public List<string> goods; }
    public class Channel { public string code, name, image; public List<string> goods; }
    public class RechargeCat { public string id, name; public List<int> faces; }
    public class RemotePage { public string name, title, text; }

    // ---- runtime state ----
    public class Good
    {
        public SeedGood Seed;
        public string Id { get { return Seed.id; } }
        public string Title { get { return Seed.title; } }
        public Seller Seller;
        public SubCategory Sub;
        public Category Tile;
        public int Stock, Sold;
        public DateTime Listed;
        public List<Sku> Skus = new List<Sku>();
        public List<KeyValuePair<string, List<string>>> SkuProps = new List<KeyValuePair<string, List<string>>>();
        public decimal Price { get { return Seed.price; } }
        public bool HasProm { get { return Seed.prom.HasValue && Seed.prom.Value < Seed.price; } }
        public decimal EffPrice { get { return HasProm ? Seed.prom.Value : Seed.price; } }
        public decimal PromOf(decimal price) { return HasProm ? Math.Round(price * Seed.prom.Value / Seed.price, 2) : price; }
        public int StockLeft { get { return Skus.Count > 0 ? Skus.Sum(s => s.Stock) : Stock; } }
    }
    public class Sku
    {
        public string Id;
        public List<KeyValuePair<string, string>> Props = new List<KeyValuePair<string, string>>();
        public decimal Price;
        public int Stock;
        public string Ppath;
        public string Text { get { return string.Join(";", Props.Select(p => p.Key + ":" + p.Value)); } }
    }
    public class User
    {
        public SeedUser Seed;
        public string Id { get { return Seed.id; } }
        public string Nick { get { return Seed.nick; } }
        public List<Address> Addresses = new List<Address>();
        public List<CartLine> Cart = new List<CartLine>();
        public List<Like> Likes = new List<Like>();
        public Dictionary<string, DateTime> Follows = new Dictionary<string, DateTime>();
        public DateTime LastVisit;
        public string AutoToken;
    }
    public class Address { public string Id, Name, Mobile, Post, Division, Detail; public bool IsDefault; }
    public class CartLine { public string Id; public Good Good; public Sku Sku; public int Qty; public DateTime Added; }
    public class Like { public string InfoId; public Good Good; public Seller Shop; public DateTime Added; }
    public class Session { public string Sid, Ecode, TopSession, Imei; public User User; public DateTime Created; }
    public class OrderLine { public string Oid; public Good Good; public Sku Sku; public int Qty; public decimal Unit; public bool Rated; }
    public class LogisticsEvent { public DateTime Time; public string Desc; }
    public class Order
    {
        public string Tid, PayNo, Status, Memo, Shipping, Company, MailNo;
        public User User;
        public Seller Seller;
        public List<OrderLine> Lines = new List<OrderLine>();
        public Address Receiver;
        public decimal PostFee;
        public DateTime Created, Modified;
        public DateTime? PayTime, ConsignTime, EndTime;
        public bool Cod, Anony, MallRated, Reminded;
        public List<LogisticsEvent> Events = new List<LogisticsEvent>();
        public decimal Goods { get { return Lines.Sum(l => l.Unit * l.Qty); } }
        public decimal Total { get { return Goods + PostFee; } }
        public int Qty { get { return Lines.Sum(l => l.Qty); } }
    }
    public class Comment { public string Id, GoodId, Nick, UserId, Text, SkuText, Reply; public int Rate, Star; public bool Anony; public DateTime Date; }
    public class Feedback { public string Id, Content, AppType; public User User; public DateTime Time; }
    public class RechargeOrder { public string TradeNo, PayNo, Account, ItemId, Title, Status; public decimal Price; public User User; public DateTime Created; }

    public class ApiFail : Exception
    {
        public readonly string Code;
        public ApiFail(string code, string message) : base(message) { Code = code; }
    }

    public class Store
    {
        public Seed Seed;
        public readonly DateTime Started = DateTime.Now;
        public Dictionary<string, Seller> Sellers = new Dictionary<string, Seller>();
        public Dictionary<string, Good> Goods = new Dictionary<string, Good>();
        public List<Good> GoodList = new List<Good>();
        public Dictionary<string, User> Users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public Dictionary<string, Session> DeviceSessions = new Dictionary<string, Session>();
        public Dictionary<string, string> AppTokens = new Dictionary<string, string>();
        public List<Order> Orders = new List<Order>();
        public List<Comment> Comments = new List<Comment>();
        public List<Feedback> Feedbacks = new List<Feedback>();
        public List<RechargeOrder> Recharges = new List<RechargeOrder>();
        public Dictionary<string, int> SearchCounts = new Dictionary<string, int>();
        public Dictionary<string, int> StatCounts = new Dictionary<string, int>();
        public Dictionary<string, string> PropIds = new Dictionary<string, string>();
        public Dictionary<string, string> ValueIds = new Dictionary<string, string>();
        private long counter = 100000;
        private readonly Random random = new Random();

        // The RSA key pair handed out by getAppToken; passwords arrive raw-RSA-encrypted with it.
        public BigInteger Modulus, PublicExponent, PrivateExponent;

        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static Store FromSeed()
        {
            using (Stream s = typeof(Store).Assembly.GetManifestResourceStream("DorviNix.ApiServer.seed.json"))
            using (StreamReader r = new StreamReader(s))
            {
                return new Store(JsonConvert.DeserializeObject<Seed>(r.ReadToEnd()));
            }
        }

        public Store(Seed seed)
        {
            Seed = seed;
            using (RSA rsa = RSA.Create(1024))
            {
                RSAParameters p = rsa.ExportParameters(true);
                Modulus = new BigInteger(p.Modulus, true, true);
                PublicExponent = new BigInteger(p.Exponent, true, true);
                PrivateExponent = new BigInteger(p.D, true, true);
            }
            foreach (Seller s in seed.sellers) Sellers[s.id] = s;
            foreach (SeedGood sg in seed.goods)
            {
                Good g = new Good { Seed = sg, Seller = Sellers[sg.seller], Stock = sg.stock, Sold = sg.sold, Listed = Started.AddDays(-sg.days) };
                foreach (Category c in seed.categories)
                    foreach (SubCategory sub in c.subs)
                        if (sub.id == sg.cat) { g.Sub = sub; g.Tile = c; }
                if (g.Sub == null) throw new InvalidDataException("good " + sg.id + ": unknown category " + sg.cat);
                foreach (SeedSku ss in sg.skus ?? new List<SeedSku>())
                {
                    Sku k = new Sku { Id = ss.id, Price = ss.price, Stock = ss.stock };
                    List<string> path = new List<string>();
                    foreach (KeyValuePair<string, string> kv in ss.props)
                    {
                        k.Props.Add(kv);
                        path.Add(PropId(kv.Key) + ":" + ValueId(kv.Key, kv.Value));
                        KeyValuePair<string, List<string>> prop = g.SkuProps.FirstOrDefault(x => x.Key == kv.Key);
                        if (prop.Key == null) { prop = new KeyValuePair<string, List<string>>(kv.Key, new List<string>()); g.SkuProps.Add(prop); }
                        if (!prop.Value.Contains(kv.Value)) prop.Value.Add(kv.Value);
                    }
                    k.Ppath = string.Join(";", path);
                    g.Skus.Add(k);
                }
                Goods[g.Id] = g;
                GoodList.Add(g);
            }
            foreach (SeedUser su in seed.users) Users[su.name] = new User { Seed = su, LastVisit = Started.AddDays(-1) };
            foreach (SeedAddress sa in seed.addresses)
            {
                User u = Users[sa.user];
                u.Addresses.Add(new Address { Id = sa.id ?? NewId(""), Name = sa.name, Mobile = sa.mobile, Post = sa.post, Division = sa.division, Detail = sa.detail, IsDefault = sa.isDefault });
            }
            foreach (SeedComment sc in seed.comments)
            {
                Comments.Add(new Comment { Id = NewId(""), GoodId = sc.item, Nick = sc.nick, UserId = "", Text = sc.text, SkuText = sc.sku ?? "", Rate = sc.rate, Star = sc.star, Anony = sc.anony, Date = Started.AddDays(-sc.days) });
            }
            foreach (SeedOrder so in seed.orders) SeedAnOrder(so);
        }

        private void SeedAnOrder(SeedOrder so)
        {
            User u = Users[so.user];
            List<OrderLine> lines = new List<OrderLine>();
            foreach (SeedOrderLine l in so.lines)
            {
                Good g = Goods[l.item];
                Sku k = string.IsNullOrEmpty(l.sku) ? null : g.Skus.First(x => x.Id == l.sku);
                lines.Add(new OrderLine { Good = g, Sku = k, Qty = l.qty, Unit = k == null ? g.EffPrice : g.PromOf(k.Price) });
            }
            Address a = u.Addresses.FirstOrDefault(x => x.IsDefault) ?? u.Addresses.First();
            DateTime created = Started.AddDays(-so.days);
            Order o = NewOrder(u, lines, a, "express", "", false, created);
            if (!string.IsNullOrEmpty(so.tid)) o.Tid = so.tid;
            if (so.status != "WAIT_BUYER_PAY") Pay(o, created.AddMinutes(5));
            if (so.status == "WAIT_BUYER_CONFIRM_GOODS" || so.status == "TRADE_FINISHED") Ship(o, created.AddHours(20));
            if (so.status == "TRADE_FINISHED") Finish(o, created.AddDays(1.5));
            if (so.rated) foreach (OrderLine l in o.Lines) l.Rated = true;
        }

        // ---- ids, lookups ----
        public string NewId(string prefix)
        {
            counter++;
            return prefix + counter.ToString(Inv);
        }

        public string RandomHex(int bytes)
        {
            byte[] b = new byte[bytes];
            RandomNumberGenerator.Fill(b);
            return Convert.ToHexString(b).ToLowerInvariant();
        }

        public string PropId(string name)
        {
            string id;
            if (!PropIds.TryGetValue(name, out id)) { id = (20000 + PropIds.Count + 1).ToString(Inv); PropIds[name] = id; }
            return id;
        }

        public string ValueId(string prop, string value)
        {
            string key = prop + "\u0001" + value, id;
            if (!ValueIds.TryGetValue(key, out id)) { id = (3000000 + ValueIds.Count + 1).ToString(Inv); ValueIds[key] = id; }
            return id;
        }

        public Good GoodOrFail(string id)
        {
            Good g;
            if (string.IsNullOrEmpty(id) || !Goods.TryGetValue(id.Trim(), out g))
                throw new ApiFail("FAIL_BIZ_ITEM_NOT_FOUND", "宝贝不存在或已下架");
            return g;
        }

        public Seller SellerOf(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            Seller s;
            if (Sellers.TryGetValue(id, out s)) return s;
            return Seed.sellers.FirstOrDefault(x => x.shopId == id || x.nick == id);
        }

        public User UserByNick(string nick)
        {
            return Users.Values.FirstOrDefault(u => string.Equals(u.Nick, nick, StringComparison.OrdinalIgnoreCase));
        }

        // Path of division names from the top, e.g. [浙江省, 杭州市, 西湖区]; null when unknown.
        public List<Division> DivisionPath(string code)
        {
            return FindPath(Seed.regions, code);
        }

        private static List<Division> FindPath(List<Division> list, string code)
        {
            if (list == null || code == null) return null;
            foreach (Division d in list)
            {
                if (d.code == code) return new List<Division> { d };
                List<Division> sub = FindPath(d.children, code);
                if (sub != null) { sub.Insert(0, d); return sub; }
            }
            return null;
        }

        public List<Comment> CommentsOf(Good g)
        {
            return Comments.Where(c => c.GoodId == g.Id).OrderByDescending(c => c.Date).ToList();
        }

        // Share of good comments over the seller's goods, e.g. "98.50%".
        public string GoodRate(Seller s)
        {
            List<Comment> cs = Comments.Where(c => Goods.ContainsKey(c.GoodId) && Goods[c.GoodId].Seller == s).ToList();
            if (cs.Count == 0) return "100.00%";
            return (100.0 * cs.Count(c => c.Rate > 0) / cs.Count).ToString("0.00", Inv) + "%";
        }

        public int LikeCount(Good g) { return Users.Values.Sum(u => u.Likes.Count(l => l.Good == g)); }
        public int ShopLikeCount(Seller s) { return Users.Values.Sum(u => u.Likes.Count(l => l.Shop == s)); }

        // ---- sessions ----
        public Session NewSession(User u, string imei)
        {
            Session s = new Session { Sid = RandomHex(16), Ecode = RandomHex(16), TopSession = "6" + RandomHex(20), Imei = imei ?? "", User = u, Created = DateTime.Now };
            Sessions[s.Sid] = s;
            Sessions[s.TopSession] = s;
            if (!string.IsNullOrEmpty(imei)) DeviceSessions[imei] = s;
            u.LastVisit = DateTime.Now;
            return s;
        }

        public string DecryptPassword(string hex)
        {
            if (string.IsNullOrEmpty(hex) || hex.Length % 2 != 0) return null;
            byte[] cipher;
            try { cipher = Convert.FromHexString(hex); } catch (FormatException) { return null; }
            BigInteger c = new BigInteger(cipher, true, true);
            if (c >= Modulus) return null;
            byte[] plain = BigInteger.ModPow(c, PrivateExponent, Modulus).ToByteArray(true, true);
            int start = 0;
            while (start < plain.Length && plain[start] == 0) start++;
            return System.Text.Encoding.UTF8.GetString(plain, start, plain.Length - start);
        }

        // ---- orders: creation and the steps of their life ----
        public Order NewOrder(User u, List<OrderLine> lines, Address a, string shipping, string memo, bool anony, DateTime created)
        {
            Order o = new Order
            {
                Tid = NewId("8"), PayNo = created.ToString("yyyyMMdd", Inv) + NewId("11"), User = u, Seller = lines[0].Good.Seller,
                Receiver = new Address { Id = a.Id, Name = a.Name, Mobile = a.Mobile, Post = a.Post, Division = a.Division, Detail = a.Detail },
                Shipping = shipping, Memo = memo ?? "", Anony = anony, Cod = shipping == "cod", Created = created, Modified = created,
                Status = shipping == "cod" ? "WAIT_SELLER_SEND_GOODS" : "WAIT_BUYER_PAY"
            };
            foreach (OrderLine l in lines)
            {
                l.Oid = NewId("9");
                o.Lines.Add(l);
                if (l.Sku != null) l.Sku.Stock -= l.Qty; else l.Good.Stock -= l.Qty;
                l.Good.Sold += l.Qty;
            }
            o.PostFee = PostFee(lines.Select(l => l.Good), shipping);
            Orders.Add(o);
            return o;
        }

        public static decimal PostFee(IEnumerable<Good> goods, string shipping)
        {
            decimal fee = goods.Max(g => g.Seed.post);
            if (fee == 0 || shipping == "free") return 0;
            if (shipping == "ems") return fee + 10;
            if (shipping == "post") return Math.Max(fee - 2, 0);
            return fee;
        }

        public void Pay(Order o, DateTime when)
        {
            o.Status = "WAIT_SELLER_SEND_GOODS";
            o.PayTime = when;
            o.Modified = when;
        }

        public void Ship(Order o, DateTime when)
        {
            List<string> companies = Seed.logisticsCompanies;
            o.Company = companies[Math.Abs(o.Tid.GetHashCode()) % companies.Count];
            o.MailNo = "SD" + o.Tid + "01";
            o.Status = "WAIT_BUYER_CONFIRM_GOODS";
            o.ConsignTime = when;
            o.Modified = when;
            string from = o.Seller.location;
            List<Division> to = DivisionPath(o.Receiver.Division);
            string toCity = to == null ? "" : to[Math.Min(1, to.Count - 1)].name;
            o.Events.Add(new LogisticsEvent { Time = when, Desc = "卖家已发货，" + o.Company + " 运单号 " + o.MailNo });
            o.Events.Add(new LogisticsEvent { Time = when.AddMinutes(30), Desc = from + " 已揽件" });
            o.Events.Add(new LogisticsEvent { Time = when.AddMinutes(45), Desc = "快件已从 " + from + " 发往 " + toCity });
        }

        public void Finish(Order o, DateTime when)
        {
            if (o.Cod && !o.PayTime.HasValue) o.PayTime = when;
            o.Status = "TRADE_FINISHED";
            o.EndTime = when;
            o.Modified = when;
            List<Division> to = DivisionPath(o.Receiver.Division);
            string place = to == null ? "" : string.Join("", to.Select(d => d.name));
            o.Events.Add(new LogisticsEvent { Time = when, Desc = place + " 已签收，签收人：" + o.Receiver.Name });
        }

        public static string StatusText(string status)
        {
            switch (status)
            {
                case "WAIT_BUYER_PAY": return "等待买家付款";
                case "WAIT_SELLER_SEND_GOODS": return "等待卖家发货";
                case "WAIT_BUYER_CONFIRM_GOODS": return "卖家已发货";
                case "TRADE_FINISHED": return "交易成功";
                case "TRADE_CLOSED": return "交易关闭";
                default: return status;
            }
        }

        public static string Money(decimal d) { return d.ToString("0.00", Inv); }
        public static long Cents(decimal d) { return (long)Math.Round(d * 100); }
        public static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", Inv); }
        public static string Iso(DateTime t) { return t.ToString("yyyy-MM-ddTHH:mm:ss", Inv); }
    }
}
