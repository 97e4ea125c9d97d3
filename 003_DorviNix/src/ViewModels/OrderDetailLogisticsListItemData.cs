/*
 * One line of logistics detail: the date text, the description text and a margin string that
 * defaults to "0,0,0,20". Each setter ignores null and raises PropertyChanged on every non-null
 * assignment, even when the value is unchanged.
 */
using System;
using System.ComponentModel;

namespace DorviNix.ViewModels
{
    public class OrderDetailLogisticsListItemData : INotifyPropertyChanged
    {
        private string dateDetial;
        /// <summary>
        /// 属性
        /// </summary>
        public string DateDetial
        {
            set
            {
                // Null is dropped silently, so the date cannot be cleared back to null once set.
                if (null != value)
                {
                    dateDetial = value;
                    NotifyPropertyChanged("DateDetial");
                }
            }
            get
            {
                return dateDetial;
            }
        }

        private string logisticsDetail;
        /// <summary>
        /// 属性
        /// </summary>
        public string LogisticsDetail
        {
            set
            {
                if (null != value)
                {
                    logisticsDetail = value;
                    NotifyPropertyChanged("LogisticsDetail");
                }
            }
            get
            {
                return logisticsDetail;
            }
        }
        /// <summary>
        /// Read as left, top, right, bottom when converted to a Thickness, so the default leaves 20
        /// below each row and nothing elsewhere.
        /// </summary>
        private string listMargin = "0,0,0,20";
        /// <summary>
        /// 属性：
        /// </summary>
        public string ListMargin
        {
            set
            {
                if (null != value)
                {
                    listMargin = value;
                    NotifyPropertyChanged("ListMargin");
                }
            }
            get 
            {
                return listMargin;
            }
        
        }
        public OrderDetailLogisticsListItemData()
        {
        }
        /// <summary>
        /// NotifyPropertyChanged的事件机制
        /// </summary>
        #region INotifyPropChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // The local copy guards against an unsubscribe between the null check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
