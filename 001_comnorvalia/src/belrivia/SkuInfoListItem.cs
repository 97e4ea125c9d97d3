/*
 * Groups SkuInfo entries under one ProKey string. Reset, which the constructor runs, empties
 * ProKey and gives SkuList a new empty list, so both start non-null.
 */
using System;
using System.Collections.Generic;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 销售属性对应的sku信息列表
    /// </summary>
    public class SkuInfoListItem
    {
        public SkuInfoListItem()
        {
            Reset();
        }

        public void Reset()
        {
            ProKey = "";
            SkuList = new List<SkuInfo>();
        }

        /// <summary>
        /// 通过销售属性获得相关的sku列表
        /// </summary>
        public String ProKey { set; get; }

        /// <summary>
        /// sku列表
        /// </summary>
        public List<SkuInfo> SkuList { set; get; }
    }
}
