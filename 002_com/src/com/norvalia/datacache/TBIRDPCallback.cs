/*
 * Declares a callback that reports a data request's type, result, description and caller context.
 */
using System;
using com.norvalia.common;

namespace com.norvalia.datacache
{

    /// <summary>
    /// 异步调用的数据提供者的回调函数
    /// </summary>
    public interface TBIRDPCallback
    {
        void AsyncDataCallback(int reqType, TbResultCode result, String desc, Object context);
    }
}
