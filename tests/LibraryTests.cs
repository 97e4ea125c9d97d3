using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using com.norvalia.belrivia;
using com.norvalia.common;
using LanroVik;
using LanroVik.Controls;
using LanroVik.MVVM;
using LanroVik.Navigation;
using LanroVik.ViewModels;
using Microsoft.Phone.Controls;
using Xunit;

namespace DorviNix.Tests
{
    /// <summary>
    /// The page/MVVM library as the app uses it, on the phone stand-in: pages found by page type,
    /// view models that navigate, and a page list fed by a data model.
    /// </summary>
    [Collection("phone")]
    public class LibraryTests
    {
        [Fact]
        public void NavigatingByPageTypeHandsTheParametersToTheNextPagesViewModel()
        {
            PhoneApplicationFrame frame = StartOnPage("A");
            var parameters = new Dictionary<string, object> { { "auctionId", "1001" } };

            // The parameters travel with the page type, not in the URL, and arrive in the next
            // view model's context.
            ViewModelOf(frame).NavigationService.RequestNavigationWithParam(new LibraryPageType("B"), parameters);
            Pump(() => frame.Content is LibraryPageB);

            RecordingViewModel next = ViewModelOf(frame);
            // The page's data context is the view model from its own "ViewModel" resource.
            Assert.Same(next, ((CalleVikPage)frame.Content).DataContext);
            Assert.Equal(NavigationMode.New, next.LastMode);
            Assert.Equal("/LibraryTests/PageA.xaml", next.LastContext.FromPage);
            Assert.Equal("1001", next.LastContext.Parameters["auctionId"]);

            // A visual state requested through the view model reaches the page's
            // VisualStateManager.
            next.GoToVisualState("Ready", false);
            Pump(() => VisualStateManager.GetLastRequestedState((Control)frame.Content) == "Ready");
        }

        [Fact]
        public void NavigateReplaceGoesBackToThePageInTheBackStackAndDropsThePagesAbove()
        {
            PhoneApplicationFrame frame = StartOnPage("A");
            object pageA = frame.Content;
            ViewModelOf(frame).NavigationService.RequestNavigation(new LibraryPageType("B"));
            Pump(() => frame.Content is LibraryPageB);
            ViewModelOf(frame).NavigationService.RequestNavigation(new LibraryPageType("C"));
            Pump(() => frame.Content is LibraryPageC);

            // Going "to" A while A is in the back stack returns to that same page instance and
            // drops B and C. It counts as a back navigation that still carries the parameters.
            ViewModelOf(frame).NavigationService.RequestNavigationReplaceWithParam(new LibraryPageType("A"), new Dictionary<string, object> { { "from", "C" } });
            Pump(() => frame.Content is LibraryPageA);

            Assert.Same(pageA, frame.Content);
            Assert.Empty(frame.BackStack);
            Assert.Equal(NavigationMode.Back, ViewModelOf(frame).LastMode);
            Assert.Equal("C", ViewModelOf(frame).LastContext.Parameters["from"]);
        }

        [Fact]
        public void GoBackWithParametersHandsThemToThePreviousPagesViewModel()
        {
            PhoneApplicationFrame frame = StartOnPage("A");
            object pageA = frame.Content;
            ViewModelOf(frame).NavigationService.RequestNavigation(new LibraryPageType("B"));
            Pump(() => frame.Content is LibraryPageB);

            // Going back with parameters delivers them to page A's view model, which records a
            // Back navigation.
            ViewModelOf(frame).NavigationService.GoBackWithParam(new Dictionary<string, object> { { "picked", 2 } });
            Pump(() => frame.Content == pageA);

            Assert.Empty(frame.BackStack);
            Assert.Equal(NavigationMode.Back, ViewModelOf(frame).LastMode);
            Assert.Equal(2, ViewModelOf(frame).LastContext.Parameters["picked"]);
        }

        [Fact]
        public void PageListLoadsTheFirstPageThenTheNextUntilThereIsNoMoreData()
        {
            // Five items in pages of two load as 2, then 4, then 5 and no more.
            var data = new ScriptedDataModel(5);
            ListHolder holder = BindList(data);
            TBPageListBoxModel model = holder.Items;

            model.FirstFetchData();
            Pump(() => model.Status == TBPageListBoxModelStatus.FinishedAddListItems);
            Assert.Equal(new[] { "item 0", "item 1" }, Titles(holder.List));
            // After the rows comes the more-info item, the row that shows the list's state.
            Assert.Same(model.MoreInfoItem, holder.List.Items[2]);

            // Asking for more succeeds while data remains, and appends the next page to the same
            // list.
            Assert.True(model.TryGoToStatus(TBPageListBoxModelStatus.WaitToFetchMore));
            Pump(() => model.ListItemCount == 4 && model.Status == TBPageListBoxModelStatus.FinishedAddListItems);
            Assert.Equal(new[] { "item 0", "item 1", "item 2", "item 3" }, Titles(holder.List));

            Assert.True(model.TryGoToStatus(TBPageListBoxModelStatus.WaitToFetchMore));
            Pump(() => model.Status == TBPageListBoxModelStatus.NoMoreData);
            Assert.Equal(5, Titles(holder.List).Length);
            Assert.Equal("没有更多结果", model.MoreInfoItem.MoreInfo);
            // With all five items loaded, fetching more is refused.
            Assert.False(model.TryGoToStatus(TBPageListBoxModelStatus.WaitToFetchMore));
        }

