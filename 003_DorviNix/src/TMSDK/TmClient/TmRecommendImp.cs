using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    /// <summary>
    /// A recommendation theme of the home page; json is the key its whole theme is asked by.
    /// </summary>
    public class RecommendItem
    {
        public string desc { get; set; }
        public string id { get; set; }
        public string imageUrl { get; set; }
        public string itemCount { get; set; }
        public string json { get; set; }
        public string name { get; set; }
        public string taoke { get; set; }
        public string unid { get; set; }
    }

    /// <summary>
    /// The home page's recommendation themes (event 911).
    /// </summary>
    public class TmRecommendImp : TmBaseImp
    {
        private List<RecommendItem> m_RecommendList = new List<RecommendItem>();

        public TmRecommendImp() : base(911, "mtop.tm.client.getMainRecommend")
        {
        }

        public List<RecommendItem> GetRecommendList()
        {
            return m_RecommendList;
        }

        protected override void ReadData(JToken data)
        {
            m_RecommendList = data["recommends"].ToObject<List<RecommendItem>>();
        }
    }
}
