/*
 * Checks the order pages against the in-process server's store. buyer1 is logged in through the
 * SDK directly, extra orders are created through the SDK's trade call, and the test then moves
 * through the orders pivot, the detail page, the logistics pivot and the web view by control
 * names. Lists on the phone are compared with buyer1's store orders for one status, sorted newest
 * first, so a row index on the phone matches an index in that list. Dispose logs out after each
 * test because the login lives in LoginImp's static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.norvalia.belrivia;
using com.norvalia.communication;
using DorviNix.ApiServer;
using DorviNix.ViewModels;
using DorviNix.Views;
using Microsoft.Phone.Controls;
using Xunit;

namespace DorviNix.Tests
{
    public class OrderTests : IDisposable
    {
        public void Dispose() { LoginImp.LogOut(); }

        /// <summary>Logs buyer1 in through the SDK (the login page is not this job's) and opens 我的订单.</summary>
        private static AppUnderTest OpenMyOrders()
        {
            AppUnderTest app = AppUnderTest.Start();
            bool done = false;
            LoginImp login = new LoginImp();
            // Only the event with id 272 ends the wait; any other event raised by the login job is
            // ignored.
            login.HandleTBEvent += (s, e) => { if (e.m_EventId == 272) done = true; };
            login.Login("buyer1", "test1234", "", false);
            // Settles at most 50 times; if login never finishes, the loop just stops and the page
            // assertion below fails instead of the test hanging.
            for (int i = 0; i < 50 && !done; i++) app.Phone.Settle();
            app.Phone.Do("select panorama_main 3");
            app.Phone.Do("tap button_myorder");
            Assert.IsType<OrderManagePage>(app.Phone.Page);
            return app;
        }

        /// <summary>The server records an order through its own create-order call, made by the SDK.</summary>
        private static void CreateOrder(AppUnderTest app, string itemId)
        {
            bool done = false;
            TradeOrderImp imp = new TradeOrderImp();
            // Any event ends the wait, success or failure, so a failed create shows up later as a
            // wrong count rather than here.
            imp.HandleTBEvent += (s, e) => done = true;
            imp.SetParams(new TradeOrderParam { itemNumId = itemId, quantity = "1" });
            imp.createOrder(null);
            for (int i = 0; i < 50 && !done; i++) app.Phone.Settle();
        }

        /// <summary>Opens buyer1's one shipped order from the list waiting for confirmation, on its logistics pivot.</summary>
        private static Order OpenShippedOrdersLogistics(AppUnderTest app)
        {
            // The third pivot item lists orders waiting for the buyer's confirmation, and its
            // first row opens the detail page, whose pivot named p moves to index 2. Single throws
            // unless buyer1 has exactly one such order in the store.
            app.Phone.Do("select pivot_orders 2");
            app.Phone.Do("select listbox_waittoconfirm 0");
            app.Phone.Do("select p 2");
            return Orders(app, "WAIT_BUYER_CONFIRM_GOODS").Single();
        }

        private static string Text(AppUnderTest app, string name) { return ((TextBlock)app.Phone.Find(name)).Text; }

        private static IEnumerable<T> Rows<T>(AppUnderTest app, string name) { return ((ItemsControl)app.Phone.Find(name)).Items.OfType<T>(); }

        private static List<Order> Orders(AppUnderTest app, string status)
        {
            // Sorted newest first by creation time, so row i on the phone corresponds to element i
            // here.
            return app.Server.Store.Orders.Where(o => o.User.Nick == "buyer1" && o.Status == status).OrderByDescending(o => o.Created).ToList();
        }

        [Fact]
        public void CreatedOrdersShowUnderWaitingToPayAfterRefreshAndOneIsPaidInTheWebView()
        {
            using (AppUnderTest app = OpenMyOrders())
            {
                app.Phone.Do("select pivot_orders 1");
                CreateOrder(app, "30001");
                CreateOrder(app, "30006");
                app.Phone.Do("tap button_refresh");

                List<Order> unpaid = Orders(app, "WAIT_BUYER_PAY");
                // Three unpaid orders: the two just created plus one buyer1 already held in the
                // store.
                Assert.Equal(3, unpaid.Count);
                Assert.Equal("3", Text(app, "textblock_waittopay_count"));
                // Row 2 is the oldest unpaid order, the one that was already in the store, as
                // rendered by Show.
                Assert.Contains("  2: 车载充电器 双USB 快充 | 2 | ￥78 | ", app.Phone.Show());
                // The more-info row of a paged list is skipped, so only real order numbers are
                // compared, in the store's newest-first order.
                Assert.Equal(unpaid.Select(o => o.Tid), Rows<OrderManageItemData>(app, "listbox_waittopay").Where(r => !r.isMoreInfoItem).Select(r => r.OrderNo));

                // Row 0 is the newest order, the one created for item 30006.
                app.Phone.Do("select listbox_waittopay 0");
                Assert.IsType<OrderDetailPage>(app.Phone.Page);
                Assert.Equal("等待买家付款", Text(app, "textblock_status2"));
                Assert.Equal(new[] { "男款 防风休闲夹克 春秋薄款" }, Rows<OrderDetailListItemData>(app, "listbox_goods2").Select(l => l.Title));
                Assert.Equal(Visibility.Visible, ((Button)app.Phone.Find("button_pay")).Visibility);
                Assert.Equal(Visibility.Collapsed, ((Button)app.Phone.Find("button_confirm")).Visibility);

                app.Phone.Do("tap button_pay");
                Assert.IsType<WAPView>(app.Phone.Page);
                // The web view's address carries the pay number of that same newest order.
                Assert.Contains("trade_no=" + unpaid[0].PayNo + "&", ((WebBrowser)app.Phone.Find("Phone7WebBrowser")).Source.Query);

                // the server answers an expired session with an error: the list says so and loads no longer
                app.Phone.Do("back");
                app.Phone.Do("back");
                // Clearing both session stores makes the server treat the phone's session as
                // expired.
                app.Server.Store.Sessions.Clear();
                app.Server.Store.DeviceSessions.Clear();
                app.Phone.Do("tap button_refresh");
                // The list then holds a single retry row instead of orders.
                Assert.Contains("listbox_waittopay (TBPageListBox) items=1: 获取数据失败，点击重试", app.Phone.Show());
            }
        }

        [Fact]
        public void LogisticsPivotShowsNoTransitForAnUnshippedOrderAndTheTimelineOfAShippedOne()
        {
            using (AppUnderTest app = OpenMyOrders())
            {
                app.Phone.Do("select pivot_orders 1");
                app.Phone.Do("select listbox_waittopay 0");
                // On an unpaid order's detail page, the logistics pivot is named p2 and shows the
                // no-transit and no-waybill texts.
                app.Phone.Do("select p2 2");
                Assert.Equal("该订单无流转信息", Text(app, "textblock_logistics_status2"));
                Assert.Equal("未指定运单号", Text(app, "textblock_logistics_waybill2"));

                app.Phone.Do("back");
                Order shipped = OpenShippedOrdersLogistics(app);
                Assert.Equal(shipped.Company, Text(app, "textblock_logistics_company"));
                Assert.Equal(shipped.MailNo, Text(app, "textblock_logistics_waybill"));
                // The timeline is shown newest first, the reverse of the store's event order, so
                // row 0 is the last event.
                Assert.Equal(shipped.Events.Select(e => e.Desc).Reverse(), Rows<OrderDetailLogisticsListItemData>(app, "listbox_logistics").Select(r => r.LogisticsDetail));
                Assert.Contains("  0: " + shipped.Events.Last().Desc + " | ", app.Phone.Show());

                app.Phone.Do("tap button_confirm");
                Assert.IsType<WAPView>(app.Phone.Page);
                Assert.Contains("/trade/confirm_goods.htm?tid=" + shipped.Tid + "&", ((WebBrowser)app.Phone.Find("Phone7WebBrowser")).Source.ToString());
            }
        }

        [Fact]
        public void AnOrderDetailComesBackFromATombstoneWithItsOrderButtonsAndLogistics()
        {
            using (AppUnderTest app = OpenMyOrders())
            {
                Order shipped = OpenShippedOrdersLogistics(app);
                // Deactivates, empties the harness's tombstone flags, then reactivates as
                // tombstoned, so the detail page has to come back from saved state.
                app.Phone.Do("deactivate");
                AppUnderTest.EmptyTombstoneFlags();
                app.Phone.Do("activate tombstoned");

                Assert.Equal(shipped.Tid, Text(app, "textblock_orderid"));
                // Pay is hidden and confirm is shown, as they were for this shipped order before
                // the tombstone.
                Assert.Equal(new[] { Visibility.Collapsed, Visibility.Visible }, new[] { "button_pay", "button_confirm" }.Select(n => ((Button)app.Phone.Find(n)).Visibility));
                app.Phone.Do("select p 2");
                Assert.Equal(shipped.Events.Select(e => e.Desc).Reverse(), Rows<OrderDetailLogisticsListItemData>(app, "listbox_logistics").Select(r => r.LogisticsDetail));
                app.Phone.Do("back");
                Assert.IsType<OrderManagePage>(app.Phone.Page);
            }
        }
    }
}
