/*
 * Holds one image's Pic string; the constructor runs Reset, which sets Pic to an empty string so
 * it starts non-null.
 */
using System;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 图片URL
    /// </summary>
    public class ImageUrl
    {
        public ImageUrl()
        {
            Reset();
        }

        public void Reset()
        {
            Pic = "";
        }
        
        /// <summary>
        /// 图片的内容
        /// </summary>
        public String Pic { set; get; }
    }
}
