/*
 * Parameter set for a material search: user name, tag name, page size and current page.
 */
using com.norvalia.common;

namespace com.norvalia.belrivia
{
	/**
	 * @brief 素材搜索请求参数类
	 * 
	 */
	public class SucaiAuctionParam: BaseParam {
		public int m_CurrentPage;
		
		public override void SetPrevKey() {}

	    /**
	     * @brief 重置参数
	     */
		public void resetParams() {
			// Puts the fields back to their initial values: page size from
			// BusinessConfigRes.PageSize and page 0.
			m_UserName = "";
			m_TagName = "";
			m_PageSize = BusinessConfigRes.PageSize;
            m_CurrentPage = 0;
		}

	    /**
	     * @brief 判断是否相等
	     */
		public override bool IsEqual(BaseParam _sp) {
			// Reports false for any argument, including this instance itself.
			return false;
		}

        public string m_UserName = "";
		/**
		 * @brief c Tag Name
		 */
        public string m_TagName = "";
		/**
		 * @brief 每页显示个数
		 */
        public int m_PageSize = BusinessConfigRes.PageSize;
                
	}
}