        [Fact]
        public void PageListShowsAnErrorPageAndLoadsOnRetry()
        {
            // Only the first answer fails, so the retry gets the first page.
            var data = new ScriptedDataModel(3) { FailNextAnswer = true };
            ListHolder holder = BindList(data);
            TBPageListBoxModel model = holder.Items;

            model.FirstFetchData();
            Pump(() => model.Status == TBPageListBoxModelStatus.GetDataError);
            // A failed first page adds no rows, only the more-info item with the retry text.
            Assert.Empty(Titles(holder.List));
            Assert.Equal("获取数据失败，点击重试", model.MoreInfoItem.MoreInfo);

            Assert.True(model.TryGoToStatus(TBPageListBoxModelStatus.WaitToFetchMore));
            Pump(() => model.Status == TBPageListBoxModelStatus.FinishedAddListItems);
            Assert.Equal(new[] { "item 0", "item 1" }, Titles(holder.List));
        }

        // ---- the app's side, as small as the library lets it be

        private static void Pump(Func<bool> condition)
        {
            // Fails the test if the condition is still false after 10 seconds of pumping.
            Assert.True(Deployment.Current.Dispatcher.RunUntil(condition, TimeSpan.FromSeconds(10)));
        }

        /// <summary>
        /// A fresh application whose root frame shows the given test page, its page types
        /// registered the way the app registers its own (a locator given to TBApp).
        /// </summary>
        private static PhoneApplicationFrame StartOnPage(string name)
        {
            // The dispatcher is bound to the test thread, so pumping runs the page's work on this
            // thread.
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            foreach (var page in LibraryPageLocator.Pages)
            {
                // Each page class is registered under its URL, from the same table that
                // RegisterAll uses for the names.
                PageRegistry.Register(page.Value, page.Key);
            }
            TBApp.GetInstance().PageLocator = new LibraryPageLocator();
            var app = new Application();
            var frame = new PhoneApplicationFrame();
            app.RootVisual = frame;
            // The start URL comes from the page mapping, so this also checks that page type "A"
            // resolves.
            frame.Navigate(new Uri(PageMapping.GetInstance().GetUrl(new LibraryPageType(name)), UriKind.Relative));
            // The start is ready once the page is built and has taken its view model as data
            // context.
            Pump(() => frame.Content is CalleVikPage && ((CalleVikPage)frame.Content).DataContext != null);
            return frame;
        }

        private static RecordingViewModel ViewModelOf(PhoneApplicationFrame frame)
        {
            // The cast means a page with a different view model fails here.
            return (RecordingViewModel)((CalleVikPage)frame.Content).DataContext;
        }

        private static ListHolder BindList(ScriptedDataModel data)
        {
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            var holder = new ListHolder { Items = new LibraryListModel(data) };
            // The pages of two seen in the list tests come from this PageSize.
            holder.List = new TBPageListBox { PageSize = 2, DataContext = holder };
            holder.List.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            return holder;
        }

        private static string[] Titles(TBPageListBox list)
        {
            // Leaves out the more-info row, so only loaded items count.
            return list.Items.OfType<LibraryRow>().Where(r => !r.isMoreInfoItem).Select(r => r.Title).ToArray();
        }

        /// <summary>
        /// Serves as the list's data context, so the binding to "Items" finds the model.
        /// </summary>
        public class ListHolder
        {
            public LibraryListModel Items { get; set; }
            public TBPageListBox List { get; set; }
        }
    }

    public class LibraryPageType : IPageType
    {
        private readonly string name;

        public LibraryPageType(string name)
        {
            this.name = name;
        }

        /// <summary>Like the app's PageType: equal by name, while Equals(object) stays by reference.</summary>
        public bool Equals(IPageType other)
        {
            // Any other IPageType, or null, is not equal.
            var type = other as LibraryPageType;
            return type != null && type.name == name;
        }

        public override int GetHashCode()
        {
            // Hashes the name, so equal names hash alike.
            return name.GetHashCode();
        }
    }

