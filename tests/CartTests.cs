using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.norvalia.belrivia;
using com.norvalia.datacache;
using DorviNix.ApiServer;
using DorviNix.ViewModels;
using DorviNix.Views;
using Microsoft.Phone.Controls;
using Xunit;

namespace DorviNix.Tests
{
    public class CartTests : IDisposable
    {
        /// <summary>The SDK keeps a user's address list in a process-wide memory cache per nick: none is carried between tests.</summary>
        public CartTests()
        {
            TBDataCache.GetDataCacheInstance().SyncDeleteCacheData("buyer2", DataCacheType.MEM_CACHE);
        }

        public void Dispose()
        {
            // xUnit disposes every test class instance, so this runs after each test, failed or
            // not.
            TBDataCache.GetDataCacheInstance().SyncDeleteCacheData("buyer2", DataCacheType.MEM_CACHE);
            LoginImp.LogOut();
        }

        /// <summary>Logs in as buyer2 from the main page's "my" pane, where the main page stays.</summary>
        private static void LogIn(AppUnderTest app)
        {
            app.Phone.Do("select panorama_main 3");
            app.Phone.Do("tap button_login");
            app.Phone.Do("type textbox_username buyer2");
            app.Phone.Do("type passwordbox_password hello5678");
            app.Phone.Do("tap button_login");
            app.Phone.Settle();
        }

        /// <summary>
        /// Searches the keyword's one good, opens it and adds one to the cart; the answer picks "去付款" (ok) or
        /// "继续逛" (cancel), after the buy page's OK button.
        /// </summary>
        private static void AddToCart(AppUnderTest app, string keyword, string answer)
        {
            app.Phone.Do("tap button_search");
            app.Phone.Do("type textbox_search " + keyword);
            app.Phone.Do("tap button_search");
            app.Phone.Do("select tbpagelistbox_popularity 0");
            app.Phone.Do("tap button_addcart");
            app.Phone.Do("answer " + answer);
            app.Phone.Do("tap button_ok");
            Assert.Equal("成功添加到购物车", PhoneDialogs.History.Last().Text);
        }

        private static MultiselectList List(AppUnderTest app, string name) { return (MultiselectList)app.Phone.Find(name); }

        /// <summary>
        /// ToList takes a snapshot, so a result kept across later taps still shows the rows as they
        /// were. The default name is the list of goods that can be bought; ValidShoppingCartList2
        /// holds the good whose stock is set to zero in the second test.
        /// </summary>
        private static IEnumerable<string> Rows(AppUnderTest app, string name = "ValidShoppingCartList")
        {
            return List(app, name).Items.Cast<MyShoppingCartItem>().Select(i => i.HiddenItemID + " " + i.Price + " " + i.Quantity).ToList();
        }

        /// <summary>The user ticks (or unticks) a row's check box.</summary>
        private static void Tick(AppUnderTest app, int index, string name = "ValidShoppingCartList")
        {
            app.Phone.Do("select " + name + " " + index);
        }

        /// <summary>The user taps a row (not its check box): its edit page opens.</summary>
        private static void OpenRow(AppUnderTest app, int index)
        {
            app.Phone.Do("tap ValidShoppingCartList/" + index);
            Assert.IsType<MyShoppingCartEditView>(app.Phone.Page);
        }

        private static string Text(AppUnderTest app, string name) { return PhoneInput.TextOf(app.Phone.Find(name)); }

        /// <summary>
        /// Searches all output written since the app started, so a toast matches if it was shown at
        /// any earlier point, not only just now.
        /// </summary>
        private static bool Shown(AppUnderTest app, string toast) { return app.Output.ToString().Contains("[toast] " + toast); }

