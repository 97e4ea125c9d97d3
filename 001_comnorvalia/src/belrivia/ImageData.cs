/*
 * Holds a list of ImageUrl entries; the constructor runs Reset, which replaces imgList with a new
 * empty list, so the list starts non-null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 图片信息
    /// </summary>
    public class ImageData
    {
        public ImageData()
        {
            Reset();
        }
        public void Reset()
        {
            imgList = new List<ImageUrl>();
        }

        /// <summary>
        /// 图片URL列表
        /// </summary>
        public List<ImageUrl> imgList { set; get; }

    }
}
