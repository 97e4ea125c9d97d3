/*
 * Extracts an item id from an item page URL. For the two wap patterns it deletes the pattern text
 * and cuts the remainder at the ".html" or ".htm" suffix. For the two PC patterns it parses the
 * query string and returns the value of the id parameter. Any other URL, or a match without the
 * expected suffix or id, yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.norvalia.common
{
    public class BusinessUtils
    {
        /// <summary>
        /// 从url中截取ItemId
        /// </summary>
        /// <param name="url"></param>
        public static string SubstringItemId(string url)
        {
            if (url.Contains(LocalUrlConfig.ItemIdSplitStr_Wap_Britetor))
            {
                // Replace deletes every occurrence of the pattern. For example, with pattern P, a
                // URL of P + "123.html" leaves "123.html", which is cut to "123".
                string urlresult = url.Replace(LocalUrlConfig.ItemIdSplitStr_Wap_Britetor, string.Empty);
                if (url.Contains("html"))
                {
                    return urlresult.Remove(urlresult.IndexOf(".html"));
                }
                else if(url.Contains("htm"))
                {
                    return urlresult.Remove(urlresult.IndexOf(".htm"));
                }
                else
                {
                    return "";
                }
            }
            else if (url.Contains(LocalUrlConfig.ItemIdSplitStr_Wap_Norvalia))
            {
                string urlresult = url.Replace(LocalUrlConfig.ItemIdSplitStr_Wap_Norvalia, string.Empty);
                if (url.Contains("html"))
                {
                    return urlresult.Remove(urlresult.IndexOf(".html"));
                }
                else if (url.Contains("htm"))
                {
                    return urlresult.Remove(urlresult.IndexOf(".htm"));
                }
                else
                {
                    return "";
                }
            }
            else if (url.Contains(LocalUrlConfig.ItemIdSplitStr_Pc_Britetor) || url.Contains(LocalUrlConfig.ItemIdSplitStr_Pc_Norvalia))
            {
                Uri myUri = new Uri(url);
                // Uri.Query keeps the leading '?', which is why each segment has it stripped
                // below.
                string[] param = myUri.Query.Split('&');
                foreach (string s in param)
                {
                    // The first segment whose key is id wins. For example, "?a=1&id=42" splits
                    // into "?a=1" and "id=42", and the method returns "42".
                    string[] temp = s.Replace("?", "").Split('=');
                    if (temp[0] == "id")
                    {
                        return temp[1];
                    }
                }
                return "";
            }
            else
            {
                return "";   
            }
        }
    }
}