        [Fact]
        public void TwoGoodsOfTwoShopsShowTheirTotalOneIsEditedOneDeletedAndTheOtherCheckedOut()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Store store = app.Server.Store;
                // This is a live reference to the server's list, so later assertions on it see
                // what the app's requests changed.
                List<CartLine> cart = store.Users["buyer2"].Cart;
                // The order count is taken before checkout, so the end can check that exactly one
                // order was added.
                int orders = store.Orders.Count;
                LogIn(app);
                // With cancel the app stays on the good's detail page; the later ok answer moves
                // on to the cart page.
                AddToCart(app, "蓝牙耳机", "cancel");
                Assert.IsType<AuctionDetailView>(app.Phone.Page);
                app.Phone.Do("back");
                AddToCart(app, "面霜", "ok");
                Assert.IsType<MyShoppingCartView>(app.Phone.Page);
                app.Phone.Do("tap button_pay");
                // Nothing is ticked yet, so paying is refused with a toast.
                Assert.True(Shown(app, "请至少选择一件宝贝！"));
                // The good added last is row 0: 30012 at 158, then 30008, found by the first
                // keyword, at 199.
                Assert.Equal(new[] { "30012 158 1", "30008 199 1" }, Rows(app));
                Tick(app, 0);
                Tick(app, 1);
                // The total sums the ticked rows: 158 + 199 = 357.00.
                Assert.Equal("357.00", ((Run)app.Phone.Find("tbl_TotalPrice")).Text);
                Assert.Contains("    1 (ticked): 北辰 蓝牙耳机 无线运动 降噪 | 199", app.Phone.Show());

                OpenRow(app, 0);
                app.Phone.Do("tap btn_Plus");
                // The edit page shows the line total: one more unit takes the quantity from 1 to 2
                // and the price from 158 to 316.
                Assert.Equal("316 | 2", Text(app, "textblock_price") + " | " + Text(app, "textblock_quantity"));
                app.Phone.Do("tap button_save");
                Assert.True(Shown(app, "宝贝更新成功！"));
                Assert.Equal(new[] { "30012 316 2", "30008 199 1" }, Rows(app));
                // Saving writes the new quantity to the server's cart line as well as to the row.
                Assert.Equal(2, cart.Single(l => l.Good.Id == "30012").Qty);

                // The delete below removes 30008 alone, so after the save this tap leaves row 1 as
                // the only ticked row.
                Tick(app, 1);
                app.Phone.Do("tap button_delete");
                // Delete asks for confirmation first. With no answer given, the dialog is accepted
                // and the success toast follows.
                Assert.Equal("确定要删除选中的宝贝吗？", PhoneDialogs.History.Last().Text);
                Assert.True(Shown(app, "宝贝删除成功！"));
                Assert.Equal(new[] { "30012 316 2" }, Rows(app));
                Assert.Equal(new[] { "30012" }, cart.Select(l => l.Good.Id));

                // The remaining row is ticked before paying, and the order page that follows lists
                // only its shop and 316.00.
                Tick(app, 0);
                app.Phone.Do("tap button_pay");
                // Deactivating on the order page and reactivating as tombstoned checks that the
                // page rebuilds itself after a tombstone; the checks below run on the restored
                // page.
                app.Phone.Do("deactivate");
                AppUnderTest.EmptyTombstoneFlags();
                app.Phone.Do("activate tombstoned");   // the restored order page asks again for the same cart lines
                ListBox shops = (ListBox)app.Phone.Find("listbox_shops");
                Assert.Equal("云杉旗舰店", shops.Items.Cast<AuctionTradeBuyInfoItemData_List>().Single().ShopName);
                Assert.Equal("316.00", Text(app, "textblock_listtotal"));
                app.Phone.Do("tap button_listsubmit");
                // Without a shipping choice, submit is refused with a toast and no order reaches
                // the server.
                Assert.True(Shown(app, "请选择运输方式!"));
                Assert.Equal(orders, store.Orders.Count);
                // Picks shipping option 1 for the only shop listed.
                app.Phone.Do("select listbox_shops/0/listbox_shipping 1");
                app.Phone.Do("tap button_listsubmit");

