/*
 * Lists the integer codes that tell business requests apart. Connector helpers store one of these
 * as their ReqType, and handlers such as SyncPaser and AsyncRequestCallback switch on the same
 * value to choose how a reply is handled, so each code must stay unique. The constructor sets
 * MaxTypeNum to 400, and every code listed is below that value.
 */
namespace com.norvalia.communication
{
	public class BusinessRequestType: BaseRequestType
	{
        /// <summary>
        /// Codes 201 to 230 run without gaps; 231 to 250 are not used.
        /// </summary>
        public const int GET_URL_CONFIG_REQ = 201;
        public const int CHECK_UPGRADE_REQ = 202;
        public const int STATISTIC_REQ = 203;
        public const int SEARCH_ITEM_PAGE = 204;
        public const int SEARCH_SHOP_PAGE = 205;
        public const int SEARCH_SHOP_AUCTION_PAGE = 206;
        public const int GET_SEARCH_CATEGORY_REQ = 207;
        public const int GET_SEARCH_HOTWORDS = 208;
        public const int GET_SEARCH_SUGGESTION = 209;
        public const int ADVERTISE_BRIEFDATA = 210;
        public const int ADVERTISE_DETAILLIST = 211;
        public const int GET_WATERFALL_REQ = 212;
        public const int GET_WATERFALL_URL_REQ = 213;
        /// <summary>
        /// Used by SucaiAuctionConnHelper as its request type and as the case its SyncPaser parses.
        /// </summary>
        public const int GET_SUCAI_AUCTION_REQ = 214;
        public const int GET_TRADESRECORD_REQ = 215;
        public const int GET_TRADEFULLINFO_REQ = 216;
        public const int GET_TRADESCOUNT_REQ = 217;
        public const int GET_PROMOTION_REQ = 218;
        public const int TRADE_BUY_INFO_REQ = 219;
        public const int CREATE_TRADEORDER_REQ = 220;
        public const int GET_CONFIRMGOODSURL_REQ = 221;
        public const int ADD_C_AUCTIONCOMMENT_REQ = 222;
        /// <summary>
        /// Set as the request type by AddCommentForMallConnHelper, whose SyncPaser parses only this
        /// code.
        /// </summary>
        public const int ADD_B_AUCTIONCOMMENT_REQ = 223;
        public const int AUCTION_COMMENT_REQ = 224;
        public const int AUCTION_DESCRIPTION_REQ = 225;
        public const int AUCTION_DETAIL_REQ = 226;
        public const int AUCTION_SKU_REQ = 227;
        public const int AUCTION_HTML_DETAIL_REQ = 228;
        /// <summary>
        /// AuctionDetailImageImp handles responses carrying this code in its callback.
        /// </summary>
        public const int AUCTION_DETAIL_IMAGE_REQ = 229;
        public const int ITEM_BUY_DELIVERINFO_REQ = 230;
        /// <summary>
        /// The second block starts at 251 and runs to 287 without gaps.
        /// </summary>
        public const int ADD_FAV_AUCTION_REQ = 251;
        public const int ADD_FAV_SHOP_REQ = 252;
        public const int DEL_FAV_AUCTION_REQ = 253;
        public const int DEL_FAV_SHOP_REQ = 254;
        public const int GET_FAVLIST_AUCTION_REQ = 255;
        public const int GET_FAVLIST_SHOP_REQ = 256;
        public const int GET_ADDRESSLIST_REQ = 257;
        public const int CREATE_ADDRESS_REQ = 258;
        public const int DEL_ADDRESS_REQ = 259;
        public const int EDIT_ADDRESS_REQ = 260;
        public const int SETDEFAULT_ADDRESS_REQ = 261;
        public const int GET_LOGISTICSLIST_REQ = 262;
        public const int GET_LOGISTICSDETAIL_REQ = 263;
        public const int REMIND_LOGISTICS_REQ = 264;
        public const int GET_USERINFO_REQ = 265;
        public const int GET_SHOPINFO_REQ = 266;
        public const int GET_SHOPRATEINFO_REQ = 267;
        public const int USERFEEDBACK_REQ = 268;
        public const int GET_MAINCATEGORY_REQ = 269;
        public const int GET_PROVINCE_REQ = 270;
        public const int GET_DIVISIONCHILD_REQ = 271;
        public const int LOGIN_REQ = 272;
        public const int AUTO_LOGIN_REQ = 273;
        public const int GET_APPTOKEN = 274;
        public const int LOGIN_RSA_REQ = 275;
        public const int GET_REMOTEPAGE_REQ = 276;
        public const int ADD_AUCTION_CART_REQ = 277;
        public const int DEL_AUCTION_CART_REQ = 278;
        public const int UPDATE_AUCTIONCOUNT_CART_REQ = 279;
        public const int ADDFAV_AUCTION_CART_REQ = 280;
        public const int GET_CART_AUCTIONLIST_REQ = 281;
        public const int CART_TRADE_BUY_INFO_REQ = 282;
        public const int CREATE_CART_ORDER_REQ = 283;
        public const int GET_CHANNELLIST_REQ = 284;
        public const int GET_AUCTIONLIST_BYCHANNEL_REQ = 285;
        public const int GET_AUCTIONLIST_BYUSER_REQ = 286;
        public const int ADD_AUCTION_ATTENTION_REQ = 287;
        /// <summary>
        /// 288 is skipped, so this code comes two after 287.
        /// </summary>
        public const int DEL_AUCTION_ATTENTION_REQ = 289;
        public const int RECHARGE_GET_CHARGE_CATEGORY_LIST = 290;
        public const int RECHARGE_GET_MOBILE_ECARD_ITEM_INFO_REQ = 291;
        public const int RECHARGE_CREATE_ORDER_REQ = 292;
        /// <summary>
        /// 293 to 299 are not used; the last block runs from 300 to 306.
        /// </summary>
        public const int SMS_CHARGE_REQ = 300;
        public const int GET_CHARGEITEM_REQ = 301;
        public const int CREATE_CHARGEORDER_REQ = 302;
        public const int FETCH_CHARGEITEM_REQ = 303;
        public const int CREATE_ALIPAY_ORDER_REQ = 304;
        public const int ALIPAY_TAOBAOJOB = 305;
        public const int ALIPAY_TAOBAOPAY = 306;

        public BusinessRequestType()
            : base()
		{
			// This assignment runs after the base constructor, so it replaces any value the base
			// set.
			MaxTypeNum = 400;
		}
	}
}
