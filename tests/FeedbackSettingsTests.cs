/*
 * Covers three settings-side pages. Feedback is checked against the feedbacks the server stores,
 * the cache clear against isolated-storage folders, and the support mail through the dialog
 * history. Shown gives the texts of the popups open at the moment.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.norvalia.belrivia;
using DorviNix.Views;
using Xunit;

namespace DorviNix.Tests
{
    public class FeedbackSettingsTests
    {
        /// <summary>The texts of the popups open now (a toast still showing takes the next message).</summary>
        private static string[] Shown()
        {
            return Popup.OpenPopups.Select(p => PhoneInput.TextOf(p.Child)).ToArray();
        }

        [Fact]
        public void FeedbackOfALoggedInUserReachesTheServerAndBlankFeedbackSendsNothing()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                try
                {
                    // The login page is another job: log in the way the SDK does, against the server.
                    using (ManualResetEventSlim done = new ManualResetEventSlim())
                    {
                        LoginImp login = new LoginImp();
                        login.HandleTBEvent += (s, e) => done.Set();
                        login.Login("buyer1", "test1234", "", false);
                        // Waits up to 20 seconds for the SDK's login event, so a login that never
                        // answers fails the test instead of hanging it.
                        Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
                    }
                    app.Phone.Settle();
                    app.Phone.Do("tap button_feedback");
                    Assert.IsType<FeedBackView>(app.Phone.Page);

                    // Text of spaces only counts as blank: a toast shows, and nothing reaches the
                    // server.
                    PhoneInput.Type((Control)app.Phone.Find("textbox_feedback"), "   ");
                    app.Phone.Do("tap button_submit");
                    Assert.Contains("反馈内容不能为空哦~", Shown());
                    Assert.Empty(app.Server.Store.Feedbacks);

                    app.Phone.Do("type textbox_feedback 搜索结果希望能按销量排序");
                    app.Phone.Do("tap button_submit");
                    Assert.Contains("发送成功！", Shown());
                    // There must be exactly one feedback, tied to the store's buyer1 user object
                    // itself.
                    var sent = Assert.Single(app.Server.Store.Feedbacks);
                    Assert.Same(app.Server.Store.Users["buyer1"], sent.User);
                    Assert.Equal("搜索结果希望能按销量排序", sent.Content);
                }
                finally
                {
                    // Logs out even when an assertion fails, so no session carries over into other
                    // tests.
                    LoginImp.LogOut();
                }
            }
        }

        [Fact]
        public void ClearingTheCacheEmptiesTheImageFolderOnlyAndShowsItsToast()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // One file goes inside TBImages/Temp and one beside TBImages. The clear must
                // remove the first, with its folders, and keep the second.
                string files = Path.Combine(IsolatedStorageSettings.StorageFolder, "files");
                Directory.CreateDirectory(Path.Combine(files, "TBImages", "Temp"));
                File.WriteAllText(Path.Combine(files, "TBImages", "Temp", "a.jpg"), "x");
                File.WriteAllText(Path.Combine(files, "keep.txt"), "y");

                app.Phone.Do("tap button_setting");
                app.Phone.Do("tap button_clearcache");

                Assert.Contains("清除缓存成功！", Shown());
                // TBImages itself stays, emptied of files and sub-folders.
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(files, "TBImages")));
                Assert.True(File.Exists(Path.Combine(files, "keep.txt")));
            }
        }

        [Fact]
        public void TheSupportMailOpensTheMailComposerOncePerVisit()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                // The dialog history holds dialogs from earlier tests, so only entries after this
                // count are looked at.
                int before = PhoneDialogs.History.Count;
                app.Phone.Do("tap button_about");
                app.Phone.Do("tap button_support");
                // Two taps in one visit must open the composer only once.
                app.Phone.Do("tap button_support");

                var mail = Assert.Single(PhoneDialogs.History.Skip(before), d => d.Kind == "EmailComposeTask");
                Assert.Equal("to feedback@mail.example", mail.Text);
                Assert.EndsWith("(Windows Phone 7)反馈", mail.Caption);
            }
        }
    }
}
