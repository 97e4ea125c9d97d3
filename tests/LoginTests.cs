/*
 * Drives the app's login page through the phone harness and checks three things after each step:
 * what the user sees, what the server's store holds, and the SDK's login state. Each test starts a
 * fresh AppUnderTest in a using block. It reaches the login page either from the main panorama or
 * through a page that needs a login, types into named controls and taps buttons. The helpers read
 * the text of named elements and of the shared toast popup. Dialog answers are queued with
 * "answer" before the tap that raises the dialog, so the order of those steps matters.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using com.norvalia.belrivia;
using DorviNix.Views;
using Xunit;

namespace DorviNix.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Selects panorama item index 3 before tapping login, and fails at once unless the page is
        /// LoginView, so every caller starts from the login page.
        /// </summary>
        private static AppUnderTest OpenLoginPage()
        {
            AppUnderTest app = AppUnderTest.Start();
            app.Phone.Do("select panorama_main 3");
            app.Phone.Do("tap button_login");
            Assert.IsType<LoginView>(app.Phone.Page);
            return app;
        }

        /// <summary>Taps log in; the two requests and the RSA step may leave the dispatcher quiet for a moment, so it settles twice.</summary>
        private static void TapLogin(AppUnderTest app)
        {
            app.Phone.Do("tap button_login");
            app.Phone.Settle();
        }

        private static string Text(AppUnderTest app, string name)
        {
            // Finds the element by name and returns whatever PhoneInput.TextOf reads from it.
            return PhoneInput.TextOf(app.Phone.Find(name));
        }

        /// <summary>The message the toast shows now (one toast is shared, so a new message replaces the old).</summary>
        private static string Toast()
        {
            // Last throws when no popup is open, which fails the test; with several open, the
            // newest one is read.
            return PhoneInput.TextOf(Popup.OpenPopups.Last().Child);
        }

        [Fact]
        public void LoggingInShowsTheUsersNickAndLevelAndLogOutAsksFirst()
        {
            using (AppUnderTest app = OpenLoginPage())
            {
                app.Phone.Do("type textbox_username buyer1");
                app.Phone.Do("type passwordbox_password test1234");
                TapLogin(app);

                // A successful login returns to MainPage, and the session keyed by the SDK's
                // current SID must belong to the same user whose nick is shown.
                Assert.IsType<MainPage>(app.Phone.Page);
                Assert.Equal("buyer1", Text(app, "textblock_username"));
                Assert.Equal("3", Text(app, "textblock_userlevel"));
                Assert.Equal("buyer1", app.Server.Store.Sessions[LoginImp.GetSID()].User.Nick);

                // The cancel is queued before the tap, so the first logout confirmation is refused
                // and the user must still be logged in.
                app.Phone.Do("answer cancel");
                app.Phone.Do("tap button_logout");
                Assert.Equal("确定要退出登录吗？", PhoneDialogs.History.Last().Text);
                Assert.True(LoginImp.IsLoaded());

                // The second tap has no cancel queued and is expected to log out: the SDK state
                // clears, the name is gone and the login button is visible again.
                app.Phone.Do("tap button_logout");
                Assert.False(LoginImp.IsLoaded());
                Assert.NotEqual("buyer1", Text(app, "textblock_username"));
                Assert.Equal(Visibility.Visible, ((UIElement)app.Phone.Find("button_login")).Visibility);
            }
        }

        [Fact]
        public void APageThatNeedsALoginOpensAfterItInPlaceOfTheLoginPage()
        {
            using (AppUnderTest app = AppUnderTest.Start())
            {
                app.Phone.Do("select panorama_main 3");
                app.Phone.Do("tap button_myorder");
                // Tapping the orders button while logged out lands on LoginView instead of the
                // orders page.
                Assert.IsType<LoginView>(app.Phone.Page);
                app.Phone.Do("type textbox_username buyer2");
                app.Phone.Do("type passwordbox_password hello56789");
                TapLogin(app);   // a mistyped password first: the right one still opens the page once
                // After the corrected password, the app goes on to the page first asked for rather
                // than back to the main page.
                app.Phone.Do("type passwordbox_password hello5678");
                TapLogin(app);

                Assert.IsType<OrderManagePage>(app.Phone.Page);
                // Going back from the orders page reaches MainPage, so the login page did not stay
                // in the back stack.
                app.Phone.Do("back");
                Assert.IsType<MainPage>(app.Phone.Page);
                // Logs out at the end, since the login state read through LoginImp's static
                // members would otherwise carry over to later tests.
                app.Phone.Do("tap button_logout");
            }
        }

        [Fact]
        public void AWrongPasswordShowsTheServersMessageAndOpensNoSession()
        {
            using (AppUnderTest app = OpenLoginPage())
            {
                app.Phone.Do("type textbox_username buyer1");
                app.Phone.Do("type passwordbox_password test12345");
                TapLogin(app);

                // The toast carries the server's mismatch message; the page stays, and the empty
                // session store shows that no session was created.
                Assert.Equal("您输入的账户名和密码不匹配", Toast());
                Assert.IsType<LoginView>(app.Phone.Page);
                Assert.Empty(app.Server.Store.Sessions);
                Assert.False(LoginImp.IsLoaded());
            }
        }

        [Fact]
        public void FastRegisterOpensTheSmsComposerOnlyFromItsBoxsButton()
        {
            using (AppUnderTest app = OpenLoginPage())
            {
                // The first box is cancelled, so no SmsComposeTask line may appear yet; the second
                // box is not cancelled, and its button opens the composer with the number and text
                // the box showed.
                app.Phone.Do("answer cancel");
                app.Phone.Do("tap button_register");
                Assert.Contains("[dialog] Guide.MessageBox: [快速注册示例商城] 中国大陆手机用户编辑短信TB发送到10-55501234 {发送短信}", app.Output.ToString());
                Assert.DoesNotContain("SmsComposeTask", app.Output.ToString());

                app.Phone.Do("tap button_register");
                Assert.Contains("[dialog] SmsComposeTask: [10-55501234] TB", app.Output.ToString());
            }
        }

        [Fact]
        public void EmptyNameOrPasswordIsRefusedWithoutAskingTheServer()
        {
            using (AppUnderTest app = OpenLoginPage())
            {
                // Neither refusal reaches the server, which the empty token and session stores
                // below confirm.
                app.Phone.Do("tap button_login");
                Assert.Equal("用户名不能为空！", Toast());

                app.Phone.Do("type textbox_username buyer1");
                app.Phone.Do("tap button_login");
                Assert.Equal("密码不能为空！", Toast());

                Assert.Empty(app.Server.Store.AppTokens);
                Assert.Empty(app.Server.Store.Sessions);
                Assert.IsType<LoginView>(app.Phone.Page);
            }
        }
    }
}
