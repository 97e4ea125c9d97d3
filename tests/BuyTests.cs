/*
 * Walks the purchase path from a campaign good's buy page, through login, to the order page and
 * the pay page. It checks quantity limits, prices, addresses, delivery choices and what the test
 * server stores. OpenBuyPage, Pick and ContinueAndLogIn are the shared steps, used in that order,
 * and screen text is read through Text and Toast. xUnit makes a new instance per test, so the
 * constructor and Dispose run around each one, and neither cached address lists nor a login reach
 * the next test.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.norvalia.belrivia;
using com.norvalia.datacache;
using DorviNix.ApiServer;
using DorviNix.ViewModels;
using DorviNix.Views;
using Microsoft.Phone.Controls;
using Xunit;

namespace DorviNix.Tests
{
    public class BuyTests : IDisposable
    {
        /// <summary>The SDK keeps a user's address list in a process-wide memory cache per nick: none is carried between tests.</summary>
        public BuyTests()
        {
            // Clears the two nicks these tests log in as, before any login happens.
            foreach (string nick in new[] { "buyer1", "newbie" })
                TBDataCache.GetDataCacheInstance().SyncDeleteCacheData(nick, DataCacheType.MEM_CACHE);
        }

        public void Dispose()
        {
            // Runs before LogOut, while GetNick still names the user this test logged in as.
            TBDataCache.GetDataCacheInstance().SyncDeleteCacheData(LoginImp.GetNick(), DataCacheType.MEM_CACHE);
            LoginImp.LogOut();
        }

        /// <summary>The user opens good 30003 from the spring campaign's banner and taps "buy now".</summary>
        private static void OpenBuyPage(AppUnderTest app)
        {
            app.Phone.Do("select panorama_main 1");
            app.Phone.Do("select listbox_banner 0");
            app.Phone.Do("tap BannersListBox/2/tbimage_one");
            app.Phone.Do("tap button_buynow");
            Assert.IsType<AuctionBuyView>(app.Phone.Page);
        }

        /// <summary>Taps the picker of the property's row and picks a value in the list it pops up.</summary>
        private static void Pick(AppUnderTest app, int property, int value)
        {
            app.Phone.Do("tap listbox_props/" + property + "/tbTextButton_sku");
            app.Phone.Do("select listbox_choosesku " + value);
        }

        /// <summary>Continues to the order page, logging in on the way as the user does.</summary>
        private static void ContinueAndLogIn(AppUnderTest app, string user, string password)
        {
            // No user is logged in yet, so continuing from the buy page leads to the login page
            // first, and after the login settles the app goes on to the order page.
            app.Phone.Do("tap button_ok");
            Assert.IsType<LoginView>(app.Phone.Page);
            app.Phone.Do("type textbox_username " + user);
            app.Phone.Do("type passwordbox_password " + password);
            app.Phone.Do("tap button_login");
            app.Phone.Settle();
            Assert.IsType<AuctionCreateOrderView>(app.Phone.Page);
        }

        private static string Text(AppUnderTest app, string name) { return PhoneInput.TextOf(app.Phone.Find(name)); }

        /// <summary>
        /// Reads the last open popup, which the tests expect to be the newest toast.
        /// </summary>
        private static string Toast() { return PhoneInput.TextOf(Popup.OpenPopups.Last().Child); }

        private static string[] Shippings(AppUnderTest app)
        {
            // Lists the choices as shown, with the 请选择 placeholder at index 0, so selecting index
            // n picks the n-th real choice.
            return ((ListBox)app.Phone.Find("listbox_shipping")).Items.Cast<AuctionShipping>().Select(s => s.ShippingDesc).ToArray();
        }

        [Fact]
        public void BuyingTwoOfASkuShowsAddressDeliveryAndTotalAndTheOrderOpensItsPayPage()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Store store = app.Server.Store;
                Sku sku = store.Goods["30003"].Skus.Single(k => k.Id == "40032");
                // Stock and order count are read before buying, so the end can check that both
                // moved by exactly this order.
                int stock = sku.Stock, orders = store.Orders.Count;
                OpenBuyPage(app);
                app.Phone.Do("tap listbox_props/0/tbTextButton_sku");
                Assert.Contains("  1: 白色", app.Phone.Show());
                // Value 0 of the first property gives 粉色, and value 1 of the second gives M, which
                // together are sku 40032.
                app.Phone.Do("select listbox_choosesku 0");
                Pick(app, 1, 1);
                // One tap on plus raises the quantity to 2, so the price reads 2 × 168.00 =
                // 336.00.
                app.Phone.Do("tap button_plus");
                Assert.Equal("336.00", Text(app, "textblock_price"));
                ContinueAndLogIn(app, "buyer1", "test1234");

                Assert.Equal("张小花 浙江省 杭州市 西湖区 文三路 100 号 3 幢 502 室", Text(app, "button_address").Trim());
                Assert.Equal(new[] { "颜色：粉色;尺码：M;", "2", "336.00" }, new[] { "textblock_sku", "textblock_buynum", "textblock_price" }.Select(n => Text(app, n)));
                Assert.Equal(new[] { "请选择", "快递 ￥ 10.00", "EMS ￥ 20.00", "平邮 ￥ 8.00", "货到付款 ￥ 0.00" }, Shippings(app));
                app.Phone.Do("tap button_submit");
                // Submitting before a shipping choice is refused with a toast.
                Assert.Equal("请选择运输方式!", Toast());
                // Index 2 is EMS at 20.00, so the total is 336.00 + 20.00 = 356.00.
                app.Phone.Do("select listbox_shipping 2");
                Assert.Equal("356.00", Text(app, "textblock_total"));

                app.Phone.Do("tap button_address");
                // Row 1 of the address list is buyer1's non-default address.
                app.Phone.Do("select listbox_address 1");
                Address chosen = store.Users["buyer1"].Addresses.Single(a => !a.IsDefault);
                Assert.StartsWith(chosen.Name + " ", Text(app, "button_address"));
                // Express at 10.00 now gives 336.00 + 10.00 = 346.00.
                app.Phone.Do("select listbox_shipping 1");
                Assert.Equal("346.00", Text(app, "textblock_total"));
                app.Phone.Do("tap button_submit");

                Order order = store.Orders.Last();
                // Expects one new order, waiting for payment and sent to the chosen address, for
                // two of sku 40032, with stock lowered by two.
                Assert.Equal(new object[] { orders + 1, "buyer1", "WAIT_BUYER_PAY", chosen.Id, "40032", 2, stock - 2 },
                    new object[] { store.Orders.Count, order.User.Nick, order.Status, order.Receiver.Id, order.Lines.Single().Sku.Id, order.Qty, sku.Stock });
                Assert.IsType<WAPView>(app.Phone.Page);
                // The pay page loads the server's pay URL with the order's PayNo.
                Assert.Equal(app.Server.BaseUrl + "/w/trade_pay.do?trade_no=" + order.PayNo, ((WebBrowser)app.Phone.Find("Phone7WebBrowser")).Source.ToString());

                // Going back and submitting again is refused with a toast and makes no second
                // order.
                app.Phone.Do("back");
                app.Phone.Do("tap button_submit");
                Assert.Equal("您已经成功创建过订单了！", Toast());
                Assert.Equal(orders + 1, store.Orders.Count);
            }
        }

        [Fact]
        public void AUserWithoutAnAddressCannotSubmitTheOrder()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                OpenBuyPage(app);
                Pick(app, 0, 1);
                Pick(app, 1, 0);
                ContinueAndLogIn(app, "newbie", "start0000");

                // newbie has no address, so the address button is empty and submitting is refused
                // even with a shipping choice.
                Assert.Equal("", Text(app, "button_address"));
                app.Phone.Do("select listbox_shipping 1");
                app.Phone.Do("tap button_submit");
                Assert.Equal("地址不能为空！", Toast());
                Assert.IsType<AuctionCreateOrderView>(app.Phone.Page);
                Assert.DoesNotContain(app.Server.Store.Orders, o => o.User.Nick == "newbie");
            }
        }

        [Fact]
        public void TheQuantityStaysWithinTheChosenSkusStockAndValuesWithoutStockAreDisabled()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // Limits sku 40036 to three in stock before the page loads it.
                app.Server.Store.Goods["30003"].Skus.Single(k => k.Id == "40036").Stock = 3;
                OpenBuyPage(app);
                AuctionBuyViewModel vm = (AuctionBuyViewModel)app.Phone.ViewModel;
                Pick(app, 0, 0);
                // With the first property at value 0, the third value of the second property is
                // disabled, while the first two stay enabled.
                Assert.Equal(new[] { true, true, false }, vm.TmAuctionBuyItemData.TmAuctionSkuRefCollection[1].Values.Select(v => v.IsEnablePropValue));
                Pick(app, 1, 2);
                // Picking the disabled value anyway leaves the page unable to buy.
                Assert.False(vm.IsCanBuy);

                Pick(app, 0, 1);
                Pick(app, 1, 1);
                // Four taps on plus raise the quantity from 1 to 5.
                for (int i = 0; i < 4; i++) app.Phone.Do("tap button_plus");
                Assert.Equal("5", Text(app, "textblock_buynum"));
                Pick(app, 1, 2);
                // Value 2 with the first property at 1 is sku 40036, so the quantity of 5 is cut
                // to its stock of 3, and the price becomes 3 × 168.00 = 504.00.
                Assert.Equal(new[] { "3", "3", "504.00" }, new[] { "textblock_buynum", "textblock_quantity", "textblock_price" }.Select(n => Text(app, n)));
                // Plus cannot go past the stock of 3.
                app.Phone.Do("tap button_plus");
                Assert.Equal("3", Text(app, "textblock_buynum"));
                // Three taps on minus go 3 to 2 to 1 and then stay at 1, giving 168.00.
                for (int i = 0; i < 3; i++) app.Phone.Do("tap button_minus");
                Assert.Equal(new[] { "1", "168.00" }, new[] { "textblock_buynum", "textblock_price" }.Select(n => Text(app, n)));
                Assert.Equal("40036", vm.TmAuctionBuyItemData.SkuId);
            }
        }
    }
}
