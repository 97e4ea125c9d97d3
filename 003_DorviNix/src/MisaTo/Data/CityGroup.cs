/*
 * A list of cities under one group key, with read-only properties that report whether the group is
 * empty and choose its display color from that.
 */
using System.Collections.Generic;

namespace DorviNix.MisaTo.Data
{
    public class CityGroup : List<City>
    {
        #region 构造函数

        public CityGroup(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// Leaves Key null.
        /// </summary>
        public CityGroup() { }
        #endregion

        #region 属性

        /// <summary>     
        /// 城市分类字母
        /// </summary>     
        public string Key { get; set; }

        /// <summary>     
        /// 列表中是否有城市信息，如果没有则隐藏分类到日     
        /// </summary>     
        public bool HasItems
        {
            get
            {
                return base.Count > 0;
            }
        }

        /// <summary>     
        /// 城市分类颜色
        /// </summary>     
        public string ItemColor
        {
            get
            {
                // Non-empty groups get "#d40000" and empty ones get "#999999". The value is worked
                // out from Count on every read.
                if (base.Count > 0)
                {
                    return "#d40000";
                }
                else
                {
                    return "#999999";
                }
            }
        }
        #endregion
    }
}
