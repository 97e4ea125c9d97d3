/*
 * Holds one mobile top-up e-card item read from JSON. Newtonsoft.Json maps each camelCase key
 * named in a JsonProperty attribute onto the m_-prefixed property below it. Renaming a property
 * keeps the mapping, but changing a PropertyName breaks it.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace SybeRo.com.norvalia.belrivia.DataObject
{
    public class RechargeMobileEcardItem
    {
        /// <summary>
        /// Price stays a string like every other field here, so any numeric parsing is left to
        /// whoever reads the item.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public string m_price { get; set; }

        [JsonProperty(PropertyName = "sellerNick")]
        public string m_sellerNick { get; set; }

        [JsonProperty(PropertyName = "sellerID")]
        public string m_sellerID { get; set; }

        [JsonProperty(PropertyName = "rootCatId")]
        public string m_rootCategoryID { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string m_name { get; set; }

        [JsonProperty(PropertyName = "xid")]
        public string m_xid { get; set; }

        [JsonProperty(PropertyName = "itemId")]
        public string m_itemID { get; set; }

        [JsonProperty(PropertyName = "brandId")]
        public string m_brandID { get; set; }

        [JsonProperty(PropertyName = "areaAndCatName")]
        public string m_areaAndCategoryName { get; set; }

        [JsonProperty(PropertyName = "shopName")]
        public string m_shopName { get; set; }
    }
}
