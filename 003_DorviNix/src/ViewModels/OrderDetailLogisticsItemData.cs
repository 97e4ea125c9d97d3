/*
 * Holds an order's logistics details for data binding: type, company, number and status texts, two
 * visibility flags and a list of tracking entries. None of the setters compare with the stored
 * value, so every accepted assignment raises PropertyChanged, even when nothing changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DorviNix.ViewModels
{
    public class OrderDetailLogisticsItemData : INotifyPropertyChanged
    {
        //*********************************物流信息******************************
        private String logisticsType;
        public String LogisticsType
        {
            get { return logisticsType; }
            set
            {
                // Null is ignored, so once set a string property cannot be cleared back to null,
                // while an empty string is accepted and notifies. The other string properties and
                // ListData follow the same rule.
                if (value != null)
                {
                    logisticsType = value;
                    NotifyPropertyChanged("LogisticsType");
                }
            }
        }
        
        private String logisticsCompany;
        public String LogisticsCompany
        {
            get { return logisticsCompany; }
            set
            {
                if (value != null)
                {
                    logisticsCompany = value;
                    NotifyPropertyChanged("LogisticsCompany");
                }
            }
        }
        
        private String logisticsNo;
        public String LogisticsNo
        {
            get { return logisticsNo; }
            set
            {
                if (value != null)
                {
                    logisticsNo = value;
                    NotifyPropertyChanged("LogisticsNo");
                }
            }
        }

        private String deliveryNo;
        public String DeliveryNo
        {
            get { return deliveryNo; }
            set
            {
                if (value != null)
                {
                    deliveryNo = value;
                    NotifyPropertyChanged("DeliveryNo");
                }
            }
        }
        
        private String logisticsStatus;
        public String LogisticsStatus
        {
            get { return logisticsStatus; }
            set
            {
                if (value != null)
                {
                    logisticsStatus = value;
                    NotifyPropertyChanged("LogisticsStatus");
                }
            }
        }
        
        /// <summary>
        /// Starts as Visibility.Visible, the enum's default value.
        /// </summary>
        private System.Windows.Visibility isLogisticVisible;
        public System.Windows.Visibility IsLogisticVisible
        {
            get { return isLogisticVisible; }
            set
            {
                // The visibility setters have no check at all, so every assignment stores the
                // value and notifies.
                isLogisticVisible = value;
                NotifyPropertyChanged("IsLogisticVisible");
            }
        }

        /// <summary>
        /// Starts Collapsed, so the message area stays hidden until IsMessageVisible is set.
        /// </summary>
        private System.Windows.Visibility isMessageVisible = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility IsMessageVisible
        {
            get { return isMessageVisible; }
            set
            {
                isMessageVisible = value;
                NotifyPropertyChanged("IsMessageVisible");
            }
        }
        
        private ObservableCollection<OrderDetailLogisticsListItemData> listData;
        public ObservableCollection<OrderDetailLogisticsListItemData> ListData
        {
            get { return listData; }
            set
            {
                // Null keeps the current list. Changes to items inside the list are reported by
                // the collection itself, not here.
                if (value != null)
                {
                    listData = value;
                    NotifyPropertyChanged("ListData");
                }
            }
        }

        #region 属性变化通知实现
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // The local copy keeps a concurrent unsubscribe from turning the checked handler into
            // null before it is called.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
    }
}
