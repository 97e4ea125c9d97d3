/*
 * Fetches a list of name and URL pairs with one TmsConnHelper request, saves each pair in isolated
 * storage, and answers URL lookups by key from that storage, falling back to LocalUrlConfig
 * resources for a key never saved. conStatus records the state of the last fetch and starts at
 * FETCHED_FAIL, so the first lookup starts a fetch.
 */
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class UrlConfigBusiness : BaseBusiness
    {
        private enum ConStatus
        {
            FETCHING,
            FETCHED_FAIL,
            FETCHED_SUCCESS,
        }
        /// <summary>
        /// One request object is built with this object and reused for every fetch.
        /// </summary>
        private ApiRequest m_UrlConfigReq = new ApiRequest(new TmsConnHelper((int)ApiRequest.ApiRequestType.URL_CONFIG));

        private ConStatus conStatus = ConStatus.FETCHED_FAIL;

        //抓取URL配置
        public TbResultCode FetchUrlConfig(object context)
        {
            m_UrlConfigReq.setMtopApiParams("route", "rgn.mobile.wp7-urlconfig");

            m_UrlConfigReq.registerObserver(this);
            // Set before sending so that lookups made while the reply is pending see FETCHING.
            conStatus = ConStatus.FETCHING;
            m_UrlConfigReq.SendApiRequest(context, 3);
            return TbResultCode.RESULT_NULL;
        }

        /// <summary>
        /// 需要动态配置的URL都应通过此接口获取
        /// </summary>
        /// 
        /// <returns>动态的URL</returns>
        public string GetUrlByKey(string key)
        {
            // A stored key is returned at once; a refetch starts whenever the last fetch has not
            // succeeded, even one still pending. A missing key starts a fetch only if none is
            // pending and returns the LocalUrlConfig resource string, which is null if that key is
            // absent there too.
            string oldUrl = IsolatedStorageHelper.GetKeyValue<string>(key);
            if (oldUrl == null)
            {
                if (conStatus != ConStatus.FETCHING)
                {
                    FetchUrlConfig(null);
                }
                return LocalUrlConfig.ResourceManager.GetString(key);
            }

            if (conStatus != ConStatus.FETCHED_SUCCESS)
            {
                FetchUrlConfig(null);
            }

            return oldUrl;
        }

        #region implement abstract class

        //处理RPC请求返回数据
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            if (resultInt == TbResultCode.RESULT_OK)
            {
                if (auctionResult.ContainsKey("resultData"))
                {
                    // Success is recorded before saving; each item in resultData is cast to
                    // UrlInfoItem and its url stored under its name, replacing any earlier value.
                    conStatus = ConStatus.FETCHED_SUCCESS;

                    List<object> auctionList = (List<object>)auctionResult["resultData"];

                    foreach (UrlInfoItem item in auctionList)
                    {
                        IsolatedStorageHelper.SaveKeyValue<string>(item.name, item.url);
                    }
                }
                else
                {
                    // A successful reply without resultData counts as a failed fetch, so the next
                    // lookup refetches.
                    conStatus = ConStatus.FETCHED_FAIL;
                    return;
                }
            }
            else
            {
                conStatus = ConStatus.FETCHED_FAIL;
            }
        }
        #endregion implement abstract class
    }
}
