/*
 * Declares further constant classes and enums that alias BusinessRequestType and BaseRequestType
 * rows. It also holds retry and priority numbers, API names and parameter values, reply JSON keys
 * and log levels. Many rows are named more than once across these classes and in
 * com.norvalia.common, so one reply number can match several names. Changing a row's number in
 * BusinessRequestType moves every name taken from it.
 */
namespace com.norvalia.communication
{
    // The request types below are the names the helpers, their parsers and the business classes
    // use for the rows of BusinessRequestType. Each name takes the number of its row, so a reply
    // reaches the class that asked for it.

    public class CommandID
    {
        /// <summary>
        /// Each constant here equals its row's number at compile time; for instance,
        /// DO_ADD_AUCTION_COLLECTION equals CommonRes.REQTYPE_ADDOREDITAUCTIONSCOLLECTIONS.
        /// </summary>
        public const int DO_SEARCH_SHOP = BusinessRequestType.SEARCH_SHOP_PAGE;
        public const int DO_GET_HOT_WORD = BusinessRequestType.GET_SEARCH_HOTWORDS;
        /// <summary>
        /// Same row as TaoApiRequestType.TAOAPITYPE_TRADE_CREATETRADE.
        /// </summary>
        public const int DO_ORDERPAY_CREATE_TRADEORDER = BusinessRequestType.CREATE_TRADEORDER_REQ;
        public const int DO_GET_AUCTION_DESCRIPTION = BusinessRequestType.AUCTION_DESCRIPTION_REQ;
        /// <summary>
        /// These four collection rows are the same numbers that CommonRes names with REQTYPE_
        /// prefixes.
        /// </summary>
        public const int DO_ADD_AUCTION_COLLECTION = BusinessRequestType.ADD_FAV_AUCTION_REQ;
        public const int DO_ADD_SHOP_COLLECTION = BusinessRequestType.ADD_FAV_SHOP_REQ;
        public const int DO_DEL_AUCTION_COLLECTION = BusinessRequestType.DEL_FAV_AUCTION_REQ;
        public const int DO_DEL_SHOP_COLLECTION = BusinessRequestType.DEL_FAV_SHOP_REQ;
        /// <summary>
        /// This is the cart purchase row; the single-item purchase row is
        /// ConnectionManager.netType.BUYINFO_REQ.
        /// </summary>
        public const int DO_CART_TRADEBUY = BusinessRequestType.CART_TRADE_BUY_INFO_REQ;
        /// <summary>
        /// The three recharge rows are also named by ConnectionManager.netType's
        /// GET_CHARGECATEGORYLIST, ECARD_STOCK and CREATE_ORDER.
        /// </summary>
        public const int DO_RECHARGE_GET_CATEGORY_LIST = BusinessRequestType.RECHARGE_GET_CHARGE_CATEGORY_LIST;
        public const int DO_RECHARGE_GET_ITEM_INFO = BusinessRequestType.RECHARGE_GET_MOBILE_ECARD_ITEM_INFO_REQ;
        public const int DO_RECHARGE_CREATE_ORDER = BusinessRequestType.RECHARGE_CREATE_ORDER_REQ;
    }

    public class HttpRequestType
    {
        /// <summary>
        /// The waterfall feed read from the cache (not saved again); the feed from the server
        /// arrives as REQUEST_TYPE_WF_MORE (saved to the cache).
        /// </summary>
        public const int REQUEST_TYPE_WF_SINGLE = BaseRequestType.FETCH_CACHE_DATA;
        public const int REQUEST_TYPE_WF_MORE = BusinessRequestType.GET_WATERFALL_REQ;
        public const int REQUEST_TYPE_WF_URL = BusinessRequestType.GET_WATERFALL_URL_REQ;
        public const int REQUEST_TYPE_GET_TRADES_DETAIL_COUNT_NUM = BusinessRequestType.GET_TRADESRECORD_REQ;
        /// <summary>
        /// Equal to CommonReqType.ViewAuction.
        /// </summary>
        public const int REQUEST_TYPE_AUCTION_DETAIL_INFO = BusinessRequestType.AUCTION_DETAIL_REQ;
        public const int REQUEST_TYPE_AUCTION_DETAIL_IMAGE = BusinessRequestType.AUCTION_DETAIL_IMAGE_REQ;
        public const int REQUEST_TYPE_GET_LOGISTICS_DETAIL_SEARCH = BusinessRequestType.GET_LOGISTICSDETAIL_REQ;
        /// <summary>
        /// Equal to ConnectionManager.netType.GET_PROVINCE_DIVISION; the child-division row is
        /// likewise NorvaliaReqTypeEnum.REQ_ID_GET_DIVISION_CHILD.
        /// </summary>
        public const int REQUEST_TYPE_DIVISION = BusinessRequestType.GET_PROVINCE_REQ;
        public const int REQUEST_TYPE_DIVISIONCHILD = BusinessRequestType.GET_DIVISIONCHILD_REQ;
    }

