/*
 * Plain data holder for a category entry: picture URL, title, sub titles as a list, as one item
 * and as text, and a margin kept as a string. It raises no change notifications.
 */
using System.Collections.Generic;
using TMSDK.TmClient;

namespace DorviNix.ViewModels
{
    public class MainCategoryItemData
    {
        public string PicUrl
        {
            get;set;
        }

        public string Title
        {
            get;set;
        }

        public List<SubTitle> SubTitles
        {
            get;set;
        }

        public SubTitle SubTitle
        {
            get;set;
        }

        public string SubTitleString
        {
            get;set;
        }

        public string ItemMargin
        {
            get;set;
        }
    }
}
