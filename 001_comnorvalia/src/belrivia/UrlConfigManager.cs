/*
 * Static entry point to URL configuration. Every call goes to one shared UrlConfigBusiness, so
 * fetched configuration is shared across the app. The constants are the keys callers pass to
 * GetUrlByKey.
 */
using System;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
	/// <summary>
	/// urlconfig 管理器
	/// </summary>
    public class UrlConfigManager
    {
        /// <summary>
        /// Created by the static initializer, before FetchUrlConfig or GetUrlByKey can run.
        /// </summary>
        private static UrlConfigBusiness m_UrlConfigBus = new UrlConfigBusiness();

        public const string AuctionWaterfall = "AuctionWaterfall";
        public const string TaoXiangKa = "TaoXiangKa";
        public const string ClearIECookie = "ClearIECookie";
        public const string TaoXiangKaReceive = "TaoXiangKaReceive";
        public const string Login = "Login";

        /// <summary>
        /// 获取urlconfig
        /// </summary>
        /// <param name="context"></param>
        public static void FetchUrlConfig(Object context = null)
        {
            m_UrlConfigBus.FetchUrlConfig(context);
        }

        /// <summary>
        /// 获取url
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetUrlByKey(string key)
        {
            return m_UrlConfigBus.GetUrlByKey(key);
        }
    }
}
