using System;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{

    public class SkuSelInfo
    {
        /// <summary>
        /// 初始化Sku相关数据
        /// </summary>
        public SkuSelInfo()
        {
            Reset();
        }

        /// <summary>
        /// 重置Sku信息
        /// </summary>
        public void Reset()
        {
            // Quantity is a string here, unlike the Int64 AuctionSkuDo.Quantity. After Reset it is
            // empty, not "0".
            SkuId = 0;
            Price = "";
            PromPrice = "";
            Quantity = "";
        }

        /// <summary>
        /// SkiID
        /// </summary>
        public Int64 SkuId { set; get; }

        /// <summary>
        /// 价格
        /// </summary>
        public String Price { set; get; }

        /// <summary>
        /// 促销价格
        /// </summary>
        public String PromPrice { set; get; }

        /// <summary>
        /// 库存
        /// </summary>
        public String Quantity { set; get; }
    }
}
