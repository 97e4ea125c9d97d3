/*
 * List model for a bound list that stores its rows in a dictionary keyed by contiguous zero-based
 * position and raises collection-changed events as rows are added, removed or cleared. When
 * UsingRefreshInfoItem is true, an extra refresh-info row sits at visible index 0, so the indexer,
 * Count and every notification shift cache positions up by one. Init, ReleaseToRefresh and
 * DidRefresh update that row's text as a pull gesture goes on, and DidRefresh then calls
 * RefreshData. Subclasses supply row creation and the refresh work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace LanroVik.ViewModels
{
    public abstract class TBListBoxModel : IList, INotifyCollectionChanged
    {
        /// <summary>
        /// Called with -1 to build the refresh-info row; returning null for that call makes
        /// RefreshInfoItem throw.
        /// </summary>
        public abstract TBListItemData CreateListItemData(int index);

        public abstract void InitListItemData(TBListItemData listItemData, object data);

        TBListItemData refreshInfoItem;

        public TBListItemData RefreshInfoItem
        {
            get 
            { 
               // Created lazily on first access and then kept for the model's lifetime.
               if(refreshInfoItem == null)
               {
                   TBListItemData itemData = CreateListItemData(-1);

                   if (itemData != null)
                   {
                       refreshInfoItem = itemData;
                       refreshInfoItem.isRefreshInfoItem = true;
                       refreshInfoItem.RefreshInfo = GetRefreshInfoString(TBRefreshStatus.Init);
                   }
                   else
                   {
                       throw new Exception("TBListBoxModel  CreateRefreshInfoItem ==null");
                   }
               }

               return refreshInfoItem;
            }
        }

        public bool UsingRefreshInfoItem
        {
            get;
            // Defaults to false in the constructor; only code in this assembly can turn the
            // refresh row on.
            internal set;
        }

        public TBListBoxModel()
        {
            UsingRefreshInfoItem = false;
        }

        internal void Init()
        {
            if (UsingRefreshInfoItem)
            {
                RefreshInfoItem.RefreshInfo = GetRefreshInfoString(TBRefreshStatus.Init);
            }
        }

        internal void ReleaseToRefresh()
        {
            if (UsingRefreshInfoItem)
            {
                RefreshInfoItem.RefreshInfo = GetRefreshInfoString(TBRefreshStatus.ReleaseToRefresh);
            }
        }

        /// <summary>
        /// Resets the prompt first, then starts the subclass reload; with the row off nothing
        /// happens, not even RefreshData.
        /// </summary>
        internal void DidRefresh()
        {
            if (UsingRefreshInfoItem)
            {
                RefreshInfoItem.RefreshInfo = GetRefreshInfoString(TBRefreshStatus.Init);
                RefreshData();
            }
        }

        public virtual void RefreshData()
        { }
    
        /// <summary>
        /// Init and ReleaseToRefresh map to their two prompt texts; any other status gives an empty
        /// string.
        /// </summary>
        public virtual string GetRefreshInfoString(TBRefreshStatus status)
        {
            String refreshInfo = "";
            switch(status)
            {
                case TBRefreshStatus.Init:
                {
                    refreshInfo = "下拉刷新";
                    break;
                }

                case TBRefreshStatus.ReleaseToRefresh:
                {
                    refreshInfo = "可以松手了";
                    break;
                }

                default:
                    break;
            }

            return refreshInfo;
        }

        /// <summary>
        /// Keys run 0 to Count-1 without gaps: Add and AddItems append at cache.Count and RemoveAt
        /// shifts later entries down.
        /// </summary>
        protected Dictionary<int, TBListItemData> cache = new Dictionary<int, TBListItemData>();

        public void AddItems(List<TBListItemData> values)
        {
            if (values != null)
            {
                // New rows go after the existing ones; with 3 cached rows and 2 values the keys
                // are 3 and 4, reported at 4 and 5 when the refresh row is on.
                int startIndex = cache.Count;
                foreach (var item in values)
                {
                    cache[startIndex] = item;
                    if (CollectionChanged != null)
                    {
                        // One Add notification is raised per item rather than one for the batch.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, UsingRefreshInfoItem ? startIndex + 1 : startIndex));
                    }

                     ++startIndex;
                }
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        ///  向Model里添加数据项
        /// </summary>
        public int Add(object value)
        {
            // A null or non-TBListItemData value changes nothing and returns -1.
            if (value != null && value is TBListItemData)
            {
                int index = cache.Count;
                cache[index] = value as TBListItemData;
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, UsingRefreshInfoItem ? index + 1 : index));
                }
                // Returns the cache position, which is one less than the visible index when the
                // refresh row is on.
                return index;
            }

            return -1;
        }

        public virtual int Count
        {
            get 
            {
                if (UsingRefreshInfoItem)
                {
                    return cache.Count + 1;
                }
                else
                {
                    return cache.Count;
                }
            }
        }

        /// <summary>
        ///  查找某项是否在这个模型集合里
        /// </summary>
        public int IndexOf(object value)
        {
            if (value == null)
            {
                return -1;
            }

            // Uses the Index stored on the item itself instead of searching the cache.
            return (value as TBListItemData).Index;
        }

        public virtual object this[int index] 
        {
            get 
            {
                // With the refresh row on, visible index 0 is that row and index 3 maps to cache
                // key 2.
                if (UsingRefreshInfoItem)
                {
                    if (index == 0)
                    {
                        return RefreshInfoItem;
                    }
                    else
                    {
                        --index;
                    }
                } 

                // A negative index passes this test and ends in the TryGetValue exception, since
                // no key is negative.
                if (index < cache.Count)
                {
                    TBListItemData retValue;
                    if (cache.TryGetValue(index, out retValue))
                    {
                        return retValue;
                    }
                    else
                    {
                        throw new Exception("TBListBoxModel this[index] cache.TryGetValue failed!");
                    }
                }
                else
                {
                    throw new Exception("TBListBoxModel this[index] index out of range!");
                }
            }
            set 
            {
                throw new NotImplementedException();
            }
        }

        public virtual void Clear()
        {
            cache.Clear();
            if (CollectionChanged !=null)
            {
                // Only cached rows are cleared; the refresh row stays and Count still includes it.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public virtual void RemoveAt(int index)
        {
            // Takes a cache position, not a visible index; out-of-range values are ignored without
            // a notification.
            if (index >= 0 && index < cache.Count)
            {
                var listItemData = cache[index];
                int last = cache.Count - 1;
                // Keeps keys contiguous: removing key 1 from keys 0 to 4 moves 2, 3 and 4 down to
                // 1, 2 and 3, then drops key 4.
                for (int i = index; i < last; i++)
                {
                    cache[i] = cache[i + 1];
                }
                cache.Remove(last);

                if (CollectionChanged != null)
                {
                    // The removed row is reported at its visible index, one higher when the
                    // refresh row is on.
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, listItemData, UsingRefreshInfoItem ? index + 1 : index));
                }
            }
        }

        public void Insert(int index, object value)
        {
            throw new NotImplementedException();
        }

        public bool Contains(object value)
        {
            throw new NotImplementedException();
        }

        public bool IsFixedSize
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public void Remove(object value)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }
}
