using System;
using System.Collections.Generic;
using System.IO;
using com.norvalia.def;
using Microsoft.Phone.Info;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.common
{
    /// <summary>
    /// Helpers the parsers and builders share: reading JSON values, the server-corrected clock,
    /// and small string rules.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Server time minus local time, in ms; 0 until the time stamp request has answered.
        /// </summary>
        public static long MillisecondsTimeGap;

        /// <summary>
        /// A JSON string value gives its text, any other JSON its compact text, null gives "".
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null)
            {
                return "";
            }
            JToken token = value as JToken;
            if (token == null)
            {
                return value.ToString();
            }
            if (token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                return "";
            }
            if (token is JValue)
            {
                return Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return token.ToString(Formatting.None);
        }

        public static bool IsNullOrEmpty(object value)
        {
            return ToString(value).Length == 0;
        }

        public static long ToLong(JToken token)
        {
            long result;
            return long.TryParse(ToString(token), out result) ? result : 0;
        }

        public static bool ToBoolean(JToken token)
        {
            string text = ToString(token);
            return text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1";
        }

        /// <summary>
        /// The server-corrected time, moved by dayOffset days, as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string GetFormatDateTime(int dayOffset)
        {
            DateTime now = DateTime.Now.AddMilliseconds(MillisecondsTimeGap).AddDays(dayOffset);
            return now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, corrected by the server's clock.
        /// </summary>
        public static long getLongDateTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + MillisecondsTimeGap;
        }

        /// <summary>
        /// Whether a "ret" entry says the session is missing or expired.
        /// </summary>
        public static bool isNeedLogin(string retEntry)
        {
            return retEntry != null &&
                (retEntry.IndexOf(ProtocolCode.JsonKey_ERR_SID_INVALID) >= 0 ||
                 retEntry.IndexOf(ProtocolCode.JsonKey_ERRCODE_AUTH_REJECT) >= 0);
        }

        /// <summary>
        /// Whether str contains any of the codes in list.
        /// </summary>
        public static bool ListStrPartialContains(string str, List<string> list)
        {
            foreach (string code in list)
            {
                if (str.IndexOf(code) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether any entry of list contains str.
        /// </summary>
        public static bool StrListPartialContains(List<string> list, string str)
        {
            foreach (string entry in list)
            {
                if (entry.IndexOf(str) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the picture server for another size: "a.jpg" becomes "a.jpg_120x120.jpg", and a
        /// size already there is replaced.
        /// </summary>
        public static string replacePixSize(string url, string pixSize)
        {
            if (IsNullOrEmpty(url))
            {
                return url;
            }
            int sized = url.IndexOf(".jpg_");
            if (sized >= 0)
            {
                url = url.Substring(0, sized + 4);
            }
            return url + "_" + pixSize + ".jpg";
        }

        public static string DataSizeToStr(double size)
        {
            if (size >= 1024 * 1024)
            {
                return (size / (1024 * 1024)).ToString("0.00") + "MB";
            }
            if (size >= 1024)
            {
                return (size / 1024).ToString("0.00") + "KB";
            }
            return size.ToString("0") + "B";
        }

        public static byte[] streamToBytes(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// The device model, the first part of the User-Agent.
        /// </summary>
        public static string getMobileModel()
        {
            return DeviceStatus.DeviceName;
        }
    }
}
