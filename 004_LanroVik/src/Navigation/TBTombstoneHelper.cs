/*
 * Tracks which pages in the navigation stack have been tombstoned. It uses a static dictionary
 * keyed by page URI plus stack depth, where true means tombstoned, and persists it to isolated
 * storage. Pages are added as not tombstoned, all entries are flagged at once, entries are reset
 * or removed as pages are revisited or left, and they are queried on return. Extension methods
 * store and read typed values in a page's state dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Collections;
using System.Runtime.Serialization.Json;
using com.norvalia.common;
using System.Windows.Media.Animation;
using LanroVik.Core;

namespace LanroVik.Navigation
{
    public static class TBTombstoneHelper
    {
        /// <summary>
        /// 把栈里面的Page设置为Tombstone(只有在OnNavigatedFrom的时候调用，也就是锁屏活着页面跳转走的时候调用)
        /// </summary>
        internal static void TombstoneAllPagesInStack()
        {
            if (tombstonePageStack.Keys.Count > 0)
            {
                // Keys are copied to an array first so the loop does not enumerate the dictionary
                // it is changing.
                string[] keys = new string[tombstonePageStack.Keys.Count];
                tombstonePageStack.Keys.CopyTo(keys, 0);
                for (int i = 0; i < tombstonePageStack.Keys.Count; i++)
                {
                    tombstonePageStack[keys[i]] = true;
                }
            }
        }

        internal static string PageUriToKey(string pageUri)
        {
            // Key is the URI followed by the current stack count: "/Main.xaml" at count 2 gives
            // "/Main.xaml2", so the same page at different depths gets separate entries.
            string key = pageUri + TBPageHelper.GetPageStackCount().ToString();
            return key;
        }

        internal static string PageUriToKeyOnBack(string pageUri)
        {
            // Uses count + 1, so once the count has dropped from 2 to 1 this yields the same
            // "/Main.xaml2" that PageUriToKey produced at count 2.
            string key = pageUri + (TBPageHelper.GetPageStackCount() + 1).ToString();
            return key;
        }

        //Tombstone过的Page，比wp快半拍
        internal static bool IsPageTombstone(string pageUri)
        {
            pageUri = PageUriToKey(pageUri);
            // A missing key counts as not tombstoned.
            if (pageUri != null && tombstonePageStack.ContainsKey(pageUri) && tombstonePageStack[pageUri] == true)
            {
                TBLog.WriteLine("TBTombstoneHelper:: IsPageTombstone == true. pageUri = " + pageUri);
                return true;
            }
            return false;
        }

        //Page进来的时候需要Reset一下。不然从第二Page进入需要Restore,因为还是认为TombStone。
        internal static void ResetPageTombstoneState(string pageUri)
        {
            pageUri = PageUriToKeyOnBack(pageUri);
            
            if (pageUri != null && tombstonePageStack.ContainsKey(pageUri))
            {
                tombstonePageStack[pageUri] = false;
                TBLog.WriteLine("TBTombstoneHelper:: ResetPageTombstoneState. pageUri = " + pageUri);
            }
        }

        //Page退出的时候需要Remove一下。
        internal static void RemovePageTombstoneState(string pageUri)
        {
            pageUri = PageUriToKeyOnBack(pageUri);
            if (pageUri != null && tombstonePageStack.ContainsKey(pageUri))
            {
                tombstonePageStack.Remove(pageUri);
                TBLog.WriteLine("TBTombstoneHelper:: RemovePageTombstoneState. pageUri = " + pageUri);
            }
        }

        internal static void AddPageToTombstoneStack(string pageUri)
        {
            pageUri = PageUriToKey(pageUri);
            if (pageUri != null)
            {
                TBLog.WriteLine("TBTombstoneHelper:: AddPageToTombstoneStack. pageUri = " + pageUri);
                // Adds the entry or overwrites an existing one with false.
                tombstonePageStack[pageUri] = false;
            }
        }

        /// <summary>
        /// 把页面栈保存起来用于锁屏恢复(在OnNavigatedFrom函数中调用)
        /// </summary>
        internal static void SaveTombstonePageStack()
        {
            // Stores the whole dictionary under a fixed key; RestoreTombstonePageStack reads the
            // same key back.
            IsolatedStorageHelper.SaveKeyValue("TBPageHelper_tombstonePageStack", tombstonePageStack);
            TBLog.WriteLine("TBTombstoneHelper:: RestoreTombstonePageStack. tombstonePageStack = ");
            foreach (string strKeys in tombstonePageStack.Keys)
            {
                TBLog.WriteLine(strKeys);
            }
        }

        /// <summary>
        /// 把页面栈数据恢复(在APP的构造函数内调用)
        /// </summary>
        internal static void RestoreTombstonePageStack()
        {
            var dict = IsolatedStorageHelper.GetKeyValue<Dictionary<string, bool>>("TBPageHelper_tombstonePageStack");
            // If nothing was saved, the existing dictionary is kept.
            if(dict != null)
            {
                tombstonePageStack = dict;
                TBLog.WriteLine("TBTombstoneHelper:: RestoreTombstonePageStack. tombstonePageStack = ");
                foreach (string strKeys in tombstonePageStack.Keys)
                {
                    TBLog.WriteLine(strKeys);
                }
            }
        }

        private static Dictionary<string, bool> tombstonePageStack = new Dictionary<string, bool>();

        /// <summary>
        /// Stores only when data is non-null and key non-empty, and returns whether it stored; an
        /// existing entry under the key is overwritten.
        /// </summary>
        public static bool SaveVaule(this IDictionary<string, object> pageState, string key, object data)
        {
            if (data != null && !string.IsNullOrEmpty(key))
            {
                pageState[key] = data;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the key is missing, the value is null, or it is not a T.
        /// </summary>
        public static T RestoreClassValue<T>(this IDictionary<string, object> pageState, string key) where T: class
        {
            if (pageState.ContainsKey(key))
            {
                var objValue = pageState[key];
                if (objValue != null && objValue is T)
                {
                    return objValue as T;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Unlike the other readers it does not check the type, so a stored value of another type
        /// makes the unboxing cast throw; a missing or null entry gives null.
        /// </summary>
        public static Nullable<T> RestoreNullabelStructValue<T>(this IDictionary<string, object> pageState, string key) where T: struct
        {
            if (pageState.ContainsKey(key))
            {
                var nullableValue = pageState[key];
                if(nullableValue != null)
                {
                    return (T)nullableValue;
                }
            }
            return null;
        }

        /// <summary>
        /// defaultValue must itself be a boxed T, e.g. passing 0 for T = double throws on the cast;
        /// a present value of the wrong type falls back to it.
        /// </summary>
        public static T RestoreStructValue<T>(this IDictionary<string, object> pageState, string key, object defaultValue) where T:struct
        {
            if (pageState.ContainsKey(key))
            {
                var objValue = pageState[key];
                if (objValue != null && objValue is T)
                {
                    return (T)objValue;
                }
            }
            return (T)defaultValue;
        }
    }
}
