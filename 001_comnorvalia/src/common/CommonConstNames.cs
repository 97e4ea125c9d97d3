/*
 * Collects integer, string and enum constants that alias BusinessRequestType rows, BaseRequestType
 * rows, TbResultCode values and LogMgr levels under the names the business classes use. It also
 * holds a small key-value store over PersistMgr. Several names repeat one number, such as
 * REQTYPE_ADDOREDITAUCTIONSCOLLECTIONS and CommandID.DO_ADD_AUCTION_COLLECTION, so they are
 * interchangeable when matching a reply.
 */
using System;
using com.norvalia.communication;

namespace com.norvalia.common
{
    // Request types, result codes, log levels and settings the business classes name. Request
    // types take the number of their BusinessRequestType row; result codes are TbResultCode values.

    public class CommonRes
    {
        public const int REQTYPE_GETMEDIA = BaseRequestType.FETCH_PICTUR;
        public const int REQTYPE_UPDATE = BusinessRequestType.CHECK_UPGRADE_REQ;
        public const int REQTYPE_ADDOREDITAUCTIONSCOLLECTIONS = BusinessRequestType.ADD_FAV_AUCTION_REQ;
        public const int REQTYPE_ADDOREDITSHOPSCOLLECTIONS = BusinessRequestType.ADD_FAV_SHOP_REQ;
        public const int REQTYPE_DELETEAUCTIONSCOLLECTIONS = BusinessRequestType.DEL_FAV_AUCTION_REQ;
        public const int REQTYPE_DELETESHOPSCOLLECTIONS = BusinessRequestType.DEL_FAV_SHOP_REQ;
        public const int REQTYPE_GETAUCTIONCOLLECTIONS = BusinessRequestType.GET_FAVLIST_AUCTION_REQ;
        public const int REQTYPE_GETSHOPCOLLECTIONS = BusinessRequestType.GET_FAVLIST_SHOP_REQ;
        /// <summary>
        /// 这两个类型不发请求，取BusinessRequestType的空号
        /// </summary>
        public const int REQTYPE_GETSERVERNAME = 232;
        /// <summary>
        /// This is also a fixed number rather than an alias, so it has to stay clear of every
        /// BusinessRequestType row.
        /// </summary>
        public const int REQTYPE_GETAUCTIONHISTORYGOODRATERATE = 233;
    }

    public class TaoApiRequestType
    {
        public const int TAOAPITYPE_TOP_SEARCH_SUGGESTION = BusinessRequestType.GET_SEARCH_SUGGESTION;
        public const int TAOAPITYPE_GETTRADEFULLINFO = BusinessRequestType.GET_TRADEFULLINFO_REQ;
        /// <summary>
        /// Shares its row with NEWPIE_TRADE_GETALLPROMOTION in RequestType, so replies for either
        /// name carry the same number.
        /// </summary>
        public const int TAOAPITYPE_ITEMMULTIPROM = BusinessRequestType.GET_PROMOTION_REQ;
        public const int TAOAPITYPE_TRADE_CREATETRADE = BusinessRequestType.CREATE_TRADEORDER_REQ;
        public const int TAOAPITYPE_GETADDRESS = BusinessRequestType.GET_ADDRESSLIST_REQ;
        public const int TAOAPITYPE_SHOPINFO = BusinessRequestType.GET_SHOPINFO_REQ;
    }

    public enum ApiResultCode
    {
        APIRESULT_FETCH_SHOP_RATE = BusinessRequestType.GET_SHOPRATEINFO_REQ,
        APIRUEST_FETCH_REMOTEPAGEDATA = BusinessRequestType.GET_REMOTEPAGE_REQ,
    }

    public class IConstValues
    {
        /// <summary>
        /// These int copies of TbResultCode let a result be compared with a plain int without a
        /// cast; CommonResCode below gives the same numbers as enum members.
        /// </summary>
        public const int NET_SUCCESS = (int)TbResultCode.TBR_SUCCESS;
        public const int ERR_UNKNOW = (int)TbResultCode.TBR_REQ_EXCEPTION_FAIL;
    }

    public class TbErrorCode
    {
        public const int SUCCESS = (int)TbResultCode.TBR_SUCCESS;
        public const int DATA_PARSER_ERROR = (int)TbResultCode.TBR_BAD_RESPONSE_DATA;
    }

    public enum CommonResCode
    {
        ResultOK = (int)TbResultCode.TBR_SUCCESS,
        RESULT_ERANDERR = (int)TbResultCode.TBR_REQ_EXCEPTION_FAIL,
        RESULT_NETWORDERROR = (int)TbResultCode.TBR_CONN_ERROR,
    }

    /// <summary>
    /// 应答 ret 中的结果码
    /// </summary>
    public class NorvaliaApiRetCode
    {
        public const string SUCCESS = "SUCCESS";
        public const string ACCOUNT_PARSE_ERR = "ACCOUNT_PARSE_ERR";
    }

    /// <summary>
    /// 作为重试次数传给 SendApiRequest
    /// </summary>
    public enum RequestContentType
    {
        JSON_TYPE = 1,
    }

    public enum ChannelCate
    {
        CHANNEL_CATE_NORMAL = 0,
    }

    public class BusinessConfigStr
    {
        /// <summary>
        /// api3.do 网关
        /// </summary>
        public const string REQBASEURL = "http://api.m.norvalia.com/rest/api3.do?";
    }

    // Log levels handed to LogMgr.log.

    public enum LogLevel
    {
        /// <summary>
        /// The level numbers come from LogMgr; ErrorLevelEnum in the communication namespace maps
        /// the same two numbers and adds a warning level.
        /// </summary>
        INFO = LogMgr.LOG_INFO,
        ERROR = LogMgr.LOG_ERROR,
    }

    public enum LogType
    {
        COMM_LOG = LogMgr.TRANSPORT_INFO,
    }

    public enum LOG_TYPE
    {
        /// <summary>
        /// Carries the same number as LogLevel.INFO.
        /// </summary>
        LOG_USER = LogMgr.LOG_INFO,
    }

    public class TaoLog
    {
        public enum logLevel
        {
            ERROR = LogMgr.LOG_ERROR,
        }
    }

    /// <summary>
    /// 统计用的键值存储，保存在 PersistMgr 中
    /// </summary>
    public class Store
    {
        /// <summary>
        /// The single shared instance is created by the first getInstance call and returned to
        /// every later one.
        /// </summary>
        private static Store m_instance = null;

        public static Store getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new Store();
            }
            return m_instance;
        }

        /// <summary>
        /// 未保存过的键返回 ""
        /// </summary>
        public string getStore(string key)
        {
            // Convert.ToString turns the loaded object into text, so a null from load reaches the
            // caller as "" and any other value as its own text.
            return Convert.ToString(PersistMgr.getInstance().load(key));
        }

        public void writeStore(string key, string value)
        {
            // Writes through PersistMgr under the same key that getStore reads, with no caching in
            // this class.
            PersistMgr.getInstance().store(key, value);
        }
    }
}
