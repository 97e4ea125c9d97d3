/*
 * Requests search suggestions for a keyword and keeps the latest successful set in a list.
 * fetchData sends the request and returns PENDING at once. AsyncRequestCallback refills the list
 * before handing the result to the base class, so observers that read getSearchSuggestionList see
 * the new items.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.norvalia.common;
using com.norvalia.communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SybeRo.com.norvalia.belrivia.DataObject;

namespace com.norvalia.belrivia
{
    public class SearchSuggestionImp : BaseBusiness,ISearchSuggestion,EventNotifier
    {

        private ApiRequest m_SearchSuggestionReq = null;

        /// <summary>
        /// Returned by reference from getSearchSuggestionList, so a caller's view changes when the
        /// next successful reply arrives.
        /// </summary>
        private List<SearchSuggestionItem> searchSuggestionlist = new List<SearchSuggestionItem>();

        public SearchSuggestionImp()
            : base()
        {
            
        }

        public TbResultCode fetchData(String keyWord, Object context = null)
        {
            LogMgr.log(LogMgr.LOG_INFO, "start suggestion------");
            if (null == m_SearchSuggestionReq)
            {
                m_SearchSuggestionReq = new ApiRequest(new SearchSuggestionConnHelper());
            }
            m_SearchSuggestionReq.setMtopApiParams("key", keyWord);
            m_SearchSuggestionReq.registerObserver(this);
            m_SearchSuggestionReq.SendApiRequest(context);

            return TbResultCode.PENDING;

        }

        public List<SearchSuggestionItem> getSearchSuggestionList()
        {
            return this.searchSuggestionlist;
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt,  
            String description, Object context, Dictionary<String, Object> auctionResult)
        {
            switch (reqType)
            {
                case TaoApiRequestType.TAOAPITYPE_TOP_SEARCH_SUGGESTION:
                    if (resultInt == TbResultCode.SUCCESS)
                    {
                        // The old suggestions are dropped only on success; a failed reply leaves
                        // the previous list in place. Each element of resultData must be a
                        // SearchSuggestionItem, or the cast throws.
                        searchSuggestionlist.Clear();
                        List<Object> suggestionlist = (List<Object>)auctionResult["resultData"];
                        foreach (Object i in suggestionlist) 
                        {
                            searchSuggestionlist.Add((SearchSuggestionItem)i);
                        } 
                    }
                    break;
            }

            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
