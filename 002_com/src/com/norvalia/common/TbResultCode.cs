namespace com.norvalia.common
{
    /// <summary>
    /// 结果码
    /// </summary>
    public enum TbResultCode
    {
        /// <summary>
        /// StringValue holds the user-facing text for each code. Codes 0 to 3 report success or
        /// cached results, 4 to 12 are request and login outcomes, and 500 and up are failures.
        /// </summary>
        [StringValue("成功")]
        TBR_SUCCESS = 0,////成功
        [StringValue("成功，但结果来自缓存")]
        TBR_GET_CACHE_SUCCESS = 1,// 成功，但结果来自缓存
        /// <summary>
        /// Means the job was only queued. The data arrives later through a callback.
        /// </summary>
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
        /// Codes from 509 onward have no StringValue attribute.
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
        TBR_NO_DATA = TBR_NO_SEARCH_RESULT,
        TBR_NET_ERROR = TBR_REQ_EXCEPTION_FAIL,
    }
}
