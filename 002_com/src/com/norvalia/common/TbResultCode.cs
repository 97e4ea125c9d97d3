/*
 * Defines the result codes that requests, cache calls and callbacks return. Codes 0 to 12 report
 * success, pending, cache and state outcomes. Codes from 500 up report parse, request, network and
 * system failures. Many alias names follow, and each one equals an earlier code. Because of this,
 * comparing by value treats the aliases as one code, while Enum.ToString on such a value may print
 * any of the names that share it. Most codes carry a StringValue attribute that holds their
 * user-facing message.
 */
namespace com.norvalia.common
{
    /// <summary>
    /// 结果码
    /// </summary>
    public enum TbResultCode
    {
        /// <summary>
        /// The StringValue text is the message shown for the code. It is tied to the numeric value,
        /// so every alias of 0 shares this text.
        /// </summary>
        [StringValue("成功")]
        TBR_SUCCESS = 0,////成功
        /// <summary>
        /// 1 means success with cached data, while 3 only says the result came from the cache.
        /// </summary>
        [StringValue("成功，但结果来自缓存")]
        TBR_GET_CACHE_SUCCESS = 1,// 成功，但结果来自缓存
        [StringValue("成功，暂无数据")]
        TBR_ASYNC_SUCCESS = 2,//异步调用成功返回调用结果，暂无数据

        [StringValue("结果来自缓存")]
        TBR_GET_CACHE = 3,//结果来自缓存

        [StringValue("不发送请求")]
        TBR_NOT_SEND_REQUEST = 4,//不发送请求
        [StringValue("参数错误")]
        TBR_BAD_PARAM = 5,////参数错误
        [StringValue("不支持此操作")]
        TBR_NOT_SUPPORT = 6,//不支持此操
        [StringValue("操作无效")]
        TBR_INVALID_OPERATION = 7, // 操作无效
        [StringValue("请先登录")]
        TBR_NEED_LOGIN_FIRST = 8,
        [StringValue("访问驱动状态无效")]
        TBR_INVALID_STATE = 9,
        [StringValue("需要验证码")]
        TBR_LOGIN_NEED_CHECKCODE = 10,//需要验证码
        [StringValue("用户名或密码错误")]
        TBR_LOGIN_USERNAME_OR_PASSWORD_ERROR = 11, //用户名或密码错误
        [StringValue("验证码错误")]
        TBR_LOGIN_CHECKCODE_ERROR = 12, //验证码错误

        [StringValue("解析请求参数失败")]
        TBR_PARSE_REQ_FAIL = 500,
        [StringValue("请求处理失败,请稍后重试")]
        TBR_REQ_EXCEPTION_FAIL = 501,//请求处理失败,请稍后重试
        [StringValue("服务器响应数据不合法")]
        TBR_BAD_RESPONSE_DATA = 502,
        [StringValue("搜索无结果")]
        TBR_NO_SEARCH_RESULT = 503,//搜索无结果
        [StringValue("网络连接超时")]
        TBR_CONN_OVERTIME = 504,
        [StringValue("网络连接取消")]
        TBR_CONN_CANCLE = 505,
        [StringValue("网络连接错误")]
        TBR_CONN_ERROR = 506,
        [StringValue("基础库设置参数错误")]
        TBR_PARAM_ERR = 507,//基础库设置参数错误
        [StringValue("系统异常")]
        TBR_SYSTEM_ERROR = 508,
        /// <summary>
        /// This code and 510 and 511 carry no StringValue attribute, unlike the codes above.
        /// </summary>
        TBR_ERROR_NO_REMOTE_DATA_SOURCE = 509, // 没有服务器资源可请求数据集
        TBR_GET_CACHE_FAILURE = 510,//从缓存中获取数据失败

        /**
         * 充值错误码
         */
        TBR_RECHARGE_GET_ECARD_INFO_ACCOUNT_PARSE_ERR = 511,// 获取一卡通:获取账户解析数据错误

        /**
         * 同义名：与上面的结果码同值
         */
        NET_OK = TBR_SUCCESS,
        /// <summary>
        /// The aliases add names, not values. Because of that, a switch cannot use two aliases of
        /// one value as separate case labels, since the compiler rejects them as duplicates.
        /// </summary>
        TBR_NO_DATA = TBR_NO_SEARCH_RESULT,
        TBR_NET_ERROR = TBR_REQ_EXCEPTION_FAIL,
        TB_RESULT_SUCCESS = TBR_SUCCESS,
        TB_RESULT_GET_CACHED_DATA = TBR_GET_CACHE_SUCCESS,
        TB_RESULT_REQUEST_NOW = TBR_ASYNC_SUCCESS,
        TB_RESULT_START_REQUEST = TBR_ASYNC_SUCCESS,
        TB_RESULT_CACHE_EXIST = TBR_GET_CACHE,
        TB_RESULT_REQUEST_ALREADY = TBR_NOT_SEND_REQUEST,
        TB_RESULT_NO_DATA = TBR_NO_SEARCH_RESULT,
        TB_RESULT_ERROR_NO_NETWORK_CONNECTION = TBR_CONN_ERROR,

        // 成功
        RESULT_OK = TBR_SUCCESS,
        RESULT_SUCCESS = TBR_SUCCESS,
        RESULT_NOERROR = TBR_SUCCESS,
        RESULTCODE_SUCCESS = TBR_SUCCESS,
        SUCCESS = TBR_SUCCESS,
        tbReturnOk = TBR_SUCCESS,
        RESULT_OP_SUCCESS = TBR_SUCCESS,
        /// <summary>
        /// This name maps to success (0), not to a separate server-name result.
        /// </summary>
        RESULTCODE_NET_GET_SERVERNAME = TBR_SUCCESS,

