using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{

    /// <summary>
    /// The constructor calls Reset, so collections and strings start non-null. ImgData is the
    /// exception.
    /// </summary>
    public class AuctionSkuDo
    {
        public AuctionSkuDo()
        {
            Reset();
        }
        /// <summary>
        /// Reset gives each collection a new instance instead of clearing it, so any caller still
        /// holding an old collection keeps its contents.
        /// </summary>
        public void Reset()
        {
            SkuPrice = "";
            PromPrice = "";
            WwStatus = 0;
            // After Reset the item shows zero stock, and CanAddCart and CanBuy are false.
            Quantity = 0;

            SkuSelMap = new Dictionary<string, SkuSelInfo>();
            SkuShowMap = new List<SkuInfoListItem>();
            SkuRefMap = new Dictionary<string, List<string>>();

            // Unlike the other members, ImgData is left null, so readers must check it before use.
            ImgData = null;
            ItemType = "";

            CanAddCart = false;
            CanBuy = false;
            PostFee = "";
            FixPromPic = "";
            BuyUrl = "";

        }

        /// <summary>
        /// 价格
        /// </summary>
        public String SkuPrice { set; get; }

        /// <summary>
        /// 促销价格
        /// </summary>
        public String PromPrice { set; get; }

        //在线状态
        /// <summary>
        /// 旺旺在线状态
        /// </summary>
        public int WwStatus { set; get; }


        /// <summary>
        /// 库存 - 判断是否是0库存
        /// </summary>
        public Int64 Quantity { set; get; }

        /// <summary>
        /// 销售属性组合对应sku信息 - 选中之后获取 sku列表
        /// </summary>
        public Dictionary<String,SkuSelInfo> SkuSelMap { set; get; }

        /// <summary>
        /// SKU列表 - 显示颜色、尺寸等销售属性具体信息
        /// </summary>
        public List<SkuInfoListItem> SkuShowMap { set; get; }

        /// <summary>
        /// skuid对应销售属性 
        /// </summary>
        public Dictionary<String, List<String>> SkuRefMap { set; get; }

        /// <summary>
        /// 主图
        /// </summary>
        public ImageData ImgData { set; get; }
        
        /// <summary>
        /// 宝贝类型
        /// </summary>
        public String ItemType { set; get; }

        /// <summary>
        /// 是否可以加入购物车
        /// </summary>
        public Boolean CanAddCart { set; get; }

        /// <summary>
        /// 是否可以购买
        /// </summary>
        public Boolean CanBuy { set; get; }
     
        /// <summary>
        /// 邮费
        /// </summary>
        public String PostFee{ set; get; }

        /// <summary>
        /// 促销图片
        /// </summary>
        public String FixPromPic{ set; get; }

        /// <summary>
        /// 购买URL
        /// </summary>
        public String BuyUrl { set; get; }
    }

}
