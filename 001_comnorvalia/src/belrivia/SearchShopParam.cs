/*
 * Holds the criteria for a shop search: keyword, sort type, page size, location and type. The copy
 * constructor lets SetPrevKey keep a snapshot of the current values in PrevParam. IsEqual compares
 * all five fields against another instance. resetParams puts every field back to its default, with
 * page size coming from BusinessConfigRes.PageSize.
 */
using System;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class SearchShopParam : BaseParam
    {
        //////////////////////////////////////////////////////////////////////////
        #region 请求参数

        public SearchShopCriteria.SC_Type m_SortType;
        public string m_KeyValue = "";
        public int m_PageSize = BusinessConfigRes.PageSize;
        public string m_Location = "";
        public string m_Type = "";

        public SearchShopParam() { }

        /// <summary>
        /// All five fields are copied. Strings are immutable, so later edits to either instance do
        /// not affect the other.
        /// </summary>
        public SearchShopParam(SearchShopParam preSearchShopParam)
        {
            m_KeyValue = preSearchShopParam.m_KeyValue;
            m_SortType = preSearchShopParam.m_SortType;
            m_PageSize = preSearchShopParam.m_PageSize;
            m_Location = preSearchShopParam.m_Location;
            m_Type = preSearchShopParam.m_Type;
        }

        public void resetParams()
        {
            m_KeyValue = "";
            // Reset sets SC_INVALID, while a freshly constructed instance leaves m_SortType at the
            // enum's zero value.
            m_SortType = SearchShopCriteria.SC_Type.SC_INVALID;
            m_PageSize = BusinessConfigRes.PageSize;
            m_Location = "";
            m_Type = "";
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////

        public override void SetPrevKey()
        {
            // A copy is stored, so later changes to this object do not alter the snapshot.
            PrevParam = new SearchShopParam(this);
        }

        /// 是否相等
        /// \param [in] _sp 查询关键字类
        /// \return true 匹配 false 不匹配
        public override Boolean IsEqual(BaseParam _sp)
        {
            // A null argument, or one of another param type, gives false.
            SearchShopParam shopParam = _sp as SearchShopParam;
            if (shopParam==null)
            {
                return false;
            }
            // All five must match. String Equals is ordinal and case-sensitive, so keywords "Shoe"
            // and "shoe" count as different searches.
            if (m_KeyValue.Equals(shopParam.m_KeyValue) &&
                m_Type.Equals(shopParam.m_Type) &&
                m_Location.Equals(shopParam.m_Location) &&
                m_PageSize.Equals(shopParam.m_PageSize) &&
                m_SortType.Equals(shopParam.m_SortType))
            {
                return true;
            }
            return false;
        }
    }
}
