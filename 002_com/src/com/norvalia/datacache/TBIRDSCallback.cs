/*
 * Declares a completion callback that delivers a list of objects, a start value, PageInfo and the
 * caller's context.
 */
using System;
using System.Collections.Generic;
using com.norvalia.belrivia;
using com.norvalia.common;

namespace com.norvalia.datacache
{
    public interface TBIRDSCallback
    {

        void onFinish(int reqType, TbResultCode result, String desc, int start, List<Object> data, PageInfo pi, Object context);

    }
}
