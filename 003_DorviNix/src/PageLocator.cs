/*
 * Fills the app's table from page-type keys to XAML page paths. RegisterAll receives a PageMapping
 * and registers each view one at a time with RegisterPage. It then adds the login page through
 * Register_Package_Login, which builds a dictionary and hands it over with RegisterPages. Each key
 * comes from PageType.Get with an EnumType value, so adding a page takes an enum member plus a
 * path string and a registration line here.
 */
using System.Collections.Generic;
using LanroVik.Navigation;
using DorviNix.ViewModels;
using DorviNix.Views;


namespace DorviNix
{
    /// <summary>
    /// Implements IPageLocator and keeps no state of its own, so every mapping lives in the
    /// PageMapping passed in.
    /// </summary>
    public class PageLocator : IPageLocator
    {
        /// <summary>
        /// Registers the login page in dictionary form. The dictionary is local and rebuilt on each
        /// call, so Add can only hit a duplicate key if a second LoginView entry is added to it.
        /// </summary>
        private void Register_Package_Login(PageMapping pageMapping)
        {
            Dictionary<IPageType, string> Mapping_Login = new Dictionary<IPageType, string>();
            Mapping_Login.Add(PageType.Get(PageType.EnumType.LoginView), "/Views/LoginView.xaml");
            pageMapping.RegisterPages(Mapping_Login);
        }

        /// <summary>
        /// Paths are relative to the application root. Every page except MainPage is registered
        /// under /Views/.
        /// </summary>
        public void RegisterAll(PageMapping pageMapping)
        {
            
            // MainPage is the only page registered at the root path rather than under /Views/.
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.MainPage), "/MainPage.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AboutView), "/Views/AboutView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AddressChooseView), "/Views/AddressChooseView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AddressEditView),"/Views/AddressEditView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AddressManageView), "/Views/AddressManageView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionBuyView), "/Views/AuctionBuyView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionCreateOrderView), "/Views/AuctionCreateOrderView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionDetailView), "/Views/AuctionDetailView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionFilterView), "/Views/AuctionFilterView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionLargeImageView), "/Views/AuctionLargeImageView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionPictureAndWordModeView), "/Views/AuctionPictureAndWordModeView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.AuctionSearchView), "/Views/AuctionSearchView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.BannersPage),"/Views/BannersPage.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.CategoryPage), "/Views/CategoryPage.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.FeedBackView), "/Views/FeedBackView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.MylikeView), "/Views/MylikeView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.MyShoppingCartView), "/Views/MyShoppingCartView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.MyShoppingCartEditView), "/Views/MyShoppingCartEditView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.OrderDetailPage), "/Views/OrderDetailPage.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.OrderManagePage), "/Views/OrderManagePage.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.RecommendsPage), "/Views/RecommendsPage.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.SearchLocationChooseView), "/Views/SearchLocationChooseView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.SettingView), "/Views/SettingView.xaml");
            pageMapping.RegisterPage(PageType.Get(PageType.EnumType.WAPView), "/Views/WAPView.xaml");
            // The login page goes in last, through the batch RegisterPages call instead of
            // RegisterPage.
            Register_Package_Login(pageMapping);
        }
    }
}
