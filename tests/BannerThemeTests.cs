/*
 * Follows the main page's banners and recommended themes into their pages. It checks rows,
 * pictures and where image taps lead against the test server's seed. Pictures are counted in the
 * Show printout by their picture=1x1 mark, and view models are read to compare ids.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using DorviNix.ViewModels;
using DorviNix.Views;
using Xunit;

namespace DorviNix.Tests
{
    public class BannerThemeTests
    {
        [Fact]
        public void BannerOpensItsCampaignRowsAndAnImageTapOpensThatGood()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                app.Phone.Do("select panorama_main 1");
                // Every banner shows its picture once the banner pane is selected, so the count of
                // picture marks on banner images equals the item count.
                Assert.Equal(((ItemsControl)app.Phone.Find("listbox_banner")).Items.Count, Regex.Matches(app.Phone.Show(), "tbimage_banner \\(TBImage\\) picture=1x1").Count);
                app.Phone.Do("select listbox_banner 1");

                Assert.IsType<BannersPage>(app.Phone.Page);
                var rows = ((BannerPageViewModel)app.Phone.ViewModel).AllBannerListModel.BannerListModelCollection;
                // Row 0 has no cell text, and row 1 is the campaign heading with its count of four
                // goods. The goods start at row 2, two to a row, so 30007 and 30008 fill row 2 and
                // 30009 and 30020 fill row 3.
                Assert.Equal(new[] { null, "数码狂欢节 · 共4件" }, rows.Take(2).Select(r => r.CellOneText));
                Assert.Equal(new[] { "30007", "30008", "30009", "30020" }, rows.Skip(2).SelectMany(r => new[] { r.CellOneID, r.CellTwoID }));
                Assert.StartsWith(app.Server.Store.Seed.goods.First(g => g.id == "30020").title, rows[3].CellTwoText);
                Assert.DoesNotContain("picture=", app.Phone.Show());
                app.Phone.Do("scroll BannersListBox");   // the rows came after the page loaded: they show their pictures once the list comes to rest
                // After the scroll, each non-empty image URL in the rows shows as one picture.
                Assert.Equal(rows.Sum(r => (string.IsNullOrEmpty(r.CellOneImgURL) ? 0 : 1) + (string.IsNullOrEmpty(r.CellTwoImgURL) ? 0 : 1)), Regex.Matches(app.Phone.Show(), "picture=1x1").Count);

                // Row 3's second image is good 30020, as traced above, so its detail page opens
                // with that id.
                app.Phone.Do("tap BannersListBox/3/tbimage_two");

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

                // Pulling past the bottom loads the following theme, themes[2], in place of the
                // current one.
                app.Phone.Do("pull listbox_recommends bottom");

                var theme = app.Server.Store.Seed.themes[2];
                Assert.Equal(theme.name, ((TextBlock)app.Phone.Find("textblock_title")).Text);
                var rows = ((RecommendsViewModel)app.Phone.ViewModel).AllRecommendListModel.RecommendListModelCollection;
                // Each image id has a prefix ending in "::". The parts after it, read across rows
                // three at a time with empty cells skipped, must give the theme's goods in order.
                Assert.Equal(theme.goods, rows.SelectMany(r => new[] { r.ImgOneID, r.ImgTwoID, r.ImgThreeID }).Where(id => id != null).Select(id => id.Substring(id.IndexOf("::") + 2)));
                Assert.Equal(theme.goods.Count, Regex.Matches(app.Phone.Show(), "picture=1x1").Count);

                // themes[2] is expected to be the last theme, so a second pull only prints the
                // toast to Output, and the request URL stays that theme's key.
                app.Phone.Do("pull listbox_recommends bottom");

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

                // Row 2's third image in theme 2 is good 30008.
                app.Phone.Do("tap listbox_recommends/2/tbimage_three");

                Assert.Equal("30008", ((AuctionDetailViewModel)app.Phone.ViewModel).Params_AuctionId);
                // Two backs lead to the main page, which keeps theme 2's key as the item to scroll
                // to and shows its recommendation list scrolled to index 2.
                app.Phone.Do("back");
                app.Phone.Do("back");
                Assert.Equal(app.Server.Store.Seed.themes[2].key, ((MainPageViewModel)app.Phone.ViewModel).Scroll_to_mainRecommendItemData.Json);
                Assert.Contains("listbox_recommend (ListBox) items=3 scrolled to 2", app.Phone.Show());
            }
        }
    }
}
