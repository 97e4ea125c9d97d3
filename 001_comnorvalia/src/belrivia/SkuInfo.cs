/*
 * Holds one sales-property value of an item variant: the property and value ids, the display text,
 * a properties string, and two image strings, SImg and BImg, next to a HasImg flag. Reset, which
 * the constructor runs, zeroes both ids, sets every string to empty and sets HasImg to false.
 */
using System;

namespace com.norvalia.belrivia
{

    public class SkuInfo
    {
        /// <summary>
        /// 初始化Sku相关数据
        /// </summary>
        public SkuInfo()
        {
            Reset();
        }

        /// <summary>
        /// 重置Sku信息
        /// </summary>
        public void Reset()
        {
            PropertyId = 0;
            ValueId = 0;
            ValueText = "";
            Properties = "";
            HasImg = false;
            SImg = "";
            BImg = "";
        }

        /// <summary>
        /// 销售属性ID
        /// </summary>
        public Int64 PropertyId { set; get; }

        /// <summary>
        /// 销售属性值ID
        /// </summary>
        public Int64 ValueId { set; get; }

        /// <summary>
        /// 销售属性取值
        /// </summary>
        public String ValueText { set; get; }

        //k:v属性
        public String Properties { set; get; }
        
        public Boolean HasImg { set; get; }
        //S
        public String SImg { set; get; }
        //B
        public String BImg { set; get; }
    }

}