                Order order = store.Orders.Last();
                // The new order belongs to buyer2, is waiting for payment, holds only 30012 at the
                // edited quantity 2, and goes to receiver "1003".
                Assert.Equal(new object[] { orders + 1, "buyer2", "WAIT_BUYER_PAY", "30012", 2, "1003" },
                    new object[] { store.Orders.Count, order.User.Nick, order.Status, order.Lines.Single().Good.Id, order.Qty, order.Receiver.Id });
                // Checking out removes the ordered line from the server's cart, which held only
                // that line.
                Assert.Empty(cart);
                Assert.IsType<WAPView>(app.Phone.Page);
                // The web view's source must hold the order's pay number, after "source=" and any
                // run of non-space text.
                Assert.Matches("Phone7WebBrowser \\(WebBrowser\\) source=\\S*" + order.PayNo, app.Phone.Show());
            }
        }

        [Fact]
        public void EditingWithoutSavingKeepsTheItemAndTheTickedOnesAndDeletesGoFromTheEditPageAndBothListsAfterConfirmation()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Store store = app.Server.Store;
                List<CartLine> cart = store.Users["buyer2"].Cart;
                // Seeds three lines straight into the server's cart before login. Added makes each
                // later line one minute older: 30015 now, 30012 a minute ago, 30008 two minutes
                // ago. The list below shows 30012 before 30008.
                foreach (string id in new[] { "30015", "30012", "30008" })
                    cart.Add(new CartLine { Id = store.NewId("6"), Good = store.Goods[id], Qty = 1, Added = DateTime.Now.AddMinutes(-cart.Count) });
                // With no stock, 30015 is left out of the main list and shown only in
                // ValidShoppingCartList2.
                store.Goods["30015"].Stock = 0;
                LogIn(app);
                app.Phone.Do("tap button_mycart");
                Assert.Equal(new[] { "30015 368 1" }, Rows(app, "ValidShoppingCartList2"));
                Assert.Equal(new[] { "30012 158 1", "30008 199 1" }, Rows(app));

                // Ticks 30008 only, so the total below covers just that good.
                Tick(app, 1);
                OpenRow(app, 0);
                // At quantity 1 the minus button leaves the quantity at 1.
                app.Phone.Do("tap btn_Minus");
                Assert.Equal("1", Text(app, "textblock_quantity"));
                app.Phone.Do("tap btn_Plus");
                // Leaving the edit page by back, unsaved, keeps the row at quantity 1 and price
                // 158. The tick on 30008 also stays, as the 199.00 total shows.
                app.Phone.Do("back");
                Assert.Equal(new[] { "30012 158 1", "30008 199 1" }, Rows(app));
                Assert.Equal("199.00", ((Run)app.Phone.Find("tbl_TotalPrice")).Text);
                // The answer is given before the tap, so the confirmation is refused and the
                // server still holds all 3 lines. The second tap, with no answer given, deletes
                // 30008.
                app.Phone.Do("answer cancel");
                app.Phone.Do("tap button_delete");
                Assert.Equal(3, cart.Count);
                app.Phone.Do("tap button_delete");
                Assert.Equal(new[] { "30012 158 1" }, Rows(app));
                Assert.Equal(new[] { "30015", "30012" }, cart.Select(l => l.Good.Id));

                // Deleting from the edit page asks its own confirmation, for the one good shown,
                // and then empties the main list.
                OpenRow(app, 0);
                app.Phone.Do("tap button_delete");
                Assert.Equal("确定要删除该宝贝吗？", PhoneDialogs.History.Last().Text);
                Assert.Empty(Rows(app));
                // The second pivot item shows the out-of-stock list, where 30015 can still be
                // ticked and deleted.
                app.Phone.Do("select pivot 1");
                Tick(app, 0, "ValidShoppingCartList2");
                app.Phone.Do("tap button_delete");
                Assert.Empty(Rows(app, "ValidShoppingCartList2"));
                Assert.Empty(cart);
            }
        }
    }
}
