/*
 * Holds one category read from JSON. The JsonProperty attributes map the keys catId, name, num,
 * leaf and url onto properties, and the get/set method pairs give the same access as those
 * properties. The constructor calls Reset, so a new item has empty strings and Isleaf false until
 * values are filled in.
 */
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 类目model
    /// </summary>
    public class CategoryItem
    {
        public CategoryItem()
        {
            Reset();
        }

        public void Reset()
        {
            // GoodsNum is kept as a string; the count is not parsed into a number here.
            CateId = "";
            CateName = "";
            GoodsNum = "";
            Isleaf = false;
            url = "";
        }

        /// <summary>
        /// 类目ID
        /// </summary>
        [JsonProperty(PropertyName = "catId")]
        public string CateId { get; set; }

        /// <summary>
        /// 类目名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string CateName { get; set; }

        /// <summary>
        /// 商品数
        /// </summary>
        [JsonProperty(PropertyName = "num")]
        public string GoodsNum { get; set; }

        /// <summary>
        /// 是否叶子类目
        /// </summary>
        [JsonProperty(PropertyName = "leaf")]
        public bool Isleaf { get; set; }

        public bool getIsleaf()
        {
            return Isleaf;
        }

        public void setIsleaf(bool isleaf)
        {
            Isleaf = isleaf;
        }

        public string getUrl()
        {
            return url;
        }

        public void setUrl(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// The lowercase url serves as both the property name and the JSON key; setUrl needs this.
        /// to tell the property from its parameter.
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string url { get; set; }

        public string getCateId()
        {
            return CateId;
        }

        public void setCateId(string cateId)
        {
            CateId = cateId;
        }

        public string getCateName()
        {
            return CateName;
        }

        public void setCateName(string cateName)
        {
            CateName = cateName;
        }

        public string getGoodsNum()
        {
            return GoodsNum;
        }

        public void setGoodsNum(string goodsNum)
        {
            GoodsNum = goodsNum;
        }
    }
}
