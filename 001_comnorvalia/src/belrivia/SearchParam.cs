/*
 * Holds the parameters for an item search: keyword, category, location, price range, sort order,
 * paging and a byte of on/off filters. SetSearchFlag rewrites the four filter bits, and
 * resetParams returns every field to its starting value. The copy constructor lets SetPrevKey save
 * a snapshot in PrevParam. IsEqual compares only the fields that define the query, so two
 * parameter sets that differ only in start page or category name count as equal.
 */
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 搜索宝贝时的请求参数
    /// </summary>
    public class SearchParam : BaseParam
    {
        private const byte FLAG_ITEM_NONE = 0;       //0b000
        private const byte FLAG_ITEM_TAB = 0x01;        //0b001
        private const byte FLAG_ITEM_SHIP = 0x02;       //0b010
        private const byte FLAG_ITEM_LIMIT = 0x04;        //0b100
        private const byte FLAG_ITEM_CODSUPORT = 0x08;        //0b1000
        /// <summary>
        /// Each mask is the complement of its flag within a byte. 254 is 0b11111110 and clears only
        /// bit 0; 253, 251 and 247 clear bits 1, 2 and 3 in the same way.
        /// </summary>
        private const byte FLAG_ITEM_TAB_MASK = 254;
        private const byte FLAG_ITEM_SHIP_MASK = 253;
        private const byte FLAG_ITEM_LIMIT_MASK = 251;
        private const byte FLAG_ITEM_CODSUPORT_MASK = 247;

        public string m_catName = "";                               //类目名
        public string m_cateId = "";                                //类目编号
        public SearchCriteria.SC_Type m_SortType;                   //排序方式
        public string m_KeyValue = "";                              //关键字
        public string m_Location = "";                              //地点
        public int m_StartPrice = -1;                               //区间价格下限
        public int m_EndPrice = -1;                                 //区间价格上限
        public int m_StartPage;                                     //下次加载起始页
        public int m_PageSize = BusinessConfigRes.PageSize;         //每页显示的个数
        public byte m_SearchFlag;                                   //查询条件标志 0x01：天猫 0x02:包邮	0x04：促销

        public SearchParam()
            : base()
        {
        }

        /// <summary>
        /// Copies every search field from the given instance; a null argument throws. Base-class
        /// state such as PrevParam is not copied.
        /// </summary>
        public SearchParam(SearchParam preSearchParam)
        {
            m_cateId = preSearchParam.m_cateId;
            m_catName = preSearchParam.m_catName;
            m_EndPrice = preSearchParam.m_EndPrice;
            m_KeyValue = preSearchParam.m_KeyValue;
            m_Location = preSearchParam.m_Location;
            m_PageSize = preSearchParam.m_PageSize;
            m_SearchFlag = preSearchParam.m_SearchFlag;
            m_SortType = preSearchParam.m_SortType;
            m_StartPage = preSearchParam.m_StartPage;
            m_StartPrice = preSearchParam.m_StartPrice;
        }

        /// <summary>
        /// 恢复默认参数
        /// </summary>
        public void resetParams()
        {
            m_catName = "";
            m_cateId = "";
            m_SortType = SearchCriteria.SC_Type.SC_INVALID;
            m_KeyValue = "";
            m_Location = "";
            m_StartPrice = -1;
            m_EndPrice = -1;
            m_StartPage = 0;
            m_PageSize = BusinessConfigRes.PageSize;
            // Clearing all flags here means a search after a reset has no filter set.
            m_SearchFlag = FLAG_ITEM_NONE;
        }

        /// <summary>
        /// 设置搜索属性
        /// </summary>
        /// <param name="isTMall"></param>
        /// <param name="isShipping"></param>
        /// <param name="isLimitPromotion"></param>
        /// <param name="isSupport_cod"></param>
        public void SetSearchFlag(bool isTMall, bool isShipping, bool isLimitPromotion, bool isSupport_cod = false)
        {
            // Every call sets or clears each of the four bits, so the result does not depend on
            // earlier calls, and bits 4 to 7 are kept. Example: starting from 0x05 with (false,
            // true, false), 0x05 & 254 = 0x04, then | 0x02 = 0x06, then & 251 = 0x02. The default
            // false for isSupport_cod then leaves 0x02.
            if (isTMall)
            {
                m_SearchFlag |= FLAG_ITEM_TAB;
            }
            else
            {
                m_SearchFlag &= FLAG_ITEM_TAB_MASK;
            }

            if (isShipping)
            {
                m_SearchFlag |= FLAG_ITEM_SHIP;
            }
            else
            {
                m_SearchFlag &= FLAG_ITEM_SHIP_MASK;
            }

            if (isLimitPromotion)
            {
                m_SearchFlag |= FLAG_ITEM_LIMIT;
            }
            else
            {
                m_SearchFlag &= FLAG_ITEM_LIMIT_MASK;
            }

            if (isSupport_cod)
            {
                m_SearchFlag |= FLAG_ITEM_CODSUPORT;
            }
            else
            {
                m_SearchFlag &= FLAG_ITEM_CODSUPORT_MASK;
            }

            return;
        }
        

        /// <summary>
        /// 201405添加
        /// 存储上一页请求参数
        /// </summary>
        public override void SetPrevKey()
        {
            // A new copy is stored each time, so later changes to this object do not alter the
            // saved previous parameters.
            PrevParam = new SearchParam(this);
        }

        public override bool IsEqual(BaseParam _sp)
        {
            SearchParam param = _sp as SearchParam;
            // A null argument, or one of another type, makes the as-cast yield null and the result
            // false. m_catName and m_StartPage are left out of the comparison.
            return (param != null) && m_cateId.Equals(param.m_cateId) &&
                    m_SortType.Equals(param.m_SortType) && m_KeyValue.Equals(param.m_KeyValue) && m_Location.Equals(param.m_Location) &&
                    m_StartPrice.Equals(param.m_StartPrice) && m_EndPrice.Equals(param.m_EndPrice) && m_PageSize.Equals(param.m_PageSize) &&
                    m_SearchFlag.Equals(param.m_SearchFlag);
        }
    }
}