    public class LibraryPageLocator : IPageLocator
    {
        /// <summary>
        /// Maps each page class to its URL. StartOnPage reads it for the registry and RegisterAll
        /// for the names.
        /// </summary>
        public static readonly Dictionary<Type, string> Pages = new Dictionary<Type, string>
        {
            { typeof(LibraryPageA), "/LibraryTests/PageA.xaml" },
            { typeof(LibraryPageB), "/LibraryTests/PageB.xaml" },
            { typeof(LibraryPageC), "/LibraryTests/PageC.xaml" },
        };

        public void RegisterAll(PageMapping pageMapping)
        {
            // Ties page types A, B and C to these URLs, so navigating by LibraryPageType("B")
            // lands on PageB.xaml.
            pageMapping.RegisterPage(new LibraryPageType("A"), Pages[typeof(LibraryPageA)]);
            pageMapping.RegisterPage(new LibraryPageType("B"), Pages[typeof(LibraryPageB)]);
            pageMapping.RegisterPage(new LibraryPageType("C"), Pages[typeof(LibraryPageC)]);
        }
    }

    /// <summary>A page as the XAML would make it: its view model declared as the "ViewModel" resource.</summary>
    public class LibraryPage : CalleVikPage
    {
        public LibraryPage()
        {
            // Each page instance gets its own view model.
            Resources["ViewModel"] = new RecordingViewModel();
        }
    }

    public class LibraryPageA : LibraryPage { }

    public class LibraryPageB : LibraryPage { }

    public class LibraryPageC : LibraryPage { }

    public class RecordingViewModel : CalleVikViewModel
    {
        public TBNavigationContext LastContext { get; private set; }
        public NavigationMode LastMode { get; private set; }

        /// <summary>
        /// Keeps only the latest navigation, overwriting the previous one.
        /// </summary>
        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            LastContext = context;
            LastMode = mode;
        }
    }

    public class LibraryRow : TBPageListItemData
    {
        public LibraryRow(int index) : base(index) { }
        public string Title { get; set; }
    }

    public class LibraryListModel : TBPageListBoxModel
    {
        public LibraryListModel(IPageDataModel data)
        {
            SetPageDataModel(data);
        }

        public override TBListItemData CreateListItemData(int index)
        {
            // Makes one row per index. Its title is filled in by InitListItemData from the data
            // model's string.
            return new LibraryRow(index);
        }

        public override void InitListItemData(TBListItemData listItemData, object data)
        {
            ((LibraryRow)listItemData).Title = (string)data;
        }
    }

    /// <summary>
    /// A data model answering like the SDK's providers: the call returns at once (request sent)
    /// and the page arrives later from another thread through HandleTBEvent.
    /// </summary>
    public class ScriptedDataModel : IPageDataModel
    {
        /// <summary>
        /// The number of items there are in all.
        /// </summary>
        private readonly int total;
        /// <summary>
        /// The items loaded so far, grown by one page per answer and cleared on refresh.
        /// </summary>
        private readonly List<object> source = new List<object>();
        /// <summary>
        /// Set by RefreshData and used by every later FetchMore.
        /// </summary>
        private int pageSize;

        public ScriptedDataModel(int total)
        {
            this.total = total;
        }

        public bool FailNextAnswer { get; set; }

        public event EventHandler<TBEventArgs> HandleTBEvent;

        /// <summary>
        /// Behaves the same as a refresh: it asks for the first page again.
        /// </summary>
        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            return RefreshData(pageSize, context);
        }

        /// <summary>
        /// Starts over by clearing the loaded items and asking for the first page.
        /// </summary>
        public TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            this.pageSize = pageSize;
            source.Clear();
            return FetchMore(context);
        }

        public TbResultCode FetchMore(object context = null)
        {
            // Taking and resetting the flag here means only one answer fails.
            bool fail = FailNextAnswer;
            FailNextAnswer = false;
            // The page is built and announced on a thread-pool thread, after the calling method
            // has already returned.
            Task.Run(() =>
            {
                var e = new TBEventArgs(0) { m_Result = fail ? TbResultCode.TBR_REQ_EXCEPTION_FAIL : TbResultCode.TBR_SUCCESS, m_Context = context };
                if (!fail)
                {
                    // Appends at most one page and stops at total. With 4 of 5 loaded and pages of
                    // 2, end is min(5, 6) = 5, so only item 4 is added.
                    int end = Math.Min(total, source.Count + pageSize);
                    for (int i = source.Count; i < end; i++)
                    {
                        source.Add("item " + i);
                    }
                }
                // A failed answer leaves source unchanged, so the retry asks for the same page
                // again.
                HandleTBEvent(this, e);
            });
            // Tells the caller the request is under way; the result comes only through
            // HandleTBEvent.
            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        public int GetTotalItemsCount()
        {
            return total;
        }

        public bool HasMoreData()
        {
            // Stays true until all total items are loaded.
            return source.Count < total;
        }

        public List<object> GetSourceList()
        {
            // Returns the live list, so later appends show through.
            return source;
        }
    }
}
