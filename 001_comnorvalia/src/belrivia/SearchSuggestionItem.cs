/*
 * Model for one search-suggestion entry, filled by SearchSuggestionConnHelper. It holds a keyword
 * and its result count, both kept as strings and set to empty by Reset, which the constructor
 * calls.
 */
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    #region SearchSuggestionModel
    /// <summary>
    /// 搜索联想model
    /// </summary>
    public class SearchSuggestionItem
    {
        public SearchSuggestionItem()
        {
            Reset();
        }

        public void Reset()
        {
            KeyWord = "";
            Count = "";
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyWord { get; set; }

        /// <summary>
        /// 结果数
        /// </summary>
        public string Count { get; set; }
    }
    #endregion
}
