/*
 * Carries an item's description as two HTML-converted texts, read from the JSON keys dtext and
 * stext, along with page information for the description. The constructor calls Reset, so a new
 * object starts with empty values rather than nulls.
 */
using Newtonsoft.Json;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 宝贝详情描述项
    /// </summary>
    public class AuctionDescriptionItem
    {
        #region 构造函数

        public AuctionDescriptionItem()
        {
            Reset();
        }

        public void Reset()
        {
            // DescriptionPageInfo has no JsonProperty attribute. It is matched by its own name,
            // and it stays zeroed when the JSON lacks it.
            DescriptionPageInfo = new PageInfo(0, 0, 0);
            SellerDescription = "";
            SpuDescription = "";
        }
        #endregion

        #region 属性

        /// <summary>
        /// 页码信息
        /// </summary>
        public PageInfo DescriptionPageInfo { get; set; }
        /// <summary>
        /// 商家描述
        /// </summary>
        [JsonConverter(typeof(HtmlConverter))]
        [JsonProperty(PropertyName = "dtext")]
        public string SellerDescription { get; set; }

        /// <summary>
        /// SPU描述
        /// </summary>
        [JsonConverter(typeof(HtmlConverter))]
        [JsonProperty(PropertyName = "stext")]
        public string SpuDescription { get; set; }

        

        #endregion
    }
}
