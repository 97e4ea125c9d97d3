using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    /// <summary>
    /// An image of a theme's row, placed by its size and left offset; action is its good's id.
    /// </summary>
    public class RecommendImage
    {
        public string height { get; set; }
        public string width { get; set; }
        public string image { get; set; }
        public string action { get; set; }
        public string left { get; set; }
        public string top { get; set; }
    }

    public class RecommendCell
    {
        public List<RecommendImage> recommendImages { get; set; }
    }

    /// <summary>
    /// One row of a theme, made of one to three cells.
    /// </summary>
    public class Recommends
    {
        public List<RecommendCell> recommendCell { get; set; }
    }

    /// <summary>
    /// A recommendation theme: its title and rows.
    /// </summary>
    public class RecommendRoot
    {
        public string title { get; set; }
        public List<Recommends> recommends { get; set; }
    }

    /// <summary>
    /// A whole recommendation theme (event 912), asked by the key set as "requestURL".
    /// </summary>
    public class TmAllRecommendImp : TmBaseImp
    {
        private RecommendRoot m_Root = new RecommendRoot { recommends = new List<Recommends>() };

        public TmAllRecommendImp() : base(912, "mtop.tm.client.getAllRecommend")
        {
        }

        public void SetPara(string key, object value)
        {
            SetRequestParam(key, value);
        }

        public RecommendRoot GetAllRecommends()
        {
            return m_Root;
        }

        protected override void ReadData(JToken data)
        {
            m_Root = data.ToObject<RecommendRoot>();
        }
    }
}
