/*
 * Carries the item id and SKU id for a promotion fee query. SetPrevKey keeps no snapshot and
 * IsEqual always returns false, so any comparison treats these parameters as changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using com.norvalia.common;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 促销费用查询参数
    /// </summary>
    public class PromotionParam : BaseParam
    {
        /// <summary>
        /// 商品Id
        /// </summary>
        public string ItemNumId = "";

        /// <summary>
        /// sku 商品
        /// </summary>
        public string SkuId = "";    

        public override void SetPrevKey()
        {
            //No Need
        }

        public override bool IsEqual(BaseParam sp)
        {
            return false;
        }
    }
}
