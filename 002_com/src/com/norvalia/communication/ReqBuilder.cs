using System;
using com.norvalia.common;
/**
 * 请求报文构建工具接口
 */
namespace com.norvalia.communication
{
    /// <summary>
    /// Turns a ConnectorHelper plus a request type into the request text.
    /// </summary>
    public interface ReqBuilder
    {
        /**
         * 构建报文
         * 
         * @param req 入参数据
         * @param type 入参数据
         * @return 出参数据
         */
        String buildReq(ConnectorHelper req, int type);
    }
}
