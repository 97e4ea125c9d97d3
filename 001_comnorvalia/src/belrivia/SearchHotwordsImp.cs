/*
 * Fetches the list of search hot words asynchronously and keeps the latest list in memory.
 * fetchData reuses one request object, registers this object as observer and returns RESULT_ASYNC.
 * AsyncRequestCallback then clears the list and refills it from the reply's "resultData" list
 * before passing the callback to the base class. getHotWordsList returns the live list itself, so
 * callers see it change when a reply arrives.
 */
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class SearchHotWordsImp : BaseBusiness, ISearchHotWords, EventNotifier
    {
        private ApiRequest m_HotWordsReq = null;

        public SearchHotWordsImp() { }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode fetchData( object context = null )
        {
            if (  null == m_HotWordsReq )
            {
                m_HotWordsReq = new ApiRequest( new SearchHotWordsConnHelper() );
            }
           
            m_HotWordsReq.registerObserver( this );          
            m_HotWordsReq.SendApiRequest( context, ReqPriority.MESS_PRI_AS_ONCE );

            return TbResultCode.RESULT_ASYNC;
        }

        /// <summary>
        /// Cleared on every hot-word callback, including one that carries no result data. A reply
        /// without a usable "resultData" list therefore leaves it empty.
        /// </summary>
        List<string> hotWordslist = new List<string>();
        public List<string> getHotWordsList()
        {
            return hotWordslist;
        }
       

        public override void AsyncRequestCallback( int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult )
        {
            switch ( reqType )
            {
                case CommandID.DO_GET_HOT_WORD:
                    if ( null != m_HotWordsReq )
                    {
                        m_HotWordsReq.removeObserver( this );
                    }

                    hotWordslist.Clear();
                    object resultData = null;
                    List<object> resultList = null;
                    if ( null != auctionResult && auctionResult.TryGetValue( "resultData", out resultData ) )
                    {
                        resultList = resultData as List<object>;
                    }
                    if ( null != resultList )
                    {
                        // Each element is cast to string, so a non-string element throws
                        // InvalidCastException.
                        foreach ( string HotWordsResult in resultList )
                        {
                            hotWordslist.Add( HotWordsResult );
                        }
                    }
                    break;
                default:
                    break;
            }

            base.AsyncRequestCallback( reqType, resultInt, description, context, auctionResult );
        }
    }
}
