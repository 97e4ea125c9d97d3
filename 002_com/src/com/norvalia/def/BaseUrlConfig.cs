/*
 * Holds the fixed host URLs for each kind of request and three gateway proxy addresses, and maps a
 * connection type number to one of those proxies. ConnectorHelper and its subclasses copy these
 * constants at compile time.
 */
using com.norvalia.common;

namespace com.norvalia.def
{
    /// <summary>
    /// mTopApi模式的域名以及公共参数配置类
    /// </summary>
    public class BaseUrlConfig 
    {
        //搜索host
        public const string searchHost = "http://search.shop.example/search.htm?";
        //二级页面host
        public const string homeHost = "http://wap.shop.example";
        //旧宝贝详情Host
        public const string auctionHost = "http://item.wap.shop.example";
        //api模式Host
        public const string apiHost = "http://api.shop.example/rest/api3.do?";
        public const string apiHost2 = "http://api.shop.example/rest/api2.do?";
        //mtop api模式host
        public const string topHost = "http://gateway.shop.example/router/rest?";
            //alipayhost
        public const string alipayHost = "http://pay.shop.example";
        //2g代理服务器

        //cmwap

        private const string cmwapUrl = "http://10.0.0.172:80";

        //uniwap

        private const string uniwapUrl = "http://10.0.0.165:80";

        //telewap

        private const string telewapUrl = "http://10.0.0.200:80";

        /// <summary>
        /// cType 2, 3 and 4 select the cmwap, uniwap and telewap proxy; 1 and any other value give
        /// the empty string, so no proxy is returned.
        /// </summary>
        public virtual string getProxyUrl(int cType)
        {
            string proxyUrl = "";
            switch (cType)
            {
                case 1:
                    proxyUrl = "";
                    break;
                case 2:
                    proxyUrl =  cmwapUrl;
                    break;
                case 3:
                    proxyUrl = uniwapUrl;
                    break;
                case 4:
                    proxyUrl = telewapUrl;
                    break;
            }
            return proxyUrl;
        }

    }
}
