/*
 * Checks the category tiles on the main page. A tile opens the category page, which lists the seed
 * data's sub-categories, and picking one starts a search limited to that sub-category. With the
 * server down, a tile shows a network toast instead, until a refresh with the server back.
 */
using System.Linq;
using DorviNix.ApiServer;
using DorviNix.PhoneHost;
using DorviNix.ViewModels;
using DorviNix.Views;
using Xunit;

namespace DorviNix.Tests
{
    public class CategoryTests
    {
        [Fact]
        public void ATilesSubCategorySearchesOnlyThatSubCategorysGoods()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = app.Phone;
                Category digital = app.Server.Store.Seed.categories.Single(c => c.title == "手机数码");
                phone.Do("select panorama_main 2");
                // The tile is opened, left by back and opened again, so the checks below run on a
                // second visit.
                phone.Do("tap listbox_categorytile/4");   // the fifth tile: 手机数码
                Assert.IsType<CategoryPage>(phone.Page);
                phone.Do("back");
                phone.Do("tap listbox_categorytile/4");
                Assert.IsType<CategoryPage>(phone.Page);
                Assert.Equal("手机数码", ((System.Windows.Controls.TextBlock)phone.Find("PageTitle")).Text);
                // The sub-category names must match the seed's names, in the same order.
                Assert.Equal(digital.subs.Select(s => s.name), ((CategoryViewModel)phone.ViewModel).SubCategories.Select(s => s.Name));
                Assert.Contains("  1: " + digital.subs[1].name, phone.Show());

                phone.Do("select SubCategoryListBox 0");
                Assert.IsType<AuctionSearchView>(phone.Page);
                AuctionSearchViewModel vm = (AuctionSearchViewModel)phone.ViewModel;
                Assert.Contains("textbox_search (MoHintTextBox): 继续在 手机 分类下搜索", phone.Show());
                var model = vm.AuctionSearhPopularityListModelCollection;
                // Both sides are sorted by id, so the search may return the goods in any order but
                // must return exactly that sub-category's goods.
                Assert.Equal(app.Server.Store.GoodList.Where(g => g.Sub.id == digital.subs[0].id).Select(g => g.Id).OrderBy(id => id),
                    Enumerable.Range(0, model.ListItemCount).Select(i => ((AuctionSearchItemData)model[i]).AuctionId).OrderBy(id => id));
            }
        }

        [Fact]
        public void ATileTappedWithoutTheCategoriesSaysTheNetworkIsUnavailableAndWorksAfterARefresh()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // With the server stopped, the tile tap stays on the main page.
                app.Server.Stop();
                app.Phone.Do("select panorama_main 2");
                app.Phone.Do("tap listbox_categorytile/4");
                Assert.IsType<MainPage>(app.Phone.Page);
                Assert.Contains("[toast] 网络链接不可用，请刷新重试。", app.Output.ToString());
                // A new server on the same port lets the app reach it again, and it is stopped
                // when the block ends.
                using (ShopServer.Start(app.Server.Port))
                {
                    app.Phone.Do("tap button_refresh");
                    app.Phone.Do("tap listbox_categorytile/4");
                    Assert.IsType<CategoryPage>(app.Phone.Page);
                }
            }
        }
    }
}
