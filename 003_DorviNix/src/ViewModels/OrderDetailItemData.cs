/*
 * Holds the details of one order for data binding. It has text fields for time, status, item
 * count, fees, address, consignee, contact and several IDs, plus a collection of line items. Each
 * setter stores the value and raises PropertyChanged with the property's name only when the new
 * value differs from the stored one, so bound views refresh once per real change.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Every value is kept as a String exactly as assigned. Nothing is parsed, formatted or
    /// cross-checked here, so any number formatting has to happen before assignment.
    /// </summary>
    public class OrderDetailItemData : INotifyPropertyChanged
    {
        //*********************************收货信息*********************************

        private String _orderCreateTime;
        /// <summary>
        /// 订单创建时间
        /// </summary>
        public String OrderCreateTime
        {
            get { return _orderCreateTime; }
            set
            {
                // String != compares text, not references. Assigning equal text raises no event,
                // and null over null is skipped too. A change from null to text, or back,
                // notifies.
                if (value != _orderCreateTime)
                {
                    _orderCreateTime = value;
                    // The name passed must match the property name exactly, or bindings to
                    // OrderCreateTime will not refresh.
                    NotifyPropertyChanged("OrderCreateTime");
                }
            }
        }

        private String _orderStatus;
        /// <summary>
        /// 订单状态
        /// </summary>
        public String OrderStatus
        {
            get { return _orderStatus; }
            set
            {
                if (value != _orderStatus)
                {
                    _orderStatus = value;
                    NotifyPropertyChanged("OrderStatus");
                }
            }
        }

        private String _orderCount;
        /// <summary>
        /// 订单包含宝贝数量
        /// </summary>
        public String OrderCount
        {
            get { return _orderCount; }
            set
            {
                // Because the count is text, "03" and "3" count as different values, so switching
                // between them notifies.
                if (value != _orderCount)
                {
                    _orderCount = value;
                    NotifyPropertyChanged("OrderCount");
                }
            }
        }

        private String _orderTotalFee;
        /// <summary>
        /// 总金额，包括邮费
        /// </summary>
        public String OrderTotalFee
        {
            get { return _orderTotalFee; }
            // Nothing links OrderTotalFee to OrderPostFee; setting one neither updates nor
            // notifies the other.
            set
            {
                if (value != _orderTotalFee)
                {
                    _orderTotalFee = value;
                    NotifyPropertyChanged("OrderTotalFee");
                }
            }
        }

        private String _orderPostFee;
        /// <summary>
        /// 订单邮费
        /// </summary>
        public String OrderPostFee
        {
            get { return _orderPostFee; }
            set
            {
                if (value != _orderPostFee)
                {
                    _orderPostFee = value;
                    NotifyPropertyChanged("OrderPostFee");
                }
            }
        }

        private String _orderAddress;
        /// <summary>
        /// 订单所在市
        /// </summary>
        public String OrderAddress
        {
            get { return _orderAddress; }
            set
            {
                if (value != _orderAddress)
                {
                    _orderAddress = value;
                    NotifyPropertyChanged("OrderAddress");
                }
            }
        }

        private String _orderConsignee;
        /// <summary>
        /// 订单收货人
        /// </summary>
        public String OrderConsignee
        {
            get { return _orderConsignee; }
            set
            {
                if (value != _orderConsignee)
                {
                    _orderConsignee = value;
                    NotifyPropertyChanged("OrderConsignee");
                }
            }
        }

        private String _orderContact;
        /// <summary>
        /// 订单联系方式
        /// </summary>
        public String OrderContact
        {
            get { return _orderContact; }
            set
            {
                if (value != _orderContact)
                {
                    _orderContact = value;
                    NotifyPropertyChanged("OrderContact");
                }
            }
        }

        private String _orderID;
        /// <summary>
        /// OrderID, AliPayID, SellerID and ProvinceCityDistrict follow the same notify-on-change
        /// rule as the fields above.
        /// </summary>
        public String OrderID
        {
            get { return _orderID; }
            set
            {
                if (value != _orderID)
                {
                    _orderID = value;
                    NotifyPropertyChanged("OrderID");
                }
            }
        }

        private String _aliPayID;
        public String AliPayID
        {
            get { return _aliPayID; }
            set
            {
                if (value != _aliPayID)
                {
                    _aliPayID = value;
                    NotifyPropertyChanged("AliPayID");
                }
            }
        }

        private String _sellerID;
        public String SellerID
        {
            get { return _sellerID; }
            set
            {
                if (value != _sellerID)
                {
                    _sellerID = value;
                    NotifyPropertyChanged("SellerID");
                }
            }
        }

        private String _provinceCityDistrict;
        public String ProvinceCityDistrict
        {
            get { return _provinceCityDistrict; }
            set
            {
                if (value != _provinceCityDistrict)
                {
                    _provinceCityDistrict = value;
                    NotifyPropertyChanged("ProvinceCityDistrict");
                }
            }
        }
        #region ----------------列表数据----------------
        //订单详情
        private ObservableCollection<OrderDetailListItemData> listData;
        public ObservableCollection<OrderDetailListItemData> ListData
        {
            get { return listData; }
            set
            {
                // Collections are compared by reference. A new collection notifies even if its
                // items match. Adding or removing items in the current collection bypasses this
                // setter and is reported only by the collection's own CollectionChanged.
                if (value != listData)
                {
                    listData = value;
                    NotifyPropertyChanged("ListData");
                }
            }
        }
        #endregion
        #region 属性变化通知实现
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
    }
}
