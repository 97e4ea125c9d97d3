/*
 * Builds a request body from the helper's parameter map by converting each value to a string in
 * enumeration order. The result holds the last value converted, or an empty string when the map is
 * empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.norvalia.communication
{
    class UrlDataReqBuilder : ReqBuilder
    {
        public virtual string buildReq(ConnectorHelper req, int type)
        {
            //组装请求的URL
            Dictionary<string, object> param = req.GetParams();
            IEnumerator iter = param.Keys.GetEnumerator();
            string PostData = "";
            while (iter.MoveNext())
            {
                string key = (string)iter.Current;
                PostData = Convert.ToString(param[key]);
            }
            return PostData;
        }
    }
}
