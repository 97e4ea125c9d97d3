/*
 * Keeps one process-wide manager, created lazily by getInstance, which in turn holds one lazily
 * created search object. getSearch builds and initializes that search object on first use and
 * returns the same one afterwards. shutdown shuts it down and clears it, so the next getSearch
 * builds a fresh one.
 */
using com.norvalia.common;
namespace com.norvalia.belrivia
{
    public class BelriViaMgr
    {
        private ISearch m_search;
        private static BelriViaMgr m_instance;
        private BelriViaMgr()
        {
        }

        public static BelriViaMgr getInstance()
        {
            if ( m_instance == null )
            {
                m_instance = new BelriViaMgr();
                
            }
            return m_instance;
        }
        public virtual ISearch getSearch()
        {
            if ( null == this.m_search )
            {
                this.m_search = new SearchImp();
                this.m_search.Init();
            }
            else
            {
                // Later calls reuse the cached instance; the only extra work is this debug log.
                LogMgr.log( LogMgr.DEBUG, "only one search instance" );
            }
            return this.m_search;
        }




        /// <summary>
        /// Does nothing beyond reporting RESULT_OK.
        /// </summary>
        public virtual TbResultCode Init()
        {
            return TbResultCode.RESULT_OK;
        }

        public virtual TbResultCode shutdown()
        {
            if ( null != this.m_search )
            {
                this.m_search.shutdown();
                this.m_search = null;
            }
           
            
            return TbResultCode.RESULT_OK;
        }

    }
}
