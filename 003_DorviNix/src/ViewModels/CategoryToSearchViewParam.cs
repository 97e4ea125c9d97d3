namespace DorviNix.ViewModels
{
    /// <summary>
    /// 页面论句柄
    /// </summary>
    public class CategoryToSearchViewParam
    {
        /// <summary>
        /// CateId
        /// </summary>
        public string CateId { get; set; }

        /// <summary>
        /// CateName
        /// </summary>
        public string CateName { get; set; }
    }

}
