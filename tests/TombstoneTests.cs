/*
 * Drives the phone host through a search and into an auction detail, then deactivates the app
 * twice. The first time it resumes preserved, the second time tombstoned. Each time it checks
 * which page instance is shown, the view model state and the server's per-key search counts.
 */
using System.Windows;
using DorviNix.PhoneHost;
using DorviNix.ViewModels;
using DorviNix.Views;
using Xunit;

namespace DorviNix.Tests
{
    public class TombstoneTests
    {
        [Fact]
        public void ADetailResumedIsKeptWhenPreservedAndRebuiltFromItsStateWithoutASearchWhenTombstoned()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = app.Phone;
                phone.Do("tap button_search");
                phone.Do("type textbox_search 店");
                phone.Do("tap button_search");
                // Choosing the first popularity row must land on the detail page, or the cast
                // below throws.
                phone.Do("select tbpagelistbox_popularity 0");
                AuctionDetailView detail = (AuctionDetailView)phone.Page;
                string good = ((AuctionDetailViewModel)phone.ViewModel).Params_AuctionId;

                phone.Do("deactivate");
                phone.Do("activate preserved");
                // A preserved resume must reuse the exact page instance.
                Assert.Same(detail, phone.Page);
                Assert.False(((TMViewModelBase)phone.ViewModel).IsTombstone);

                phone.Do("deactivate");
                // as in the new process the phone starts, the library's tombstone flags come from isolated storage
                AppUnderTest.EmptyTombstoneFlags();
                phone.Do("activate tombstoned");
                // A tombstoned resume builds a new page. Its title still matches the server's
                // stored good, while the search count stays at 1.
                Assert.NotSame(detail, phone.Page);
                Assert.Equal(good, ((AuctionDetailViewModel)phone.ViewModel).Params_AuctionId);
                Assert.Equal(app.Server.Store.Goods[good].Title, PhoneInput.TextOf(phone.Find("textblock_title")));
                Assert.Equal(1, app.Server.Store.SearchCounts["店"]);

                // Going back rebuilds the search page for the same key, which runs the search once
                // more: the count reaches 2 and the list refills to 12 items.
                phone.Do("back");
                AuctionSearchViewModel search = (AuctionSearchViewModel)phone.ViewModel;
                Assert.Equal("店", search.InputSearchKey);
                Assert.Equal(12, search.AuctionSearhPopularityListModelCollection.ListItemCount);
                Assert.Equal(2, app.Server.Store.SearchCounts["店"]);
            }
        }
    }
}
