using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    public class BannerCellImage
    {
        public string imageUrl { get; set; }
        public string imageHeight { get; set; }
        public string imageWidth { get; set; }
        public string action { get; set; }
    }

    public class BannerCellLabel
    {
        public string text { get; set; }
        public string fontAlign { get; set; }
        public string fontColor { get; set; }
        public string fontsize { get; set; }
        public string fontMargin { get; set; }
    }

    public class BannerCell
    {
        public string bgColor { get; set; }
        public string height { get; set; }
        public string width { get; set; }
        public List<BannerCellImage> images { get; set; }
        public List<BannerCellLabel> labels { get; set; }
    }

    /// <summary>
    /// One row of a campaign page, made of cells of images and labels.
    /// </summary>
    public class Banners
    {
        public string height { get; set; }
        public List<BannerCell> cells { get; set; }
    }

    /// <summary>
    /// A campaign page: its rows.
    /// </summary>
    public class Root
    {
        public List<Banners> banners { get; set; }
    }

    /// <summary>
    /// A banner's campaign page (event 914), asked by the key set as "requestURL".
    /// </summary>
    public class TmAllBannerImp : TmBaseImp
    {
        private Root m_Root = new Root { banners = new List<Banners>() };

        public TmAllBannerImp() : base(914, "mtop.tm.client.getAllBanner")
        {
        }

        public void SetParam(string key, object value)
        {
            SetRequestParam(key, value);
        }

        public Root GetAllBanners()
        {
            return m_Root;
        }

        protected override void ReadData(JToken data)
        {
            m_Root = data.ToObject<Root>();
        }
    }
}
