/*
 * Declares the callback that delivers a request's type, result code, description and caller
 * context.
 */
using System;
using com.norvalia.common;
namespace com.norvalia.communication
{
    /**
     * 异步接口回调
     */
    public interface SapiCallback
    {
        void onSAPICallback(int reqType, TbResultCode result, String description, object context);
    }
}
