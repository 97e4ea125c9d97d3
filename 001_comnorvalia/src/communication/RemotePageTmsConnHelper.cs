/*
 * Connector that fetches a remote page by name. The constructor stores the page name and request
 * type and sets the host and api parameters. GetRequestFullUrl returns a fixed page address built
 * from pageName alone. SyncPaser expects the response as a string and returns it under resultData.
 */
namespace com.norvalia.communication
{
    using com.norvalia.common;
	using System;
    using System.IO.IsolatedStorage;
    using System.Collections.Generic;
    
    

    public class RemotePageTmsConnHelper : ConnectorHelper
    {
        private string pageName;//1.finance  2.search 3.userinfo 4.story

        public RemotePageTmsConnHelper(string pageName,int reqType)
            : base(null)
        {
            this.pageName = pageName;
            ReqType = reqType;

            //set api params
            requestHostUrl = "http://api.mobile-mall.example/rest/api3.do?";
            SetParam("api", "com.norvalia.client.getTms");
            SetParam("type", "tms");
        }

        public override string GetRequestFullUrl()
        {
            return  "http://wap.mobile-mall.example/go/rgn/mobile/wp7_client_" + pageName + ".xaml";
        }

        public override Dictionary<string,Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> dic = new Dictionary<String, Object>();
            string pageData = null;

            switch (reqType)
            {
                case (int)(ApiResultCode.APIRUEST_FETCH_REMOTEPAGEDATA):
                    try
                    {
                        // A null response casts to null without error, while a non-string object
                        // throws InvalidCastException, which is logged and reported as errCode
                        // 502.
                        pageData = (string)jsonObj;
                    }
                    catch (Exception e)
                    {
                        LogMgr.log(LogLevel.ERROR, "获取remotepage失败"+e.ToString());
                        dic["errCode"] = 502;
                    }
                    break;
                default:
                    dic["errCode"] = 502;
                    break;
            }

            // resultData is set in every case and stays null when the cast failed or the request
            // type did not match.
            dic["resultData"] = pageData;
            return dic;
        }
    }
}