    public class ConnectionManager
    {
        public enum netType
        {
            /// <summary>
            /// As enum members, these need an int cast to compare with the int constants of the
            /// same rows; GET_SEARCHSUGGESTION equals
            /// TaoApiRequestType.TAOAPITYPE_TOP_SEARCH_SUGGESTION.
            /// </summary>
            GET_SEARCHSUGGESTION = BusinessRequestType.GET_SEARCH_SUGGESTION,
            BUYINFO_REQ = BusinessRequestType.TRADE_BUY_INFO_REQ,
            GET_PROVINCE_DIVISION = BusinessRequestType.GET_PROVINCE_REQ,
            GET_CHARGECATEGORYLIST = BusinessRequestType.RECHARGE_GET_CHARGE_CATEGORY_LIST,
            ECARD_STOCK = BusinessRequestType.RECHARGE_GET_MOBILE_ECARD_ITEM_INFO_REQ,
            CREATE_ORDER = BusinessRequestType.RECHARGE_CREATE_ORDER_REQ,
        }

        /// <summary>
        /// 作为重试次数传给 SendApiRequest
        /// </summary>
        public enum priority
        {
            COMM_REQUEST = 1,
        }
    }

    public enum CommonReqType
    {
        ViewAuction = BusinessRequestType.AUCTION_DETAIL_REQ,
        GetUserInfo = BusinessRequestType.GET_USERINFO_REQ,
        /// <summary>
        /// This row and the four after it are also ReqType4ItemHot's SELFDOM constants, in the same
        /// order.
        /// </summary>
        CenterGetDomainList = BusinessRequestType.GET_CHANNELLIST_REQ,
        GetAuctionByChannel = BusinessRequestType.GET_AUCTIONLIST_BYCHANNEL_REQ,
        GetAuctionByUser = BusinessRequestType.GET_AUCTIONLIST_BYUSER_REQ,
        AddAuctionAttention = BusinessRequestType.ADD_AUCTION_ATTENTION_REQ,
        DelAuctionAttention = BusinessRequestType.DEL_AUCTION_ATTENTION_REQ,
    }

    public enum NorvaliaReqTypeEnum
    {
        /// <summary>
        /// Same row as TBEventType.STATISTICS_COUNT and RequestType.NEWPIE_STATISTIC.
        /// </summary>
        REQ_ID_STATISTICS_COUNT = BusinessRequestType.STATISTIC_REQ,
        /// <summary>
        /// These two favorite-list rows are CommonRes.REQTYPE_GETAUCTIONCOLLECTIONS and
        /// REQTYPE_GETSHOPCOLLECTIONS.
        /// </summary>
        REQ_ID_GET_COLLECTION_AUCTIONLIST = BusinessRequestType.GET_FAVLIST_AUCTION_REQ,
        REQ_ID_GET_COLLECTION_SHOPLIST = BusinessRequestType.GET_FAVLIST_SHOP_REQ,
        /// <summary>
        /// Equal to TaoApiRequestType.TAOAPITYPE_SHOPINFO.
        /// </summary>
        REQ_ID_GET_SHOPINFO = BusinessRequestType.GET_SHOPINFO_REQ,
        REQ_ID_GET_DIVISION_CHILD = BusinessRequestType.GET_DIVISIONCHILD_REQ,
    }

    public class ReqType4ItemHot
    {
        public const int SELFDOM_GET_CHANNEL = BusinessRequestType.GET_CHANNELLIST_REQ;
        public const int SELFDOM_GET_CHANNEL_PRODUCT = BusinessRequestType.GET_AUCTIONLIST_BYCHANNEL_REQ;
        public const int SELFDOM_GET_STAR_ATTEN = BusinessRequestType.GET_AUCTIONLIST_BYUSER_REQ;
        public const int SELFDOM_SET_STAR_ATTEN = BusinessRequestType.ADD_AUCTION_ATTENTION_REQ;
        public const int SELFDOM_DEL_STAR_ATTEN = BusinessRequestType.DEL_AUCTION_ATTENTION_REQ;
    }

    public class ReqType4NorvaliaSkins
    {
        /// <summary>
        /// Equal to CommandID.DO_GET_HOT_WORD.
        /// </summary>
        public const int SEARCH_HOTWORD = BusinessRequestType.GET_SEARCH_HOTWORDS;
        /// <summary>
        /// Same row as BusinessServiceRequestType.addAuctionComment; the row of
        /// addAuctionCommentForMall has no other name here.
        /// </summary>
        public const int ADD_COMMENT = BusinessRequestType.ADD_C_AUCTIONCOMMENT_REQ;
    }

