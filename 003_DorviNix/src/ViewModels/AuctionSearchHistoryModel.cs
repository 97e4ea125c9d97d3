/*
 * Keeps recent search keywords in one static collection. The collection is loaded lazily from
 * isolated storage under a fixed key and saved back on request. New keywords go to the front and a
 * repeated keyword moves to the front, so index 0 holds the latest. The getter and each method
 * trim the list to MaxCacheCount by dropping entries from the end.
 */
using System.Collections.ObjectModel;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 历史搜索记录视图模型
    /// </summary>
    public class AuctionSearchHistoryModel
    {
        /// <summary>
        /// Upper bound on kept entries; as a public static field, lowering it shortens the list on
        /// the next access.
        /// </summary>
        public static int MaxCacheCount = 10;

        private static ObservableCollection<string> searchHistoryList;

        public static ObservableCollection<string> SearchHistoryList
        {
            get
            {
                if (null == searchHistoryList)
                {
                    LoadSearchHistoryList();
                }
                RemoveExtra();
                return searchHistoryList;
            }
        }

        /// <summary>
        /// 保存历史搜索记录到本地文件
        /// </summary>
        public static void SavesearchHistoryListToFile()
        {
            // Nothing is written when the list was never loaded or is empty.
            if (null != searchHistoryList && searchHistoryList.Count > 0) {
                RemoveExtra();
                IsolatedStorageHelper.SaveKeyValue("History_SearchInput_Record", searchHistoryList);
            }
        }

        /// <summary>
        /// 加载本地文件历史搜索记录到内存
        /// </summary>
        public static void LoadSearchHistoryList()
        {
            if (null == searchHistoryList)
            {
                searchHistoryList = IsolatedStorageHelper.GetKeyValue<ObservableCollection<string>>("History_SearchInput_Record");
                if (null == searchHistoryList)
                {
                    searchHistoryList = new ObservableCollection<string>();
                }
            }
            RemoveExtra();
        }

        public static void InsertKeywordToSearchHistoryList(string keyword)
        {
            // Null, empty or whitespace-only keywords are ignored. The keyword is stored
            // untrimmed, so "a" and " a" count as different entries.
            if (keyword!=null&&!keyword.Trim().Equals(""))
            {
                LoadSearchHistoryList();
                if (!searchHistoryList.Contains(keyword))
                {
                    searchHistoryList.Insert(0, keyword);
                }
                else
                {
                    // Example: with [x, y, z], entering y again gives [y, x, z].
                    int index = searchHistoryList.IndexOf(keyword);
                    searchHistoryList.RemoveAt(index);
                    searchHistoryList.Insert(0, keyword);
                }
                RemoveExtra();
            }
        }

        /// <summary>
        /// 超出个数移除记录
        /// </summary>
        private static void RemoveExtra() 
        {
            if (null != searchHistoryList && searchHistoryList.Count > MaxCacheCount)
            {
                // Example: 13 entries with limit 10 give removeCount 3, so the three oldest
                // entries at the end are removed.
                int removeCount = searchHistoryList.Count - MaxCacheCount;
                for (int i = 0; i < removeCount; i++)
                {
                    searchHistoryList.RemoveAt(searchHistoryList.Count - 1);
                }
            }
        }

    }
}
