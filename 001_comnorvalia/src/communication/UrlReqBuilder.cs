/*
 * Builds a query string from the helper's parameters. Each pair with a non-empty key is written as
 * key=URL-encoded value, pairs are separated by &, and a ttid pair is appended at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using com.norvalia.common;
using com.norvalia.MD5;

namespace com.norvalia.communication
{
    class UrlReqBuilder : ReqBuilder
    {
        public virtual string buildReq(ConnectorHelper req, int type)
        {
            //组装请求的URL
            Dictionary<string, object> param = req.GetParams();

            StringBuilder paraString = new StringBuilder();

            //参数列表
            IEnumerator iter = param.Keys.GetEnumerator();
            int indexParam = 0;

            while (iter.MoveNext())
            {
                string key = (string)iter.Current;
                string value = System.Net.HttpUtility.UrlEncode(Convert.ToString(param[key]));
                if (!Tools.IsNullOrEmpty(key))
                {
                    // indexParam counts only written pairs, so skipped empty keys never produce an
                    // extra separator.
                    if (indexParam > 0)
                    {
                        paraString.Append("&");
                    }
                    paraString.Append(key + "=");
                    paraString.Append(value);
                    indexParam++;

                }
            }

            //封装ttid
            paraString.Append("&ttid=" + BaseConfigRes.Ttid);
            // The ttid pair comes with its own leading &, whatever the number of pairs written
            // before it.
            return paraString.ToString();
        }
    }
}
