/*
 * Drives the main panorama page: commands from the view navigate to other pages, log in or out,
 * refresh, or react to list and panorama selections. Loads are requested by name through the base
 * class's RunMethod. DataBind, overridden here, attaches itemModel_OnRequestCompletedResultStatued
 * to the matching model and starts its fetch, and GetDataCompleted handles user-info results.
 * SelectedIndex chooses which list load runs, while isGetUserInfoLoaded and needToLogin carry
 * login state across navigation and page save and restore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;
using com.norvalia.belrivia;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using LanroVik.Core;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 主页 ViewModel
    /// </summary>
    public class MainPageViewModel : TMViewModelBase
    {
        #region Command 命令
        /// <summary>
        /// Bound by the view. Each command is created once in the constructor and never replaced,
        /// since the setters are private and only the constructor assigns them.
        /// </summary>
        public IActionCommand DoSearchActionCommand { get; private set; }
        public IActionCommand RefreshActionCommand { get; private set; }
        public IActionCommand LoginActionCommand { get; private set; }
        public IActionCommand LogoutActionCommand { get; private set; }
        public IActionCommand SettingActionCommand { get; private set; }
        public IActionCommand AboutUsActionCommand { get; private set; }
        public IActionCommand FeedBackActionCommand { get; private set; }

        public IActionCommand MyOrderTapCommand { get; private set; }
        public IActionCommand MyAddressTapCommand { get; private set; }
        public IActionCommand MyLikeTapCommand { get; private set; }
        public IActionCommand MyShoppingCartTapCommad { get; private set; }

        public IActionCommand BannerListBoxSelectionChanged { get; private set; }
        public IActionCommand RecommendListBoxSelectionChanged { get; private set; }
        public IActionCommand CategoryListBoxSelectionChanged { get; private set; }
        public IActionCommand MainPagePanoramaSelectionChangedCommand { get; private set; }

        public IActionCommand CategoryItemTapCommand { get; private set; }
        #endregion

        #region Properties 属性
        private int _selectedIndex;
        /// <summary>
        /// Panorama index: 0 is recommend, 1 is banner and 2 is category, matching StartRunMethod.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Changing the index starts that tab's load instead of raising PropertyChanged;
                // setting the same index again does nothing.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    StartRunMethod();
                }
            }
        }

        /// <summary>
        /// The default Visibility value is Visible, so the refresh button starts shown while login
        /// and logout start collapsed.
        /// </summary>
        private Visibility refreshButtonVisibility;
        public Visibility RefreshButtonVisibility
        {
            get { return refreshButtonVisibility; }
            set
            {
                if (refreshButtonVisibility != value)
                {
                    refreshButtonVisibility = value;
                    RaisePropertyChanged("RefreshButtonVisibility");
                }
            }
        }

        private Visibility loginButtonVisibility = Visibility.Collapsed;
        public Visibility LoginButtonVisibility
        {
            get { return loginButtonVisibility; }
            set
            {
                if (loginButtonVisibility != value)
                {
                    loginButtonVisibility = value;
                    RaisePropertyChanged("LoginButtonVisibility");
                }
            }
        }

        private Visibility logoutButtonVisibility = Visibility.Collapsed;
        public Visibility LogoutButtonVisibility
        {
            get { return logoutButtonVisibility; }
            set
            {
                if (logoutButtonVisibility != value)
                {
                    logoutButtonVisibility = value;
                    RaisePropertyChanged("LogoutButtonVisibility");
                }
            }
        }

        // banner
        private MainBannerItemData _selected_mainBannerItemData;
        /// <summary>
        /// Bound to the banner list's selected item; the handler reads the backing field and resets
        /// it to null after starting navigation.
        /// </summary>
        public MainBannerItemData Selected_mainBannerItemData
        {
            get { return _selected_mainBannerItemData; }
            set
            {
                if (_selected_mainBannerItemData != value)
                {
                    _selected_mainBannerItemData = value;
                    RaisePropertyChanged("Selected_mainBannerItemData");
                }
            }
        }

        // recommend
        private MainRecommendItemData _selected_mainRecommendItemData;
        public MainRecommendItemData Selected_mainRecommendItemData
        {
            get { return _selected_mainRecommendItemData; }
            set
            {
                if (_selected_mainRecommendItemData != value)
                {
                    _selected_mainRecommendItemData = value;
                    RaisePropertyChanged("Selected_mainRecommendItemData");
                }
            }
        }
        /// <summary>
        /// Set on back navigation to the recommend item that matches the URL the returning page
        /// passed, giving the view an item to scroll to. It is null when nothing matches.
        /// </summary>
        private MainRecommendItemData _scroll_to_mainRecommendItemData;
        public MainRecommendItemData Scroll_to_mainRecommendItemData
        {
            get { return _scroll_to_mainRecommendItemData; }
            set
            {
                if (_scroll_to_mainRecommendItemData != value)
                {
                    _scroll_to_mainRecommendItemData = value;
                    RaisePropertyChanged("Scroll_to_mainRecommendItemData");
                }
            }
        }


        // category
        private MainCategoryItemData _selected_mainCategoryItemData;
        /// <summary>
        /// Category list selection; MainPage_CategoryListBoxSelectionChanged reads it and then
        /// resets it to null.
        /// </summary>
        public MainCategoryItemData Selected_mainCategoryItemData
        {
            get { return _selected_mainCategoryItemData; }
            set
            {
                if (_selected_mainCategoryItemData != value)
                {
                    _selected_mainCategoryItemData = value;
                    RaisePropertyChanged("Selected_mainCategoryItemData");
                }
            }
        }

        // category
        private MainCategoryProperty _selected_mainCategoryItemProperty;
        /// <summary>
        /// Set by a tapped category property; MainPage_CategoryItemTap reads it but never clears
        /// it.
        /// </summary>
        public MainCategoryProperty Selected_mainCategoryItemProperty
        {
            get { return _selected_mainCategoryItemProperty; }
            set
            {
                if (_selected_mainCategoryItemProperty != value)
                {
                    _selected_mainCategoryItemProperty = value;
                    RaisePropertyChanged("Selected_mainCategoryItemProperty");
                }
            }
        }
        #endregion

        #region Item Models

        /// <summary>
        /// Created with the view model and replaced only through the public setters below. DataBind
        /// subscribes to and fetches from whichever instance the field holds at that moment.
        /// </summary>
        MainCategoryListModel mainCategoryListModel = new MainCategoryListModel();
        MainBannerListModel mainBannerListModel = new MainBannerListModel();
        MainRecommendListModel mainRecommendListModel = new MainRecommendListModel();

        public MainPageViewModel()
        {
            // Gives bindings an empty user object before any login or user-info load.
            UserData = new UserInfoItemData();

            // Each navigation command passes a page name and two flags to the base class's
            // TryGoToTargetPage. None of these commands passes a parameter dictionary.
            LoginActionCommand = new ActionCommand<object>(
                o =>
                {
                    // Already logged in: the login command does nothing.
                    if (IsLoginIn)
                    {
                        return;
                    }

                    TryGoToTargetPage("LoginView", null, true, false);
                }
            );

            LogoutActionCommand = new ActionCommand<object>(
                o =>
                {
                    Logout();
                }
            );

            DoSearchActionCommand = new ActionCommand<object>(
                o =>
                {
                    TryGoToTargetPage("AuctionSearchView", null, false, false);
                }
            );

            RefreshActionCommand = new ActionCommand<object>(
                o =>
                {
                    // Refresh reloads only the current tab's data.
                    RefeshMenthod();
                }
            );

            SettingActionCommand = new ActionCommand<object>(
                o =>
                {
                    TryGoToTargetPage("SettingView", null, false, false);
                }
            );

            AboutUsActionCommand = new ActionCommand<object>(
                o =>
                {
                    TryGoToTargetPage("AboutView", null, false, false);
                }
            );

            FeedBackActionCommand = new ActionCommand<object>(
                o =>
                {
                    TryGoToTargetPage("FeedBackView", null, true, false);
                }
            );

            MyOrderTapCommand = new ActionCommand<object>(
                o =>
                {
                    TryGoToTargetPage("OrderManagePage", null, true, false);
                }
            );

            MyAddressTapCommand = new ActionCommand<object>(
                o =>
                {
                    TryGoToTargetPage("AddressManageView", null, true, false);
                }
            );

            MyLikeTapCommand = new ActionCommand<object>(
                o =>
                {
                    this.TryGoToTargetPage("MyLikeView", null, true, false);
                }
            );

            MyShoppingCartTapCommad = new ActionCommand<object>(
                o =>
                {
                    this.TryGoToTargetPage("MyShoppingCartView", null, true, false);
                }
            );

            // These list commands ignore their argument and read the selected item from the bound
            // property instead.
            BannerListBoxSelectionChanged = new ActionCommand<object>(o =>
                {
                    MainPage_BannerListBoxSelectionChanged();
                });

            RecommendListBoxSelectionChanged = new ActionCommand<object>(o =>
                {
                    MainPage_RecommendListBoxSelectionChanged();
                });

            CategoryListBoxSelectionChanged = new ActionCommand<object>(o =>
                {
                    MainPage_CategoryListBoxSelectionChanged();
                });

            MainPagePanoramaSelectionChangedCommand = new ActionCommand<object>(o =>
            {
                // The raw event args are passed through; MainPage_PanoramaSelectionChanged expects
                // SelectionChangedEventArgs.
                MainPage_PanoramaSelectionChanged(o);
            });

            CategoryItemTapCommand = new ActionCommand<object>(o =>
                {
                    MainPage_CategoryItemTap();
                });
        }

        /// <summary>
        /// 商品类目 数据源
        /// </summary>
        public MainCategoryListModel MainCategoryListModel
        {
            get { return mainCategoryListModel; }
            set
            {
                if (value != mainCategoryListModel)
                {
                    mainCategoryListModel = value;
                    RaisePropertyChanged("MainCategoryListModel");
                }
            }
        }

        /// <summary>
        /// 轮播图 数据源
        /// </summary>
        public MainBannerListModel MainBannerListModel
        {
            get { return mainBannerListModel; }
            set
            {
                if (value != mainBannerListModel)
                {
                    mainBannerListModel = value;
                    RaisePropertyChanged("MainBannerListModel");
                }
            }
        }

        /// <summary>
        /// 首页推荐的 数据源
        /// </summary>
        public MainRecommendListModel MainRecommendListModel
        {
            get { return mainRecommendListModel; }
            set
            {
                if (value != mainRecommendListModel)
                {
                    mainRecommendListModel = value;
                    RaisePropertyChanged("MainRecommendListModel");
                }
            }
        }

        private UserInfoItemData userData;
        public UserInfoItemData UserData
        {
            get { return userData; }
            set
            {
                if (value != userData)
                {
                    userData = value;
                    RaisePropertyChanged("UserData");
                }
            }
        }

        UserInfoModel userModel;
        /// <summary>
        /// Holds the model from the latest user-info request. Its setter raises no change
        /// notification, and only DataBind and GetDataCompleted use it.
        /// </summary>
        public UserInfoModel UserModel
        {
            get { return userModel; }
            set
            {
                if (value != userModel)
                {
                    userModel = value;
                }
            }
        }
        #endregion

        #region Method 方法

        private void MainPage_BannerListBoxSelectionChanged()
        {
            if (_selected_mainBannerItemData != null)
            {
                try
                {
                    string action_url = _selected_mainBannerItemData.Action.Split(new string[] { @"http://" }, StringSplitOptions.RemoveEmptyEntries)[1];

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("requestURL", @"http://" + action_url);
                    // Clearing the selection first lets the same banner be chosen again later. If
                    // the clearing triggers a selection event, that event finds null and returns.
                    Selected_mainBannerItemData = null;
                    this.TryGoToTargetPage("BannersPage", dic, false, false);
                }
                catch { }
            }
        }

        private void MainPage_RecommendListBoxSelectionChanged()
        {
            if (_selected_mainRecommendItemData != null)
            {
                string url = _selected_mainRecommendItemData.Json;
                // Null, or the marker "static", means the item has no target page, and the
                // selection then stays set.
                if (url != null&&url!="static")
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("requestURL", url);
                    // The target page receives the list model's full RequestUrlList along with the
                    // chosen URL.
                    dic.Add("param_request_url_list", mainRecommendListModel.RequestUrlList);

                    Selected_mainRecommendItemData = null;
                    this.TryGoToTargetPage("RecommendsPage", dic, false, false);
                }
            }
        }

        private void MainPage_CategoryListBoxSelectionChanged()
        {
            if (_selected_mainCategoryItemData != null)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("subTitle", _selected_mainCategoryItemData.Title);
                // Category pages get a title and SubTitles under the same two keys, whether they
                // come from this list selection or from the item tap below.
                dic.Add("category", _selected_mainCategoryItemData.SubTitles);
                Selected_mainCategoryItemData = null;

                this.TryGoToTargetPage("CategoryPage", dic, false, false);
            }
        }

        private void MainPage_CategoryItemTap()
        {
            // Unlike the list handlers, this one does not clear the tapped property afterwards. A
            // property whose SubTitles is null means the category data did not load, so a toast
            // asks the user to refresh instead of navigating.
            if (_selected_mainCategoryItemProperty != null && _selected_mainCategoryItemProperty.SubTitles != null)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("subTitle", _selected_mainCategoryItemProperty.MCP_Title);
                dic.Add("category", _selected_mainCategoryItemProperty.SubTitles);

                this.TryGoToTargetPage("CategoryPage", dic, false, false);
            }
            else if (_selected_mainCategoryItemProperty != null && _selected_mainCategoryItemProperty.SubTitles == null)
            {
                //当数据获取为空时显示
                Dialog.ShowMessageToast("网络链接不可用，请刷新重试。");
            }
        }

        private void MainPage_PanoramaSelectionChanged(object obj)
        {
            // Assumes the argument is SelectionChangedEventArgs whose first added item is a
            // PanoramaItem; the header text selects which buttons are shown.
            string _panoramaItem_name_str = ((((obj as SelectionChangedEventArgs).AddedItems[0] as PanoramaItem).Header).ToString());

            switch (_panoramaItem_name_str)
            {
                // These three headers show refresh and hide both login and logout.
                case "精品推荐":
                case "优惠活动":
                case "类目导航":
                    RefreshButtonVisibility = Visibility.Visible;
                    LoginButtonVisibility = Visibility.Collapsed;
                    LogoutButtonVisibility = Visibility.Collapsed;
                    break;
                // The remaining named header hides refresh and shows logout when logged in, or
                // login otherwise.
                case "我的天猫":
                    if (IsLoginIn)
                    {
                        RefreshButtonVisibility = Visibility.Collapsed;
                        LoginButtonVisibility = Visibility.Collapsed;
                        LogoutButtonVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RefreshButtonVisibility = Visibility.Collapsed;
                        LoginButtonVisibility = Visibility.Visible;
                        LogoutButtonVisibility = Visibility.Collapsed;
                    }
                    break;
                // Other headers leave the buttons as they were.
                default:
                    break;
            }
        }

        /// <summary>
        /// 退出登录
        /// —— 我的天猫
        /// </summary>
        private void Logout()
        {
            // Runs only when the user is logged in and confirms with OK; Cancel, or not being
            // logged in, changes nothing.
            if (IsLoginIn && MessageBox.Show("确定要退出登录吗？", "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // 清楚登录后用户数据
                LoginImp.LogOut();
                UserData = new UserInfoItemData();

                RefreshButtonVisibility = Visibility.Collapsed;
                LoginButtonVisibility = Visibility.Visible;
                LogoutButtonVisibility = Visibility.Collapsed;
                // Reset so that the next logged-in initialization or navigation requests user info
                // again.
                this.isGetUserInfoLoaded = false;
            }
        }

        /// <summary>
        /// Order: base initialization, then user info, then any pending login redirect, then the
        /// current tab's data.
        /// </summary>
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();

            // Fetches user info until GetDataCompleted sets isGetUserInfoLoaded; only Logout
            // clears that flag.
            if (IsLoginIn && !isGetUserInfoLoaded)
            {
                this.RunMethod("GET_USER_INFO_REQ", true, false, true, false);
            }

            // needToLogin comes from Restore. It sends the user to login once and is then cleared,
            // so later initializations don't repeat the redirect.
            if (needToLogin)
            {
                this.TryGoToTargetPage("LoginView", null, false, false);
                needToLogin = false;
            }
            // Loads data for the current tab; while _selectedIndex is still 0 this is the
            // recommend request.
            StartRunMethod();
        }

        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);

            if (IsLoginIn && !isGetUserInfoLoaded)
            {
                RunMethod("GET_USER_INFO_REQ", true, false, true, false);
            }

            // The user-info check above runs even without a navigation context; only the scroll
            // restore needs one.
            if (context == null) return;

            // Only back navigation sets a scroll target; other modes leave
            // Scroll_to_mainRecommendItemData unchanged.
            if (mode == NavigationMode.Back)
            {
                Dictionary<string, object> parameters = context.Parameters as Dictionary<string, object>;
                if (parameters != null) // 查一下如果没有参数传入，为空      
                {
                    if (parameters.ContainsKey("param_recommend_request_url")) // 查找是否存在精品推荐里的推荐项
                    {
                        string _param_recommend_request_url = parameters["param_recommend_request_url"] as string;
                        // Matches against the Json value of recommend items, the same value sent
                        // as requestURL when an item was opened. FirstOrDefault yields null when
                        // none matches.
                        Scroll_to_mainRecommendItemData = mainRecommendListModel.MainRecommendListModelCollection.Where(w => w.Json == _param_recommend_request_url).FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 loads recommendations, 1 loads the main banners and then all banners, and 2
        /// loads categories. Any other index loads nothing.
        /// </summary>
        public void StartRunMethod()
        {
            switch (_selectedIndex)
            {
                case 0:
                    this.RunMethod("MAIN_RECOMMEND_REQ", true, false, false, false);
                    break;
                case 1:
                    this.RunMethod("MAIN_BANNER_REQ", true, false, false, false);
                    RunMethod("ALL_BANNER_REQ", false, false, false, false);
                    break;
                case 2:
                    this.RunMethod("MAIN_CATEGORY_REQ", false, false, false, false);
                    break;
                default:
                    break;
            }
        }

        public void RefeshMenthod()
        {
            switch (_selectedIndex)
            {
                case 0:
                    // Reloads only when IsComplated reports the earlier request as done, so a
                    // refresh while it is still running does nothing. The status is moved back to
                    // started before RunMethod is called again.
                    if (IsComplated("MAIN_RECOMMEND_REQ"))
                    {
                        this.TryToChangeMethodEntityRunMethodStatusToStarted("MAIN_RECOMMEND_REQ");
                        this.RunMethod("MAIN_RECOMMEND_REQ", false, false, false, false);
                    }
                    break;
                case 1:
                    if (IsComplated("MAIN_BANNER_REQ"))
                    {
                        this.TryToChangeMethodEntityRunMethodStatusToStarted("MAIN_BANNER_REQ");
                        this.RunMethod("MAIN_BANNER_REQ", false, false, false, false);
                    }
                    break;
                case 2:
                    if (IsComplated("MAIN_CATEGORY_REQ"))
                    {
                        this.TryToChangeMethodEntityRunMethodStatusToStarted("MAIN_CATEGORY_REQ");
                        this.RunMethod("MAIN_CATEGORY_REQ", false, false, false, false);
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Called with the request name. Each case hooks the model's completion event to
        /// itemModel_OnRequestCompletedResultStatued and starts its fetch.
        /// </summary>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "MAIN_BANNER_REQ":
                    // Removing before adding keeps exactly one subscription of this handler,
                    // however often the request runs.
                    mainBannerListModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    mainBannerListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    mainBannerListModel.FetchData();
                    break;
                case "MAIN_CATEGORY_REQ":
                    mainCategoryListModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    mainCategoryListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    mainCategoryListModel.FetchData();
                    break;
                case "MAIN_RECOMMEND_REQ":
                    mainRecommendListModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    mainRecommendListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    mainRecommendListModel.FetchData();
                    break;
                case "GET_USER_INFO_REQ":
                    // Each request builds a new UserInfoModel, which GetDataCompleted later reads
                    // through UserModel.
                    UserModel = new UserInfoModel();
                    UserModel.FetchData();
                    UserModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    break;
                default:
                    break;
            }
        }

        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "GET_USER_INFO_REQ":
                    // Shows the loaded user and the logout button, and sets isGetUserInfoLoaded so
                    // initialization and navigation stop requesting user info.
                    UserData = UserModel.userInfoItemData;
                    RefreshButtonVisibility = Visibility.Collapsed;
                    LoginButtonVisibility = Visibility.Collapsed;
                    LogoutButtonVisibility = Visibility.Visible;
                    isGetUserInfoLoaded = true;
                    break;
                default:
                    break;
            }
        }

        bool isGetUserInfoLoaded = false;
        /// <summary>
        /// Set only by Restore and consumed by OnInitializedFinished.
        /// </summary>
        bool needToLogin;
        #endregion

        /// <summary>
        /// 当页面变为非活动页面时（例如，当前页面位于后台时）调用。被继承
        /// </summary>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);

            // Stores whether the user is logged in right now, under the key needToLogin.
            TBTombstoneHelper.SaveVaule(pageState, "needToLogin", IsLoginIn);
        }

        /// <summary>
        /// 当页面变为活动页面时（例如，当它在前台时）调用。被继承
        /// </summary>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);

            // Read only when saved state exists and the user is not logged in now. Saved true but
            // restored while logged out gives needToLogin true, so OnInitializedFinished opens
            // LoginView once; saved false gives false and no redirect.
            if(pageState!=null&&!IsLoginIn)
                needToLogin = bool.Parse(TBTombstoneHelper.RestoreClassValue<object>(pageState, "needToLogin").ToString());
        }
    }
}
