/*
 * Extension methods on NavigationService that move between pages. Before each move they record, in
 * the static CalleVikPage.MyNavigationContext, the source URL, the target URL, the navigation mode
 * and the parameters. The extended service instance is not used; every call goes through the
 * current page's NavigationService or the root frame from TBPageHelper. Besides plain forward and
 * back moves, NavigateReplace returns to a same-named page already in the back stack after
 * trimming the entries above it. NavigateReplaceCurrent navigates forward and then drops the page
 * being left from the back stack. The IPageType overloads resolve a URL through PageMapping and
 * call the string versions.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using LanroVik;
using LanroVik.Core;

namespace LanroVik.Navigation
{
    /// <summary>
    /// Page 与Page间导航服务扩展
    /// </summary>
    public static class TBNavigationServiceExtention
    {
        /// <summary>
        /// 导航到新的页面
        /// </summary>
        /// <param name="navigateService"></param>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        public static void Navigate(this System.Windows.Navigation.NavigationService navigateService, String url, Dictionary<string, object> parameters = null)
        {
            // The context is set before navigating, so it is already in place when the navigation
            // starts.
            CalleVikPage.MyNavigationContext = new TBNavigationContext(TBPageHelper.GetCurrentPage().PageUrl, url, NavigationMode.New, parameters);
            Navigate(url);
        }
        /// <summary>
        /// 用新页面替换掉当前页
        /// 场景是：页面往后跳转的时候即将被替换（主要IOS的导航特征）
        /// </summary>
        /// <param name="navigateService"></param>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        public static void NavigateReplace(this System.Windows.Navigation.NavigationService navigateService, String url, Dictionary<string, object> parameters = null)
        {
            // This relative URI is used only to compare page names with back-stack entries; query
            // strings are ignored in that comparison.
            Uri pageUri = new Uri(url, UriKind.Relative);
            // Example: with back stack A, B, C and a url naming B, UpdateStack trims C and GoBack
            // lands on B with mode Back. GoBack restores B's stored entry, so the url's own query
            // string is not applied and parameters travel only in the context. Without a match,
            // the page is pushed as a new forward navigation.
            if (UpdateStack(pageUri))
            {
                CalleVikPage.MyNavigationContext = new TBNavigationContext(TBPageHelper.GetCurrentPage().PageUrl, url, NavigationMode.Back, parameters);
                TBLog.WriteLine("\nTBNavigationServiceExtention NavigateReplace: url = " + url);
                PrintNavigationStack();
                (TBPageHelper.GetCurrentPage() as CalleVikPage).NavigationService.GoBack();
            }
            else
            {
                CalleVikPage.MyNavigationContext = new TBNavigationContext(TBPageHelper.GetCurrentPage().PageUrl, url, NavigationMode.New, parameters);
                Navigate(url);
            }
        }
        /// <summary>
        /// 用新页面立即替换掉当前页
        /// 场景是：页面冲动要存储在Back栈中的（主要用于Android 完成登陆溢出等功能）
        /// NavigateReplaceCurrent 跳转页面是当做一种来源，而不是一个前向路径
        /// 即：NavigateReplaceCurrent 访问的目标页面的返回会跳转到来源页面的前面一个页面
        /// 例： 
        /// 当前页面是A( NavigateReplaceCurrent 跳转到B):  A -> C ->B
        /// 从B返回的时候 返回到：C
        /// </summary>
        /// <param name="navigateService"></param>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        public static void NavigateReplaceCurrent(this System.Windows.Navigation.NavigationService navigateService, String url, Dictionary<string, object> parameters = null)
        {
            // The mode is New even though the page being left is removed from history afterwards.
            CalleVikPage.MyNavigationContext = new TBNavigationContext(TBPageHelper.GetCurrentPage().PageUrl, url, NavigationMode.New, parameters);
            TakePlace(url);
        }
      
        /// <summary>
        /// 导航到新的页面
        /// </summary>
        /// <param name="navigateService"></param>
        /// /// <param name="type"></param>
        /// <param name="parameters"></param>
        public static void Navigate(this System.Windows.Navigation.NavigationService navigateService, IPageType type, Dictionary<string, object> parameters = null)
        {
            // Resolves the page type to a URL through the PageMapping singleton, then behaves
            // exactly like the string overload.
            Navigate(navigateService, PageMapping.GetInstance().GetUrl(type), parameters);
        }
        
        /// <summary>
        /// 用新页面替换掉当前页（主要IOS的导航特征）
        /// </summary>
        /// <param name="navigateService"></param>
        /// <param name="type"></param>
        /// <param name="parameters"></param>
        public static void NavigateReplace(this System.Windows.Navigation.NavigationService navigateService, IPageType type, Dictionary<string, object> parameters = null)
        {
            NavigateReplace(navigateService, PageMapping.GetInstance().GetUrl(type), parameters);
        }

        /// <summary>
        /// 用新页面立即替换掉当前页
        /// 场景是：页面冲动要存储在Back栈中的（主要用于Android 完成登陆溢出等功能）
        /// NavigateReplaceCurrent 跳转页面是当做一种来源，而不是一个前向路径
        /// 即：NavigateReplaceCurrent 访问的目标页面的返回会跳转到来源页面的前面一个页面
        /// 例： 
        /// 当前页面是A( NavigateReplaceCurrent 跳转到B):  A -> C ->B
        /// 从B返回的时候 返回到：C
        /// </summary>
        /// <param name="navigateService"></param>
        /// <param name="type"></param>
        /// <param name="parameters"></param>
        public static void NavigateReplaceCurrent(this System.Windows.Navigation.NavigationService navigateService, IPageType type, Dictionary<string, object> parameters = null)
        {
            NavigateReplaceCurrent(navigateService, PageMapping.GetInstance().GetUrl(type), parameters);
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="navigateService"></param>
        /// <param name="parameters"></param>
        public static void GoBack(this System.Windows.Navigation.NavigationService navigateService, Dictionary<string, object> parameters = null)
        {
            CalleVikPage currentPage = TBPageHelper.GetCurrentPage();
            // Going back is allowed only when the current page has history. Otherwise the call
            // logs a warning and throws, leaving MyNavigationContext unchanged.
            if (currentPage.NavigationService.CanGoBack)
            {
                // The target URL is null because the destination is whichever entry is on top of
                // the back stack.
                CalleVikPage.MyNavigationContext = new TBNavigationContext(TBPageHelper.GetCurrentPage().PageUrl, null, NavigationMode.Back, parameters);
                TBLog.WriteLine("\nTBNavigationServiceExtention GoBack: from pageUri = " + currentPage.NavigationService.CurrentSource);
                PrintNavigationStack();
                currentPage.NavigationService.GoBack();
            }
            else
            {
                TBLog.WriteLine("Warning: TBNavigationServiceExtention: cannot GoBack pageUri = " + currentPage.NavigationService.CurrentSource);
                throw new Exception("TBNavigationServiceExtention: cannot GoBack");
            }
        }

        /// <summary>
        /// 从当前页面导航到新的URL
        /// </summary>
        /// <param name="pageUri">导航的URL</param>
        private static void Navigate(string pageUri)
        {
            PrintNavigationStack();
            CalleVikPage currentPage = TBPageHelper.GetCurrentPage();
            TBLog.WriteLine("\nTBNavigationServiceExtention Navigate: pageUri = " + pageUri);
            // pageUri must be a relative URI string; an absolute or malformed one makes the Uri
            // constructor throw.
            currentPage.NavigationService.Navigate(new Uri(pageUri, UriKind.Relative));
        }

        /// <summary>
        /// 替换当前页面
        /// </summary>
        /// <param name="pageUri">导航url</param>
        private static void TakePlace(string pageUri)
        {
            Frame frame = TBPageHelper.GetRootFrame();
            // Subscribing before navigating makes RemoveTempStack run once this navigation
            // completes, when the page just left is the newest back entry. Example: back stack X
            // with current page A, then NavigateReplaceCurrent to B leaves back stack X, A. A is
            // removed, so Back from B returns to X.
            frame.Navigated += RemoveTempStack;
            Navigate(pageUri);
        }
        /// <summary>
        /// 删除临时添加的栈
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void RemoveTempStack(object sender, NavigationEventArgs e)
        {
            // Removes the newest back entry, then unsubscribes itself so that later navigations
            // are unaffected.
            PhoneApplicationFrame frame = TBPageHelper.GetRootFrame();
            frame.RemoveBackEntry();
            frame.Navigated -= RemoveTempStack;
        }
        /// <summary>
        /// 如果返回目的地存在Stack中间，重新刷新stack
        /// </summary>
        /// <param name="pageUri"></param>
        /// <returns></returns>
        private static bool UpdateStack(Uri pageUri)
        {
            bool m_bFoundTarget = false;
            // i is the 1-based position of the match when walking the reversed back stack; if
            // nothing matches, it ends one past the count.
            int i = 1;
            PhoneApplicationFrame navigationService = TBPageHelper.GetRootFrame();
            foreach (var entry in navigationService.BackStack.Reverse())
            {
                // If the same page appears more than once, the first match in walking order wins.
                if (GetUriPageName(entry.Source).Equals(GetUriPageName(pageUri)))
                {
                    m_bFoundTarget = true;
                    break;
                }
                i++;
            }
            // Entries are removed one at a time from the newest end until i remain, so the matched
            // entry is the one GoBack reaches. For example, Count 5 with a match at i = 2 removes
            // three entries. A match at the last position removes nothing.
            if (m_bFoundTarget == true && navigationService.BackStack.Count() > i)
            {
                for (int j = navigationService.BackStack.Count(); j > i; j--)
                {
                    var lastEntry = navigationService.BackStack.Last();
                    // remove the last entry from the end
                    navigationService.RemoveBackEntry();
                }
            }
            return m_bFoundTarget;
        }

        /// <summary>
        /// 获取Uri中的页面名称
        /// </summary>
        /// <param name="url">Uri</param>
        /// <returns>页面名称</returns>
        public static string GetUriPageName(Uri url)
        {
            // Example: "/Views/Item.xaml?id=7" gives "/Views/Item.xaml"; a URL without '?' is
            // returned whole.
            String str = url.ToString();
            int index = str.IndexOf("?");
            if (index >= 0)
            {
                return str.Substring(0, index);
            }
            else
            {
                return str;
            }
        }
        /// <summary>
        /// 打印导航的堆栈
        /// </summary>
        private static void PrintNavigationStack()
        {
        }
    }
}
