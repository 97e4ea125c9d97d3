/*
 * Holds request method names as string constants, grouped by feature: login, search, item detail,
 * orders, addresses, home page, settings, feedback, banners, recommendations and shopping cart.
 * The price-ascending search list model returns Search_priceasc_req from its GetMethod.
 */
namespace DorviNix {
	public class RequestMethod {
		// 登陆相关{
		public const string Login_req = "LOGIN_REQ";
		public const string Login_auto_req = "LOGIN_AUTO_REQ";
		// 登陆相关}

		// 搜索相关{
		public const string Search_popularity_req = "SEARCH_POPULARITY_REQ";
		/// <summary>
		/// Popularity, price ascending, price descending and sales volume sorts each have their own
		/// constant.
		/// </summary>
		public const string Search_priceasc_req = "SEARCH_PRICEASC_REQ";
		public const string Search_pricedesc_req = "SEARCH_PRICEDESC_REQ";
		public const string Search_volume_req = "SEARCH_VOLUME_REQ";
		public const string Search_Suggesstion_req = "SEARCH_SUGGESSTION_REQ";
		// 搜索相关}

		// 宝贝详情相关{	
		public const string Auction_detail_req = "AUCTION_DETAIL_REQ";
		public const string Auction_comment_req = "AUCTION_COMMENT_REQ";
		public const string Auction_createorder_req = "AUCTION_CREATEORDER_REQ";
		public const string Auction_address_req = "AUCTION_ADDRESS_REQ";
		public const string Auction_tradebuyinfo_req = "AUCTION_TRADEBUYINFO_REQ";
		public const string Auction_picture_word_req = "AUCTION_PICTURE_WORD_REQ";
		/// <summary>
		/// The cart version of the trade buy info request is a separate constant from the
		/// single-item one above it.
		/// </summary>
		public const string Auction_cart_tradebuyinfo_req = "AUCTION_CART_TRADEBUYINFO_REQ";

		// 宝贝详情相关}

		// 订单管理相关{
		public const string OrderManage_waitToPay_req = "WAIT_BUYER_PAY";
		/// <summary>
		/// Unlike most constants here, the order management values are trade status words with no
		/// _REQ suffix.
		/// </summary>
		public const string OrderManage_waitToConfirm_req = "WAIT_BUYER_CONFIRM_GOODS";
		public const string OrderManage_finished = "TRADE_FINISHED";
		// 订单管理相关}

		// 订单详情相关{
		public const string OrderDetail_logistics_req = "LOGISTICS_REQ";
		// 订单详情相关}

		// 收货地址相关{
		public const string Address_GetList_req = "GET_ADDRESS_LIST_REQ";
		public const string Address_SetDefault_req = "SETDEFAULT_ADDRESS_REQ";
		/// <summary>
		/// Edit and modify address are two distinct constants with different values.
		/// </summary>
		public const string Address_Edit_req = "EDIT_ADDRESS_REQ";
		public const string Address_Delete_req = "DEL_ADDRESS_REQ";
		public const string Address_Add_req = "CREATE_ADDRESS_REQ";
		public const string Address_Modify_req = "MODIFY_ADDRESS_REQ";
		// 收货地址相关}

		// 首页相关{
		public const string Main_banner_req = "MAIN_BANNER_REQ";
		public const string Main_recommend_req = "MAIN_RECOMMEND_REQ";
		public const string Main_category_req = "MAIN_CATEGORY_REQ";
		// 首页相关}

		// 我的淘宝 - 设置相关{
		public const string GetUserInfo_req = "GET_USER_INFO_REQ";
		// 我的淘宝 - 设置相关}

		// 我的淘宝 - 设置 - 格子铺设置{
		public const string Setting_clear_cache_req = "SETTING_CLEAR_CHACHE_REQ";
		// 我的淘宝 - 设置 - 格子铺设置}

		// 我的淘宝 - 意见反馈{
		public const string User_feedback_req = "USER_FEEDBACK_REQ";
		// 我的淘宝 - 意见反馈}

		// 所有幻灯片{
		public const string AllBanner_req = "ALL_BANNER_REQ";
		// 所有幻灯片}

		// 所有推荐{
		public const string AllRecommend_req = "ALL_RECOMMEND_REQ";
		// 所有推荐}

		// 购物车{
		public const string ShoppingCart_GetList_req = "GET_ALL_SHOPPINGCART_LIST";
		/// <summary>
		/// Of the cart constants, only pay and create order end in _REQ. The list, delete and
		/// update names do not.
		/// </summary>
		public const string ShoppingCart_Del_req = "DEL_SHOPPINGCART";
		public const string ShoppingCart_Update_req = "UPDATE_SHOPPINGCART";
		public const string ShoppingCart_Pay_req = "SHOPPINGCART_PAY_REQ";
		public const string ShoppingCart_CreateOrder_req = "SHOPPINGCART_CREATEORDER_REQ";
		// 购物车}
	}
}
