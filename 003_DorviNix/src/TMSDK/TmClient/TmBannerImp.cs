using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    /// <summary>
    /// A banner of the home page; action is the key of its campaign, or "static".
    /// </summary>
    public class BannerImage
    {
        public string action { get; set; }
        public string imageURL { get; set; }
    }

    /// <summary>
    /// The home page's banners (event 909).
    /// </summary>
    public class TmBannerImp : TmBaseImp
    {
        private List<BannerImage> m_BannerImageList = new List<BannerImage>();

        public TmBannerImp() : base(909, "mtop.tm.client.getMainBanner")
        {
        }

        public List<BannerImage> GetBannerImageList()
        {
            return m_BannerImageList;
        }

        protected override void ReadData(JToken data)
        {
            m_BannerImageList = data["banners"].ToObject<List<BannerImage>>();
        }
    }
}
