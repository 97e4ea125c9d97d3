using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TMSDK.TmClient
{
    /// <summary>
    /// A sub-category: ClassID is the category id a search within it sends.
    /// </summary>
    public class SubTitle
    {
        public string ClassID { get; set; }
        public string Name { get; set; }
        public string PicUrl { get; set; }
        public string ImageName { get; set; }
        public string ItemMargin { get; set; }
    }

    /// <summary>
    /// A home tile: its title, its sub-categories, and their names as one line.
    /// </summary>
    public class CategoryItem
    {
        public string title { get; set; }
        public List<SubTitle> subTitles { get; set; }
        public string subTitleString { get; set; }
    }

    /// <summary>
    /// The home page's category tiles (event 910).
    /// </summary>
    public class TmCategoryImp : TmBaseImp
    {
        private List<CategoryItem> m_CategoryList = new List<CategoryItem>();

        public TmCategoryImp() : base(910, "mtop.tm.client.getCategory")
        {
        }

        public List<CategoryItem> GetCategoryList()
        {
            return m_CategoryList;
        }

        protected override void ReadData(JToken data)
        {
            m_CategoryList = data["categories"].ToObject<List<CategoryItem>>();
        }
    }
}
