using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DorviNix.MoControls;
using DorviNix.PhoneHost;
using DorviNix.ViewModels;
using DorviNix.Views;
using LanroVik.Controls;
using UIExtensionMethods;
using Xunit;

namespace DorviNix.Tests
{
    public class BannerThemeTests
    {
        /// <summary>
        /// The stand-in does not expand item templates: the row is built from the list's template, as
        /// the phone shows it, and its image-th picture is tapped.
        /// </summary>
        private static void TapImage(Phone phone, string list, int row, int image)
        {
            ListBox box = (ListBox)phone.Find(list);
            FrameworkElement shown = (FrameworkElement)box.ItemTemplate.LoadContent();
            shown.DataContext = box.Items[row];
            PhoneInput.Tap(shown.GetVisualDescendents<TBImage>(false).ElementAt(image));
            phone.Settle();
        }

        /// <summary>
        /// A pull past the list's edge: the stand-in has no gestures or templates, so the list's
        /// move-direction event is raised as its drag handlers raise it on release.
        /// </summary>
        private static void Pull(Phone phone, DirectionState direction)
        {
            object list = phone.Find("listbox_recommends");
            var raise = (System.EventHandler<MoveDirectionEventArgs>)typeof(MoRecordListBox)
                .GetField("OnMoveDirectiond", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
            raise(list, new MoveDirectionEventArgs(direction));
            phone.Settle();
        }

        [Fact]
        public void BannerOpensItsCampaignRowsAndAnImageTapOpensThatGood()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                app.Phone.Do("select panorama_main 1");
                app.Phone.Do("select listbox_banner 1");

                Assert.IsType<BannersPage>(app.Phone.Page);
                var rows = ((BannerPageViewModel)app.Phone.ViewModel).AllBannerListModel.BannerListModelCollection;
                Assert.Equal(new[] { null, "数码狂欢节 · 共4件" }, rows.Take(2).Select(r => r.CellOneText));
                Assert.Equal(new[] { "30007", "30008", "30009", "30020" }, rows.Skip(2).SelectMany(r => new[] { r.CellOneID, r.CellTwoID }));
                Assert.StartsWith(app.Server.Store.Seed.goods.First(g => g.id == "30020").title, rows[3].CellTwoText);

                TapImage(app.Phone, "BannersListBox", 3, 1);

                Assert.IsType<AuctionDetailView>(app.Phone.Page);
                Assert.Equal("30020", ((AuctionDetailViewModel)app.Phone.ViewModel).Params_AuctionId);
            }
        }

        [Fact]
        public void PullingPastTheBottomLoadsTheNextThemeAndTheLastSaysSo()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                app.Phone.Do("select listbox_recommend 1");
                Assert.Equal("热销榜", ((TextBlock)app.Phone.Find("textblock_title")).Text);

                Pull(app.Phone, DirectionState.Bottom);

                var theme = app.Server.Store.Seed.themes[2];
                Assert.Equal(theme.name, ((TextBlock)app.Phone.Find("textblock_title")).Text);
                var rows = ((RecommendsViewModel)app.Phone.ViewModel).AllRecommendListModel.RecommendListModelCollection;
                Assert.Equal(theme.goods, rows.SelectMany(r => new[] { r.ImgOneID, r.ImgTwoID, r.ImgThreeID }).Where(id => id != null).Select(id => id.Substring(id.IndexOf("::") + 2)));

                Pull(app.Phone, DirectionState.Bottom);

                Assert.Contains("[toast] 已经是最后一个主题了！", app.Output.ToString());
                Assert.Equal(theme.key, ((RecommendsViewModel)app.Phone.ViewModel).Param_Request_Url);
            }
        }

        [Fact]
        public void ThemeImageTapOpensItsGoodAndBackReturnsToThatTheme()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                app.Phone.Do("select listbox_recommend 2");

                TapImage(app.Phone, "listbox_recommends", 2, 2);

                Assert.Equal("30008", ((AuctionDetailViewModel)app.Phone.ViewModel).Params_AuctionId);
                app.Phone.Do("back");
                app.Phone.Do("back");
                Assert.Equal(app.Server.Store.Seed.themes[2].key, ((MainPageViewModel)app.Phone.ViewModel).Scroll_to_mainRecommendItemData.Json);
            }
        }
    }
}
