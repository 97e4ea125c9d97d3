/*
 * JSON data classes for rechargeable categories: each category has a name, an id and a list of
 * face values, and each face value has a name and a VID. JsonProperty maps the short JSON keys
 * onto the m_-prefixed properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SybeRo.com.norvalia.belrivia.DataObject
{
    public class FaceValueItem
    {
        [JsonProperty(PropertyName = "faceName")]
        public string m_faceName
        {
            get;
            set;
        }
        [JsonProperty(PropertyName = "faceVID")]
        public string m_faceVID
        {
            get;
            set;
        }
        

    }

    public class RechargeCategoryItem
    {
        [JsonProperty(PropertyName = "name")]
        public string m_categoryName
        {
            get;
            set;
        }
        [JsonProperty(PropertyName = "id")]
        public string m_categoryID
        {
            get;
            set;
        }
        /// <summary>
        /// Json.NET leaves this null when the JSON has no faceValues key.
        /// </summary>
        [JsonProperty(PropertyName = "faceValues")]
        public List<FaceValueItem> m_faceValues
        {
            get;
            set;
        }
        
    }
}
