/*
 * Drives the address screens through the phone host and checks both what the list shows and what
 * the test server stored. Each test opens the list through OpenAddresses, which logs in first. It
 * then feeds the host command lines such as tap, type and select, and reads the results back
 * through Rows and Toasts. xUnit makes a new instance for each test and calls Dispose after it, so
 * the cached list and the login do not carry over, while the using block ends the app itself.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.norvalia.belrivia;
using com.norvalia.datacache;
using DorviNix.ViewModels;
using LanroVik.Controls;
using Xunit;

namespace DorviNix.Tests
{
    public class AddressTests : IDisposable
    {
        /// <summary>
        /// Logs in over the server as the SDK does, then opens the address list from the main page's
        /// personal pane. The SDK keeps the list in a process-wide memory cache per nick, so it is
        /// dropped here and after each test.
        /// </summary>
        private static AppUnderTest OpenAddresses(string user, string password)
        {
            AppUnderTest app = AppUnderTest.Start();
            new LoginImp().Login(user, password, "", false);
            app.Phone.Settle();
            // Runs after Settle, so the nick passed is the one just logged in, and the list opened
            // next has no cached copy from an earlier test.
            TBDataCache.GetDataCacheInstance().SyncDeleteCacheData(user, DataCacheType.MEM_CACHE);
            app.Phone.Do("select panorama_main 3");
            app.Phone.Do("tap button_myaddress");
            return app;
        }

        public void Dispose()
        {
            // Uses GetNick rather than a fixed name because the tests log in as different users,
            // and it runs before LogOut while that nick is still set.
            TBDataCache.GetDataCacheInstance().SyncDeleteCacheData(LoginImp.GetNick(), DataCacheType.MEM_CACHE);
            LoginImp.LogOut();
        }

        private static string[] Rows(AppUnderTest app)
        {
            // Items whose AddresslistItem is null are left out. Each row joins consignee, city and
            // Status with spaces, as in "张小花 浙江省杭州市滨江区 Visible". In these tests Visible goes with
            // the default address and Collapsed with the others.
            return ((ListBox)app.Phone.Find("listbox_address")).Items.OfType<AddressManageListItemData>()
                .Where(r => r.AddresslistItem != null).Select(r => r.Consignee + " " + r.City + " " + r.Status).ToArray();
        }

        private static string[] Toasts()
        {
            // Collects the message of every open toast, not only the newest, so an assertion
            // passes as long as the expected text is among them.
            return Popup.OpenPopups.Select(p => p.Child).OfType<TBToast>().Select(t => t.Message as string).ToArray();
        }

        private static void Do(AppUnderTest app, params string[] lines)
        {
            foreach (string line in lines)
            {
                app.Phone.Do(line);
            }
        }

        [Fact]
        public void AddingAnAddressWithAChosenRegionListsIt()
        {
            using (AppUnderTest app = OpenAddresses("newbie", "start0000"))
            {
                Assert.Empty(Rows(app));
                Do(app, "tap button_add", "type textbox_consignee 王小明", "type textbox_mobile 13912345678", "type textbox_post 310000",
                    "tap button_region");
                // The region picker's entry at index 2 is 广东省, the same index the edit test picks
                // to reach 广东省深圳市南山区.
                Assert.Contains("  2: 广东省", app.Phone.Show());
                // Indexes 0, 0 and 1 pick province, city and district in turn, which the test
                // expects to give 浙江省杭州市滨江区, stored on the server as division 330108.
                Do(app, "select locationItemListBox 0", "select locationItemListBox 0", "select locationItemListBox 1",
                    "type textbox_detail 滨盛路 1 号 2 幢", "tap button_save");

                Assert.IsType<Views.AddressManageView>(app.Phone.Page);
                Assert.Equal(new[] { "王小明 浙江省杭州市滨江区 Visible" }, Rows(app));
                Assert.Equal("330108", app.Server.Store.Users["newbie"].Addresses.Single().Division);
            }
        }

        [Fact]
        public void EditingAnAddressWithAnotherRegionSendsTheNewRegion()
        {
            using (AppUnderTest app = OpenAddresses("buyer1", "test1234"))
            {
                // Row 1 of buyer1's list is address 1002, whose region button shows its current
                // region before any change.
                Do(app, "tap listbox_address/1/button_edit");
                Assert.Equal("浙江省杭州市滨江区", ((Button)app.Phone.Find("button_region")).Content);
                // Indexes 2, 1 and 1 choose 广东省深圳市南山区, division 440305.
                Do(app, "tap button_region", "select locationItemListBox 2", "select locationItemListBox 1", "select locationItemListBox 1", "tap button_save");

                Assert.Equal(new[] { "张小花 浙江省杭州市西湖区 Visible", "张小花 广东省深圳市南山区 Collapsed" }, Rows(app));
                Assert.Equal("440305", app.Server.Store.Users["buyer1"].Addresses.Single(a => a.Id == "1002").Division);
            }
        }

        [Fact]
        public void SettingAnotherDefaultAndDeletingReloadTheList()
        {
            using (AppUnderTest app = OpenAddresses("buyer1", "test1234"))
            {
                // Makes row 1, address 1002 in 滨江区, the default, and the reloaded list then puts
                // it first, marked 默认.
                Do(app, "tap listbox_address/1/button_setdefault");
                Assert.Contains("默认地址设置成功", Toasts());
                Assert.Contains("  0: 张小花 | 13800000001 | 浙江省杭州市滨江区 | 江南大道 588 号 公司前台 | 默认", app.Phone.Show());
                Assert.Equal(new[] { "张小花 浙江省杭州市滨江区 Visible", "张小花 浙江省杭州市西湖区 Collapsed" }, Rows(app));

                // Row 1 is now the 西湖区 address, so deleting it leaves only 1002 on the server.
                Do(app, "tap listbox_address/1/button_delete");
                Assert.Contains("地址删除成功", Toasts());
                Assert.Equal(new[] { "张小花 浙江省杭州市滨江区 Visible" }, Rows(app));
                Assert.Equal("1002", app.Server.Store.Users["buyer1"].Addresses.Single().Id);
            }
        }

        [Fact]
        public void SavingChecksTheFieldsInOrderAndTheRegionNeedsADistrict()
        {
            using (AppUnderTest app = OpenAddresses("newbie", "start0000"))
            {
                app.Phone.Do("tap button_add");
                // Each step changes one field and taps save, and its toast names the check that
                // fails next, so the steps follow the order in which saving checks the fields. For
                // example, a one-character consignee fails the name format, a mobile starting with
                // 12 fails the number check, and a five-digit postcode fails the postcode format.
                var steps = new[]
                {
                    new[] { "tap button_save", "请填写收货人姓名" },
                    new[] { "type textbox_consignee 王", "收货人姓名格式不正确" },
                    new[] { "type textbox_consignee 王小明", "请输入手机号码" },
                    new[] { "type textbox_mobile 12912345678", "请填写正确的手机号码" },
                    new[] { "type textbox_mobile 13912345678", "请输入邮编" },
                    new[] { "type textbox_post 31000", "邮编格式不正确" },
                    new[] { "type textbox_post 310000", "请选择有效的省市区" },
                };
                foreach (string[] step in steps)
                {
                    Do(app, step[0], "tap button_save");
                    Assert.Contains(step[1], Toasts());
                }
                // Choosing only a province and confirming is refused, because the region needs a
                // complete combination.
                Do(app, "tap button_region", "select locationItemListBox 0", "tap 确定");
                Assert.Contains("请选择完整的省市区组合", Toasts());
                // Two more selections complete the region, so the detail address is the only field
                // still missing, and a detail of digits alone then fails its format.
                Do(app, "select locationItemListBox 0", "select locationItemListBox 0", "tap button_save");
                Assert.Contains("请输入收货人地址", Toasts());
                Do(app, "type textbox_detail 12345678", "tap button_save");
                Assert.Contains("地址格式不正确", Toasts());
                // None of the refused saves reached the server.
                Assert.Empty(app.Server.Store.Users["newbie"].Addresses);
            }
        }
    }
}
