/*
 * Describes one administrative area read from JSON: a name, a code, a leaf flag kept as a string,
 * and a list of child areas, so items can nest into a tree.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.datacache;
namespace com.norvalia.communication
{
    /// <summary>
    /// 二级行政地区的列表项
    /// </summary>
    public class DivisionItem
    {
        #region 构造函数

        public DivisionItem()
        {
            Reset();
        }

        public void Reset()
        {
            DivisionName = "";
            DivisionCode = "";
            // IsLeaf defaults to the string "0", not a bool, and the child list starts empty
            // rather than null.
            IsLeaf = "0";
            DivisionChildList = new List<DivisionItem>();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 地区名
        /// </summary>
        public string DivisionName { get; set; }
        /// <summary>
        /// 地区码
        /// </summary>
        public string DivisionCode { get; set; }
        /// <summary>
        /// 是否叶子节点
        /// </summary>
        public string IsLeaf { get; set; }

        //二级地址链表
        public List<DivisionItem> DivisionChildList { get; set; }

        #endregion
    }
}
