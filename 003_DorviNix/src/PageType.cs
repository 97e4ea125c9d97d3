using System;
using LanroVik.Navigation;

namespace DorviNix
{
	public class PageType : IPageType, IEquatable<IPageType>
	{
		public enum EnumType
		{
            MainPage,
            AboutView,
            AddressChooseView,
            AddressEditView,
            AddressManageView,
            AuctionBuyView,
            AuctionCreateOrderView,
            AuctionDetailView,
            AuctionFilterView,
            AuctionLargeImageView,
            AuctionPictureAndWordModeView,
            AuctionSearchView,
            BannersPage,
            CategoryPage,
            FeedBackView,
            LoginView,
            MylikeView,
            MyShoppingCartView,
            MyShoppingCartEditView,
            OrderDetailPage,
            OrderManagePage,
            RecommendsPage,
            SearchLocationChooseView,
            SettingView,
            WAPView
		}

		private EnumType _type;

		public PageType(EnumType type)
		{
			_type = type;
		}

		/// <summary>
		/// Equal only to another PageType with the same EnumType. Get returns a new instance each
		/// time, so compare with Equals, not ==.
		/// </summary>
		public bool Equals(IPageType other)
		{
			PageType otherType = other as PageType;
			return otherType != null && _type.Equals(otherType._type);
		}

		public override bool Equals(object obj) { return Equals(obj as IPageType); }

		public override int GetHashCode() { return _type.GetHashCode(); }

		public static PageType Get(string type)
		{
			// The name match ignores case. An unknown name throws ArgumentException, and a numeric
			// string is parsed as the enum's number.
			return Get((EnumType)Enum.Parse(typeof(EnumType), type, true));
		}

		public static PageType Get(EnumType type)
		{
			return new PageType(type);
		}
	}
}