    public enum BusinessServiceRequestType
    {
        /// <summary>
        /// Equal to TaoApiRequestType.TAOAPITYPE_GETTRADEFULLINFO, and getConfirmGoodsUrl below
        /// equals RequestType.NEWPIE_TRADE_GET_CONFIRMGOODURL.
        /// </summary>
        getTradeFullInfo = BusinessRequestType.GET_TRADEFULLINFO_REQ,
        getConfirmGoodsUrl = BusinessRequestType.GET_CONFIRMGOODSURL_REQ,
        addAuctionComment = BusinessRequestType.ADD_C_AUCTIONCOMMENT_REQ,
        addAuctionCommentForMall = BusinessRequestType.ADD_B_AUCTIONCOMMENT_REQ,
        /// <summary>
        /// Same row as ReqEvents.LMT_TICK_NOTIFY_DELIVERY.
        /// </summary>
        remindSeller = BusinessRequestType.REMIND_LOGISTICS_REQ,
    }

    public class ReqEvents
    {
        public const int LMT_TICK_NOTIFY_DELIVERY = BusinessRequestType.REMIND_LOGISTICS_REQ;
        /// <summary>
        /// Same row as CommonReqType.GetUserInfo.
        /// </summary>
        public const int SYNC_ACCOUNTINFO = BusinessRequestType.GET_USERINFO_REQ;
    }

    public class TBEventType
    {
        public const int STATISTICS_COUNT = BusinessRequestType.STATISTIC_REQ;
    }

    // Passed to SendApiRequest as its retry count.

    public enum TBApiRequestType
    {
        /// <summary>
        /// Zero, like ReqPriority.MESS_PRI_AS_ONCE and RequestMethod.GET_ASYNC below;
        /// ConnectionManager.priority.COMM_REQUEST and RequestContentType.JSON_TYPE give 1 instead.
        /// </summary>
        AT_ONCE_CALLBACK = 0,
    }

    public class ReqPriority
    {
        public const int MESS_PRI_AS_ONCE = 0;
    }

    public enum RequestMethod
    {
        GET_ASYNC = 0,
    }

    /// <summary>
    /// 接口名与参数
    /// </summary>
    public class API_CONST
    {
        /// <summary>
        /// Takes its text from ConnectorHelper.PROTOCOL_PARAM_API, so both names stay identical.
        /// </summary>
        public const string API = ConnectorHelper.PROTOCOL_PARAM_API;
        public const string API_SEARCH_SHOP = "com.norvalia.search.api.searchShop";
        public const string API_CREATE_TRADEORDER = "mtop.trade.createOrder";
        public const string API_ADDORDEL_COLLECTION = "com.norvalia.client.favorite.manage";
        public const string API_FUNC_COMMON = "func";
        public const string API_FUNC_ADD_AUCTION = "addAuction";
        public const string API_FUNC_ADD_SHOP = "addShop";
        public const string API_FUNC_DEL_AUCTION = "delAuction";
        public const string API_FUNC_DEL_SHOP = "delShop";
    }

    /// <summary>
    /// 应答JSON与解析结果的键
    /// </summary>
    public class SynConst
    {
        /// <summary>
        /// The first five keys take ProtocolCode's text and change with it; JO_DATA_LIST and JO_NUM
        /// are fixed literals.
        /// </summary>
        public const string JO_DATA = com.norvalia.def.ProtocolCode.JsonKey_Data;
        public const string JO_ERR_CODE = com.norvalia.def.ProtocolCode.ResultDict_ErrorCode;
        public const string K_RESULTDATA = com.norvalia.def.ProtocolCode.ResultDict_ResultData;
        public const string JO_PAGE_INFO = com.norvalia.def.ProtocolCode.ResultDict_PageInfo;
        public const string JO_STATUS = com.norvalia.def.ProtocolCode.ResultDict_Status;
        public const string JO_DATA_LIST = "itemArray";
        public const string JO_NUM = "totalResults";
    }

    public class ChargeConstant
    {
        /// <summary>
        /// 充值交易类型
        /// </summary>
        public const string RCG_STATIC_TRADETYPE = "mobile";
    }

    public enum ErrorLevelEnum
    {
        /// <summary>
        /// Same numbers as LogLevel.INFO and LogLevel.ERROR in com.norvalia.common; Notify adds
        /// LogMgr's warning level, which LogLevel lacks.
        /// </summary>
        Info = com.norvalia.common.LogMgr.LOG_INFO,
        Error = com.norvalia.common.LogMgr.LOG_ERROR,
        Notify = com.norvalia.common.LogMgr.LOG_LEVEL_WARN,
    }
}
