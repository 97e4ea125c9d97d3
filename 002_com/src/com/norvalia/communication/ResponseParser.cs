/*
 * Declares three response operations: parsing text given an error code, finishing with an escape
 * flag, and returning the ResponseObj.
 */
using System;
using com.norvalia.common;

/**
 * Http包解析
 */

namespace com.norvalia.communication
{
    public interface ResponseParser
    {
        /**
         * 解析
         */
        TbResultCode parse(String strData, TbResultCode errCode);
        TbResultCode finish(Boolean isNeedEscape);
        ResponseObj getResponseObj();
    }
}