        // 已发出请求，结果由回调返回
        PENDING = TBR_ASYNC_SUCCESS,
        /// <summary>
        /// Each pending alias equals 2: the call was accepted, and the real result arrives later
        /// through a callback.
        /// </summary>
        RESULT_PENDING = TBR_ASYNC_SUCCESS,
        WAIT_RESP = TBR_ASYNC_SUCCESS,
        RESULT_WAIT = TBR_ASYNC_SUCCESS,
        RESULT_WAITTING = TBR_ASYNC_SUCCESS,
        RESULT_WAITING_RESPONSE = TBR_ASYNC_SUCCESS,
        RESULT_UNDER_GOING = TBR_ASYNC_SUCCESS,
        RESULT_CONNECTING = TBR_ASYNC_SUCCESS,
        RESULTCODE_COMM_ON_CONNECTING = TBR_ASYNC_SUCCESS,
        RESULT_ASYNC = TBR_ASYNC_SUCCESS,
        RESULT_ASYNC_CALL = TBR_ASYNC_SUCCESS,
        RESULT_ASYNCHRONISM = TBR_ASYNC_SUCCESS,
        RESULT_NEEDASYNCDATAORREQUEST = TBR_ASYNC_SUCCESS,
        /// <summary>
        /// RESULT_NULL also maps to 2, so it reads as pending rather than as an empty result.
        /// </summary>
        RESULT_NULL = TBR_ASYNC_SUCCESS,

        // 无数据
        EMPTY = TBR_NO_SEARCH_RESULT,
        /// <summary>
        /// Each empty-result alias equals 503, including RESULTCODE_QUERY_ACK_ERROR.
        /// </summary>
        NO_DATA = TBR_NO_SEARCH_RESULT,
        RESULT_NO_DATA = TBR_NO_SEARCH_RESULT,
        RESULT_NODATA = TBR_NO_SEARCH_RESULT,
        RESULT_NO_MORE_DATA = TBR_NO_SEARCH_RESULT,
        RESULT_DATA_NULL = TBR_NO_SEARCH_RESULT,
        RESULT_NOCONTENT = TBR_NO_SEARCH_RESULT,
        RESULT_SEARCH_NULL = TBR_NO_SEARCH_RESULT,
        RESULT_ADVERTISE_NODATA = TBR_NO_SEARCH_RESULT,
        ADDR_LIST_EMPTY = TBR_NO_SEARCH_RESULT,
        RESULTCODE_QUERY_ACK_ERROR = TBR_NO_SEARCH_RESULT,

        // 服务器数据解析失败
        PARSE_ERROR = TBR_BAD_RESPONSE_DATA,
        /// <summary>
        /// Each parse-failure alias equals 502, the code for malformed server data.
        /// </summary>
        RESULT_PARSE_ERROR = TBR_BAD_RESPONSE_DATA,
        RESULT_PARSER_ERROR = TBR_BAD_RESPONSE_DATA,
        RESULT_PARSE_FAILED = TBR_BAD_RESPONSE_DATA,
        RESULT_JSON_ERROR = TBR_BAD_RESPONSE_DATA,
        RESULT_JSON_FORMAT_ERR = TBR_BAD_RESPONSE_DATA,
        RESULTCODE_JSON_PARSER_ERROR = TBR_BAD_RESPONSE_DATA,
        DATA_PARSER_ERROR = TBR_BAD_RESPONSE_DATA,
        RESULT_SERVER_DATA_ERROR = TBR_BAD_RESPONSE_DATA,
        RESULTCODE_UNKNOWN_CONTENT = TBR_BAD_RESPONSE_DATA,
        RESULTCODE_GETMEDIAFAILED = TBR_BAD_RESPONSE_DATA,

        // 其他失败
        ERROR_SERVICE = TBR_REQ_EXCEPTION_FAIL,
        RESULT_FAILED = TBR_REQ_EXCEPTION_FAIL,
        RESULTCODE_GETSERVERNAME_FAILED = TBR_REQ_EXCEPTION_FAIL,
        /// <summary>
        /// HTTP and connection errors map to 506, and user cancel maps to 505, while RESULT_FAILED
        /// uses the generic 501.
        /// </summary>
        RESULT_HTTP_ERROR = TBR_CONN_ERROR,
        RESULTCODE_NETWORK_CONNON_ERROR = TBR_CONN_ERROR,
        RESULT_USER_CANCEL = TBR_CONN_CANCLE,
        RESULT_UNSUPPORT = TBR_NOT_SUPPORT,
        RESULT_NOT_INIT = TBR_INVALID_STATE,
        RESULT_NODATAPROVIDER = TBR_ERROR_NO_REMOTE_DATA_SOURCE,
        PARAM_ERROR = TBR_BAD_PARAM,
        tbReturnParamerInvalid = TBR_BAD_PARAM,

        // 登录
        TBR_NEED_LOGIN = TBR_NEED_LOGIN_FIRST,
        /// <summary>
        /// Login aliases map to 8. The auth-code aliases map to 10 (code needed) and 12 (code
        /// wrong).
        /// </summary>
        RESULT_NEED_AUTHORISE = TBR_NEED_LOGIN_FIRST,
        RESULTCODE_NET_ERROR_NOT_LOGIN = TBR_NEED_LOGIN_FIRST,
        RESULTCODE_NET_ERROR_TAOKEN = TBR_NEED_LOGIN_FIRST,
        RESULT_LOGIN_NEED_AUTHCODE_ERROR = TBR_LOGIN_NEED_CHECKCODE,
        RESULT_LOGIN_AUTHCODE_ERROR = TBR_LOGIN_CHECKCODE_ERROR,
    }
}
