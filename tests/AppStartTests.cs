/*
 * Checks the app right after start. It opens on the main page, and leaving by back raises a
 * two-button dialog and keeps the search history. The main page's lists match what the test server
 * was seeded with.
 */
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using com.norvalia.common;
using DorviNix.ViewModels;
using Xunit;

namespace DorviNix.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void AppStartsOnTheMainPageAndBackLeavesItSavingTheSearchHistory()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Assert.IsType<MainPage>(app.Phone.Page);
                Assert.IsType<MainPageViewModel>(app.Phone.ViewModel);
                // The keyword goes straight into the history model without a search being typed.
                AuctionSearchHistoryModel.InsertKeywordToSearchHistoryList("连衣裙");

                // The test expects Do to give false for this back, the one that leaves the app.
                Assert.False(app.Phone.Do("back"));

                Assert.Equal(2, PhoneDialogs.History.Last().Buttons.Count);
                IsolatedStorageSettings.Reset();
                Assert.Contains("连衣裙", IsolatedStorageHelper.GetKeyValue<ObservableCollection<string>>("History_SearchInput_Record"));
            }
        }

        [Fact]
        public void MainPageShowsTheServersRecommendationsBannersAndCategories()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                app.Phone.Do("select panorama_main 1");
                app.Phone.Do("select panorama_main 2");

                MainPageViewModel vm = (MainPageViewModel)app.Phone.ViewModel;
                var seed = app.Server.Store.Seed;
                Assert.Equal(seed.themes.Select(t => t.name), vm.MainRecommendListModel.MainRecommendListModelCollection.Select(r => r.Name));
                // Banners with an empty key are not listed by the app, so the seed is filtered the
                // same way.
                Assert.Equal(seed.banners.Where(b => b.key.Length > 0).Select(b => b.image), vm.MainBannerListModel.MainBannerListModelCollection.Select(b => b.PicUrl));
                Assert.Equal(seed.categories.Select(c => c.title), vm.MainCategoryListModel.MainCategoryListModelCollection.Select(c => c.Title));
                // Row 1 of the category pane shows its title, then the names of its sub-categories
                // separated by spaces.
                Assert.Contains("  1: " + seed.categories[1].title + " | " + string.Join(" ", seed.categories[1].subs.Select(s => s.name)), app.Phone.Show());
            }
        }
    }
}
