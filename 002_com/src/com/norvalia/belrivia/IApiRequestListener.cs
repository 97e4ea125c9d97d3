using System;
using com.norvalia.common;
using System.Collections.Generic;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// requestResult may be null, so check it before reading. The context comes back exactly as
    /// passed in, with no processing.
    /// </summary>
    public interface IApiRequestListener
    {

        /// <summary>
        /// 请求完成情况
        /// </summary>
        /// <param name="reqType">
        ///            请求类型,由app来定义
        /// </param>
        /// <param name="result">
        ///            请求结果 Code
        /// </param>
        /// <param name="description">
        ///            对某些事件的描述信息,比如强制取消和重复请求时有描述信息,请求完成时为空
        /// </param>
        /// <param name="context">
        ///            请求传入的context，Api将透传该context，不对其做任何处理
        /// </param>
        /// <param name="requestResult">
        ///            请求返回参数 可能为null
        /// </param>
        void AsyncRequestCallback(int reqType, TbResultCode result, String description, Object context, Dictionary<String, Object> requestResult);
    }
}
