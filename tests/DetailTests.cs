/*
 * Opens good 30003 from the first banner and checks its detail page. Its fields, seller scores,
 * properties and comments are compared against the server's store. The tests also cover the like
 * list, commands that wait for the detail, and the picture and description pages. OpenFromBanner
 * is the common way in; the other helpers read controls, open popups and comment rows.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.norvalia.common;
using DorviNix.ApiServer;
using DorviNix.ViewModels;
using DorviNix.Views;
using Microsoft.Phone.Controls;
using Xunit;

namespace DorviNix.Tests
{
    public class DetailTests
    {
        /// <summary>The user opens the spring campaign's banner, then taps its first good (30003) in the row the phone shows.</summary>
        private static void OpenFromBanner(AppUnderTest app, bool bannerShown = false)
        {
            // Callers that have already opened the banner pass true, so only the tap on the good
            // is left.
            if (!bannerShown)
            {
                app.Phone.Do("select panorama_main 1");
                app.Phone.Do("select listbox_banner 0");
            }
            app.Phone.Do("tap BannersListBox/2/tbimage_one");
        }

        /// <summary>Opens a page the way the view models do (TryGoToTargetPage's RequestNavigationWithParam).</summary>
        private static void Open(AppUnderTest app, string page)
        {
            ((TMViewModelBase)app.Phone.ViewModel).NavigationService.RequestNavigationWithParam(PageType.Get(page), null);
            // Waits for the navigation to finish before the caller looks at the page.
            app.Phone.Settle();
        }

        /// <summary>The texts of the popups up now: a toast still up shows a newer message in place.</summary>
        private static IEnumerable<string> Shown() { return Popup.OpenPopups.Select(p => PhoneInput.TextOf(p.Child)); }

        private static string Text(AppUnderTest app, string name) { return PhoneInput.TextOf(app.Phone.Find(name)); }

        private static List<AuctionCommentItemData> Comments(AppUnderTest app)
        {
            // Only items with a nick count, so rows of other kinds in the list are left out.
            return ((ItemsControl)app.Phone.Find("listbox_comments")).Items.OfType<AuctionCommentItemData>().Where(c => c.Nick != null).ToList();
        }

        [Fact]
        public void AGoodsDetailShowsItsDataAndTheFirstPageOfComments()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                Good g = app.Server.Store.Goods["30003"];
                OpenFromBanner(app);

                Assert.Equal(g.Title, Text(app, "textblock_title"));
                // Texts are trimmed before comparing. The sold count comes from the store; the
                // other values are fixed for 30003.
                Assert.Equal(new[] { "168.00", "限时折扣", "128.00", "快递 10.00元 EMS 20.00元 平邮 8.00元", g.Sold.ToString() },
                    new[] { "textblock_price", "textblock_promname", "textblock_promprice", "textblock_postfee", "textblock_monthsales" }.Select(n => Text(app, n).Trim()));
                UIElement properties = (UIElement)app.Phone.Find("listbox_properties");
                // The properties list is present but hidden by opacity 0 until the button shows
                // it, which also changes the button's text.
                Assert.Equal(0, properties.Opacity);
                app.Phone.Do("tap button_properties");
                Assert.Equal(1, properties.Opacity);
                Assert.Equal("隐藏详细信息", Text(app, "button_properties"));
                Assert.Equal(g.Seed.props.Count, ((ItemsControl)properties).Items.Count);
                Assert.Equal(g.Seller.nick, Text(app, "textblock_nick"));
                // The three seller scores, in the order the list holds them.
                Assert.Equal(new[] { 4.7, 4.8, 4.6 }, ((ItemsControl)app.Phone.Find("listbox_scores")).Items.Cast<AuctionSellerEvaluateInfo>().Select(s => s.Score));

                app.Phone.Do("select pivot_detail 1");
                // The comment page lists the store's comments for the good, in the same order.
                Assert.Equal(app.Server.Store.CommentsOf(g).Select(c => c.Text), Comments(app).Select(c => c.CommentContent));
                Assert.Equal("x***u", Comments(app)[2].Nick);
                Comment first = app.Server.Store.CommentsOf(g)[0];
                // Each row shows the nick, the date as yyyy.MM.dd, and the text.
                Assert.Contains("  0: " + first.Nick + " | " + first.Date.ToString("yyyy.MM.dd") + " | " + first.Text, app.Phone.Show());
            }
        }

        [Fact]
        public void ALikedGoodIsListedFirstAmongAtMostTwentyOpensFromTheListARowsButtonRemovesItAndTheListClearsOnlyWhenConfirmed()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // The like list lives outside the app instance, so it is emptied first.
                MylikeModel.ClearMylike();
                // Adds twenty likes, 30010 to 30029, inserted oldest first.
                for (int i = 10; i < 30; i++)
                    MylikeModel.InsertLikeItemToMylikeList(new MylikeItemData { Num_iid = "300" + i, Title = "good " + i });
                OpenFromBanner(app);
                app.Phone.Do("tap button_like");
                Assert.Contains("成功添加到我的喜欢。", Shown());

                Open(app, "MyLikeView");
                Assert.Contains("  0: " + app.Server.Store.Goods["30003"].Title + " | 168.00", app.Phone.Show());
                List<MylikeItemData> likes = ((ItemsControl)app.Phone.Find("lbMylike")).Items.Cast<MylikeItemData>().ToList();
                // Liking 30003 makes 21 likes, but the list keeps 20, newest first: 30003, then
                // 30029. 30010, the oldest, is gone.
                Assert.Equal(20, likes.Count);
                Assert.Equal(new[] { "30003", "30029" }, likes.Take(2).Select(l => l.Num_iid));
                Assert.DoesNotContain(likes, l => l.Num_iid == "30010");

                app.Phone.Do("select lbMylike 0");
                Assert.IsType<AuctionDetailView>(app.Phone.Page);
                Assert.Equal(app.Server.Store.Goods["30003"].Title, Text(app, "textblock_title"));
                // For a good that is already liked, the like button is disabled.
                Assert.False(((Button)app.Phone.Find("button_like")).IsEnabled);

                app.Phone.Do("back");
                // Row 1's own delete button removes 30029 with no confirmation, so 30028 moves up
                // and the page stays.
                app.Phone.Do("tap lbMylike/1/button_delete");
                Assert.IsType<MylikeView>(app.Phone.Page);
                Assert.Equal(new[] { "30003", "30028" }, ((ItemsControl)app.Phone.Find("lbMylike")).Items.Cast<MylikeItemData>().Take(2).Select(l => l.Num_iid));
                // The cancel answer refuses the clear confirmation, so all 19 likes stay. The next
                // tap is accepted, empties the list and disables the clear button.
                app.Phone.Do("answer cancel");
                app.Phone.Do("tap button_clear");
                Assert.Equal(19, ((ItemsControl)app.Phone.Find("lbMylike")).Items.Count);
                app.Phone.Do("tap button_clear");
                Assert.Empty(((ItemsControl)app.Phone.Find("lbMylike")).Items);
                Assert.False(((Button)app.Phone.Find("button_clear")).IsEnabled);
            }
        }

        [Fact]
        public void CommandsNeedingTheDetailWaitForItAndTheCommentsFollowIt()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                MylikeModel.ClearMylike();
                app.Phone.Do("select panorama_main 1");
                app.Phone.Do("select listbox_banner 0");
                // While the store is locked the detail has not arrived, as the toast shows. So the
                // like is refused and the comment pivot is picked before the data is there.
                lock (app.Server.Store)
                {
                    OpenFromBanner(app, true);
                    app.Phone.Do("tap button_like");
                    Assert.Contains("[toast] 数据正在获取中，请稍后再试~~~", app.Output.ToString());
                    app.Phone.Do("select pivot_detail 1");
                }
                // The refused like added nothing.
                Assert.Empty(MylikeModel.LikeItemCollection);

                // Once the detail arrives the comments follow it: five for this good.
                app.Phone.Settle();
                Assert.Equal(5, Comments(app).Count);
            }
        }

        [Fact]
        public void PicturesAreShownLargeAndSavedAndTheDescriptionOpensInTheBrowser()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                OpenFromBanner(app);
                app.Phone.Do("tap tbimage_pic");
                Assert.IsType<AuctionLargeImageView>(app.Phone.Page);
                // Pictures are counted from 1; the first of three is showing.
                Assert.Equal("1 | 3", Text(app, "textblock_currentindex") + " | " + Text(app, "textblock_totalindex"));
                // Picks the second picture, and saving it keeps the index at 2.
                app.Phone.Do("select panorama_largeImage 1");
                app.Phone.Do("tap button_save");
                Assert.Equal("2", Text(app, "textblock_currentindex"));
                Assert.Contains("保存图片成功！！！", Shown());
                // The save writes exactly one file, for the second picture, under the
                // isolated-storage MediaLibrary folder.
                string saved = Directory.GetFiles(Path.Combine(IsolatedStorageSettings.StorageFolder, "MediaLibrary")).Single();
                Assert.EndsWith("30003_2.jpg_400x400.jpg", saved);
                Assert.NotEmpty(File.ReadAllBytes(saved));

                app.Phone.Do("back");
                app.Phone.Do("tap button_pictureword");
                WebBrowser browser = (WebBrowser)app.Phone.Find("webbrowser_detail");
                // The description opens a local HTML file by a relative name, and that file's
                // bytes in isolated storage hold the description text.
                Assert.Equal("AuctionPictureAndWord.html", browser.Source.OriginalString);
                Assert.Contains("轻盈雪纺面料", System.Text.Encoding.UTF8.GetString(IsolatedStorageHelper.ReadBytesFromIsoStore(browser.Source.OriginalString)));
            }
        }
    }
}
