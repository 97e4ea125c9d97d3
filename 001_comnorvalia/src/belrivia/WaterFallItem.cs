/*
 * Describes one waterfall-layout entry built from JSON: an image link, a height kept as text and
 * an item id. All three start as empty strings.
 */
using com.norvalia.communication;
using com.norvalia.common;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 瀑布流item
    /// </summary>
    public class WaterFallItem
    {
        public WaterFallItem()
        {
            Reset();
        }
        public void Reset()
        {
            Img = "";
            Height = "";
            NumId = "";
        }

        // 图片链接
        public string Img { get; set; }
        // 图片高度
        public string Height { get; set; }
        // 商品模型id
        [JsonConverter(typeof(SubstringIdConverter)), JsonProperty(PropertyName = "href")]
        public string NumId { get; set; }
    }
}
