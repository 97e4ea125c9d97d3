/*
 * End-to-end xUnit tests drive the search feature through a Phone that runs text commands ("tap",
 * "type", "select", "scroll", "quit") against named controls. They then check the search view
 * model's list collections, the captured output and the current page. Each test starts its own
 * AppUnderTest and disposes it at the end, so no state carries across tests except the storage
 * directory passed on explicitly in the history test. Expected rows are mostly derived from the
 * server's Store, filtered with CatalogApi.Matches, so assertions follow the store's data. Toasts
 * are read from the output as text beginning "[toast]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using DorviNix.ApiServer;
using DorviNix.PhoneHost;
using DorviNix.ViewModels;
using DorviNix.Views;
using com.norvalia.belrivia;
using Xunit;

namespace DorviNix.Tests
{
    public class SearchTests
    {
        // "店" is in three shops' names: 17 goods, a first page of 12 and a next page of 5.
        private const string Keyword = "店";

        [Fact]
        public void KeywordSearchSortsEachPivotNextPageAddsTheRestAndAResultOpensItsDetail()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = OpenSearch(app, Keyword);
                AuctionSearchViewModel vm = (AuctionSearchViewModel)phone.ViewModel;
                // The reference set for every pivot below: the same 17 goods the server should
                // have matched for the keyword.
                List<Good> matching = app.Server.Store.GoodList.Where(g => CatalogApi.Matches(g, Keyword)).ToList();
                Assert.Contains("[toast] 共搜索到17条结果", app.Output.ToString());
                // The first page holds 12 rows, not all 17, until the list is scrolled.
                Assert.Equal(12, vm.AuctionSearhPopularityListModelCollection.ListItemCount);

                Good top = app.Server.Store.GoodOrFail(Rows(vm.AuctionSearhPopularityListModelCollection)[0].AuctionId);
                // The row text in phone.Show() begins with the index, the title and the price
                // formatted by Store.Money, so a change in that layout breaks this check.
                Assert.Contains("  0: " + top.Title + " | ￥" + Store.Money(top.Price) + " | ", phone.Show());
                phone.Do("scroll tbpagelistbox_popularity");
                // Both sides are sorted by id, so this proves the scroll appended exactly the
                // missing 5 goods without asserting their order.
                Assert.Equal(matching.Select(g => g.Id).OrderBy(id => id), Rows(vm.AuctionSearhPopularityListModelCollection).Select(r => r.AuctionId).OrderBy(id => id));

                phone.Do("select pivot_search 1");
                // Pivot 1 is the sales-volume list; MonthSales is text, parsed so that it can be
                // compared with the store's Sold counts in descending order.
                List<int> sales = Rows(vm.AuctionSearhVolumeListModelCollection).Select(r => int.Parse(r.MonthSales)).ToList();
                Assert.Equal(matching.Select(g => g.Sold).OrderByDescending(n => n).Take(12), sales);

                phone.Do("tap button_price");   // the price pivot's header: the tap selects the pivot
                // Prices are taken from the store by id (see Prices), so this checks the order of
                // the rows, not the price text shown.
                Assert.Equal(matching.Select(g => g.EffPrice).OrderByDescending(p => p).Take(12), Prices(app, vm.AuctionSearhPriceDescListModelCollection));
                Assert.Contains("tbpagelistbox_priceasc (TBPageListBox) collapsed", phone.Show());
                // A second tap on the same header flips the order to ascending and swaps which of
                // the two price lists is collapsed.
                phone.Do("tap button_price");
                Assert.Equal(PriceOrder.ASC, vm.TMPriceOrder);
                Assert.Equal(matching.Select(g => g.EffPrice).OrderBy(p => p).Take(12), Prices(app, vm.AuctionSearhPriceAscListModelCollection));
                Assert.Contains("tbpagelistbox_pricedesc (TBPageListBox) collapsed", phone.Show());

                // The id is read before selecting, so the detail page's parameter can be compared
                // against the row that was tapped.
                string first = Rows(vm.AuctionSearhPriceAscListModelCollection).First().AuctionId;
                phone.Do("select tbpagelistbox_priceasc 0");
                Assert.IsType<AuctionDetailView>(phone.Page);
                Assert.Equal(first, ((AuctionDetailViewModel)phone.ViewModel).Params_AuctionId);
            }
        }

        [Fact]
        public void AFailedSearchIsRetriedByScrollingAndOnlyTheNewAnswerIsShown()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // While this block is open, every request gets a busy failure, so the initial
                // search fails.
                using (new LoopbackServer(request => "{\"ret\":[\"FAIL_SYS_SERVICE_BUSY::服务器忙\"],\"data\":{}}"))
                {
                    OpenSearch(app, Keyword);
                }
                Assert.Contains("[toast] 服务器忙", app.Output.ToString());
                Assert.Contains("获取数据失败，点击重试", app.Phone.Show());
                // DORVINIX_API_BASE is set to the test server's URL before the retry, so the retry
                // can return the real 17 results.
                Environment.SetEnvironmentVariable("DORVINIX_API_BASE", app.Server.BaseUrl);
                // the toast has gone, so a toast shown again would show
                Assert.True(Deployment.Current.Dispatcher.RunUntil(() => Popup.OpenPopups.Count == 0, TimeSpan.FromSeconds(10)));
                // Output is marked here so that only toasts written by the retry are inspected
                // below.
                int shown = app.Output.ToString().Length;

                app.Phone.Do("scroll tbpagelistbox_popularity");

                Assert.Equal(12, ((AuctionSearchViewModel)app.Phone.ViewModel).AuctionSearhPopularityListModelCollection.ListItemCount);
                // Exactly one toast may follow the mark, so a second toast or a repeated busy
                // message from the retry fails this.
                Assert.Equal(new[] { "[toast] 共搜索到17条结果" }, app.Output.ToString().Substring(shown).Split('\n').Where(l => l.StartsWith("[toast]")));
            }
        }

        [Fact]
        public void FilterWithPriceAndLocationNarrowsEveryPivot()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = OpenSearch(app, Keyword);
                phone.Do("tap button_filter");
                phone.Do("type textbox_lowPrice 100");
                phone.Do("type textbox_highPrice 400");
                phone.Do("tap locationButton");
                Assert.IsType<SearchLocationChooseView>(phone.Page);
                Assert.Contains("(TBPerformanceLongListSelector): # | 所有地区 |", phone.Show());
                // The index counts rows across the selector's groups, not within one group.
                phone.Do("select longlistselector_city 10");   // after the # group's 5 and the a group's 2: 北京
                Assert.Equal("北京", ((System.Windows.Controls.TextBlock)phone.Find("locationLabel")).Text);
                phone.Do("tap button_ok");

                AuctionSearchViewModel vm = (AuctionSearchViewModel)phone.ViewModel;
                // The expected set applies all three filters, with both price bounds inclusive, so
                // a good priced exactly 100 or 400 must appear.
                IEnumerable<string> expected = app.Server.Store.GoodList
                    .Where(g => CatalogApi.Matches(g, Keyword) && g.Seed.loc.Contains("北京") && g.EffPrice >= 100 && g.EffPrice <= 400)
                    .Select(g => g.Id).OrderBy(id => id).ToList();
                Assert.Equal(expected, Rows(vm.AuctionSearhPopularityListModelCollection).Select(r => r.AuctionId).OrderBy(id => id));
                phone.Do("select pivot_search 1");
                // The volume pivot must be filtered the same way, not only the pivot that was
                // visible when the filter was applied.
                Assert.Equal(expected, Rows(vm.AuctionSearhVolumeListModelCollection).Select(r => r.AuctionId).OrderBy(id => id));
            }
        }

        [Fact]
        public void AnEmptyKeywordIsRejectedAndSendsNothing()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // No keyword is typed, so the tap below submits an empty search box.
                Phone phone = OpenSearch(app, null);
                phone.Do("tap button_search");

                Assert.Contains("[toast] 请输入搜索关键字！", app.Output.ToString());
                Assert.Equal(0, ((AuctionSearchViewModel)phone.ViewModel).AuctionSearhPopularityListModelCollection.ListItemCount);
                // A rejected search must leave no history entry either.
                Assert.Empty(((AuctionSearchViewModel)phone.ViewModel).AuctionSearchHistoryModelCollection);
            }
        }

        [Fact]
        public void FilterPricesAreCheckedBeforeGoingBack()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = OpenSearch(app, null);
                phone.Do("tap button_filter");
                // Each case holds the low-price text, the high-price text and the one toast
                // expected; 3000000000 is above int.MaxValue (2147483647) and is rejected in
                // either box.
                var cases = new[]
                {
                    new[] { "1a", "", "最低价格输入不合法！" },
                    new[] { "", "100", "请输入最低值" },
                    new[] { "x", "y", "最低价格和最高价格输入不合法！" },
                    new[] { "x", "100", "最低价格输入不合法！" },
                    new[] { "10", "9.5", "最高价格输入不合法！" },
                    new[] { "3000000000", "", "最低价格输入不合法！" },
                    new[] { "100", "3000000000", "最高价格输入不合法！" },
                    new[] { "300", "100", "最低价格不能大于最高价格的值！" },
                };
                foreach (string[] c in cases)
                {
                    phone.Do("type textbox_lowPrice " + c[0]);
                    phone.Do("type textbox_highPrice " + c[1]);
                    // The mark plus Trim means the tap must write exactly this one toast and
                    // nothing else.
                    int shown = app.Output.ToString().Length;
                    phone.Do("tap button_ok");
                    Assert.Equal("[toast] " + c[2], app.Output.ToString().Substring(shown).Trim());
                    Assert.IsType<AuctionFilterView>(phone.Page);
                }
                // The high box still holds "100" from the last case, so 100 to 100 passes and the
                // page goes back.
                phone.Do("type textbox_lowPrice 100");
                phone.Do("tap button_ok");
                Assert.IsType<AuctionSearchView>(phone.Page);
            }
        }

        [Fact]
        public void TypingAPrefixShowsSuggestionsAndPickingOneSearchesIt()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = OpenSearch(app, null);
                // Typing alone, with no tap, is expected to fill the suggestion list.
                phone.Do("type textbox_search 蓝牙");

                AuctionSearchViewModel vm = (AuctionSearchViewModel)phone.ViewModel;
                List<SearchSuggestionItem> suggestions = vm.TMAuctionSearchSuggestionModel.AuctionSearchSuggestionCollection.ToList();
                Assert.Equal("蓝牙耳机", suggestions[0].KeyWord);
                Assert.All(suggestions, s => Assert.Contains("蓝牙", s.KeyWord));
                // Each suggestion's Count is text and must equal the store's own match count for
                // that keyword.
                Assert.All(suggestions, s => Assert.Equal(app.Server.Store.GoodList.Count(g => CatalogApi.Matches(g, s.KeyWord)).ToString(), s.Count));

                phone.Do("select listbox_searchSuggestion 0");
                Assert.Equal("蓝牙耳机", vm.InputSearchKey);
                Assert.Equal(new[] { "30008" }, Rows(vm.AuctionSearhPopularityListModelCollection).Select(r => r.AuctionId));
            }
        }

        [Fact]
        public void AfterASearchTypingFetchesSuggestionsAgainAndAHistoryEntryOrASuggestionSearchesItsKeyword()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Phone phone = OpenSearch(app, "蓝牙");
                phone.Do("type textbox_search 台灯");
                phone.Do("tap button_search");
                // After a search the history list is collapsed, even though it holds entries.
                Assert.Contains("listbox_searchRecordHistory (ListBox) collapsed", phone.Show());

                AuctionSearchViewModel vm = (AuctionSearchViewModel)phone.ViewModel;
                phone.Do("type textbox_search 茶");
                Assert.Equal("茶叶", vm.TMAuctionSearchSuggestionModel.AuctionSearchSuggestionCollection.First().KeyWord);
                int shown = app.Output.ToString().Length;
                phone.Do("select listbox_searchRecordHistory 1");   // 蓝牙, before 台灯
                // Trim with equality requires the history tap to produce a single toast.
                Assert.Equal("[toast] 共搜索到2条结果", app.Output.ToString().Substring(shown).Trim());
                Assert.Equal(new[] { "30008", "30009" }, Rows(vm.AuctionSearhPopularityListModelCollection).Select(r => r.AuctionId).OrderBy(id => id));

                phone.Do("type textbox_search 茶");
                phone.Do("select listbox_searchSuggestion 0");
                // Contains is used because the mark from before the history tap also covers that
                // tap's toast.
                Assert.Contains("[toast] 共搜索到1条结果", app.Output.ToString().Substring(shown));
                Assert.Equal(new[] { "30015" }, Rows(vm.AuctionSearhPopularityListModelCollection).Select(r => r.AuctionId));
            }
        }

        [Fact]
        public void HistoryKeepsTheTenNewestFirstAndSurvivesARestartAsDoesClearingIt()
        {
            string storage;
            // Eleven searches 词1 to 词11 are made; Range(2, 10) reversed gives 词11 down to 词2, so
            // the oldest, 词1, is the one dropped.
            string[] expected = Enumerable.Range(2, 10).Reverse().Select(i => "词" + i).ToArray();
            using (AppUnderTest app = AppUnderTest.Start())
            {
                storage = app.StorageDir;
                Phone phone = OpenSearch(app, null);
                for (int i = 1; i <= 11; i++)
                {
                    phone.Do("type textbox_search 词" + i);
                    phone.Do("tap button_search");
                }
                Assert.Equal(expected, History(phone));
                phone.Do("quit");
            }
            // Passing the first run's StorageDir lets the second run start from the same stored
            // history.
            using (AppUnderTest app = AppUnderTest.Start(storage))
            {
                Phone phone = OpenSearch(app, null);
                Assert.Equal(expected, History(phone));
                phone.Do("tap button_clear");
                Assert.Empty(History(phone));
                phone.Do("quit");
            }
            using (AppUnderTest app = AppUnderTest.Start(storage))
            {
                // A third run on the same storage checks that the clearing was kept, not only the
                // list.
                Assert.Empty(History(OpenSearch(app, null)));
            }
        }

        // ---- helpers

        /// <summary>From the main page to the search page; with a keyword, it is searched.</summary>
        private static Phone OpenSearch(AppUnderTest app, string keyword)
        {
            Phone phone = app.Phone;
            // button_search on the main page opens the search page; the same name on the search
            // page submits the typed keyword.
            phone.Do("tap button_search");
            Assert.IsType<AuctionSearchView>(phone.Page);
            if (keyword != null)
            {
                phone.Do("type textbox_search " + keyword);
                phone.Do("tap button_search");
            }
            return phone;
        }

        private static List<AuctionSearchItemData> Rows(LanroVik.ViewModels.TBPageListBoxModel model)
        {
            // Reads ListItemCount rows through the model's indexer and casts each to
            // AuctionSearchItemData; a row of another type throws.
            return Enumerable.Range(0, model.ListItemCount).Select(i => (AuctionSearchItemData)model[i]).ToList();
        }

        private static IEnumerable<decimal> Prices(AppUnderTest app, LanroVik.ViewModels.TBPageListBoxModel model)
        {
            // Prices come from the store's goods by id via GoodOrFail, not from the row text, and
            // the list is materialised at once.
            return Rows(model).Select(r => app.Server.Store.GoodOrFail(r.AuctionId).EffPrice).ToList();
        }

        private static IEnumerable<string> History(Phone phone)
        {
            // Reads the history list box's items as strings, in the order displayed, newest first.
            return ((System.Windows.Controls.ListBox)phone.Find("listbox_searchRecordHistory")).Items.Cast<string>().ToList();
        }
    }
}
