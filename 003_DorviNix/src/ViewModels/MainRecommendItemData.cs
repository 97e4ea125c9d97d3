/*
 * A plain holder of string fields for one recommended entry. It raises no change events, so
 * bindings see only values set before they read them.
 */
namespace DorviNix.ViewModels
{
    public class MainRecommendItemData
    {
        public string Id { get; set; }
        public string Unid { get; set; }
        public string Taoke { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string ImageUrl { get; set; }
        public string Json { get; set; }
        public string ItemCount { get; set; }
        public string PanelBackground { get; set; }
    }
}
