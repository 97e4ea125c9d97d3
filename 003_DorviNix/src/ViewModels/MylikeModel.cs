/*
 * Keeps a process-wide list of liked items, newest first and capped at MaxCacheCount, stored in
 * isolated storage under one key. The list is loaded from storage on first access or insert. Each
 * read, load and insert trims it to the cap, and so does each save that writes. All of
 * MylikeModel's members are static, so every page shares the same list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.belrivia;
using System.Windows;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 喜爱商品类
    /// </summary>
    public class MylikeModel
    {
        /// <summary>
        /// 允许最大保存数
        /// </summary>
        public static int MaxCacheCount = 20;

        /// <summary>
        /// private变量
        /// </summary>
        private static ObservableCollection<MylikeItemData> likeItemCollection;

        /// <summary>
        /// 喜爱列表数据
        /// </summary>
        public static ObservableCollection<MylikeItemData> LikeItemCollection
        {
            get
            {
                if (likeItemCollection == null)
                {
                    LoadMylikeList();
                }
                // The list is trimmed on every read, so lowering MaxCacheCount takes effect at the
                // next access.
                RemoveExtra();
                return likeItemCollection;
            }            
        }

        //保存至IS
        public static void SaveMylikeListToFile()
        {
            // An empty list is not written, so the stored copy stays as it was until ClearMylike
            // deletes it.
            if (likeItemCollection != null && likeItemCollection.Count > 0)
            {
                RemoveExtra();

                //在孤立存储区创建指定名称的文件
                IsolatedStorageHelper.SaveKeyValue("Mylike_Savelive_Record", likeItemCollection);
            }
        }

        /// <summary>
        /// 加载Mylike列表
        /// </summary>
        public static void LoadMylikeList()
        {
            if (likeItemCollection == null)
            {
                //文件转化为对象
                likeItemCollection = IsolatedStorageHelper.GetKeyValue<ObservableCollection<MylikeItemData>>("Mylike_Savelive_Record");
                // If storage returns null, the list starts empty rather than staying null.
                if (likeItemCollection == null)
                {
                    likeItemCollection = new ObservableCollection<MylikeItemData>();
                }
            }

            RemoveExtra();
        }



        //插入
        public static void InsertLikeItemToMylikeList(MylikeItemData keyword)
        {
            if (keyword != null && !keyword.Title.Equals(""))
            {
                LoadMylikeList();
                //判断是否存在相同记录
                var sameKeyWord = likeItemCollection.Where(a => a.Num_iid == keyword.Num_iid).FirstOrDefault();
                // Items are matched by Num_iid. A repeat is moved to the front, and the new object
                // replaces the stored one, so its field values win.
                if (sameKeyWord == null)
                {
                    likeItemCollection.Insert(0, keyword);
                }
                else
                {
                    var index = likeItemCollection.IndexOf(sameKeyWord);
                    likeItemCollection.RemoveAt(index);
                    likeItemCollection.Insert(0, keyword);
                }
                RemoveExtra();
            }
        }

        /// <summary>
        /// 本地缓存超过允许size，依次删除多余记录
        /// </summary>
        private static void RemoveExtra()
        {
            if (likeItemCollection != null && likeItemCollection.Count > MaxCacheCount)
            {
                // Items are dropped from the tail, the oldest end: with 23 items and a cap of 20,
                // the last three are removed.
                int _tCount = likeItemCollection.Count - MaxCacheCount;
                for (int i = 0; i < _tCount; i++)
                {
                    likeItemCollection.RemoveAt(likeItemCollection.Count - 1);
                }
            }
        }

        //清除操作
        public static void ClearMylike()
        {
            //移除数据
            if (likeItemCollection != null && likeItemCollection.Count != 0)
            {
                // Clearing keeps the same collection instance, so holders of LikeItemCollection
                // see it emptied. The file is deleted even if the list was never loaded.
                likeItemCollection.Clear();
            }

            //孤立存储区移除文件
            IsolatedStorageHelper.DeleteFile("Mylike_Savelive_Record");
        }

        public static void Remove(MylikeItemData like)
        {
            if (like != null)
            {

                // Uses the collection's equality check and neither trims nor saves; the list must
                // already be loaded, since LoadMylikeList is not called here.
                likeItemCollection.Remove(like);
            }
        }

    }

    /// <summary>
    /// 喜爱
    /// </summary>
    public class LikeItem
    {
        /// <summary>
        /// Plain settable data with no behaviour of its own.
        /// </summary>
        public string PicUrl { get; set; }

        public string Title { get; set; }

        public string Pirce { get; set; }

        public long Stock { get; set; }

        public long Num_iid { get; set; }
    }

}
