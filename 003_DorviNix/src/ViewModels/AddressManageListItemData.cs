/*
 * Holds one address row for binding: the raw address list item, the consignee and address text
 * fields, and two display strings. Status defaults to "Collapsed" and MaxWidth to "428". Every
 * setter ignores null, so once a field is set it cannot be cleared through its property. Every
 * non-null assignment raises RaisePropertyChanged from the base class, even when the value is
 * unchanged. The constructor only passes the index on to TBPageListItemData.
 */
using LanroVik.ViewModels;


namespace DorviNix.ViewModels
{
    public class AddressManageListItemData : TBPageListItemData
    {
        private com.norvalia.belrivia.AddressListItem addresslistItem;
        /// <summary>
        /// 属性
        /// </summary>
        public com.norvalia.belrivia.AddressListItem AddresslistItem
        {
            set
            {
                // Null is dropped silently, with no change and no notification.
                if (null != value)
                {
                    addresslistItem = value;
                    this.RaisePropertyChanged("AddresslistItem");
                }
            }
            get
            {
                return addresslistItem;
            }
        }
        private string consignee;
        /// <summary>
        /// 属性:收货人
        /// </summary>
        public string Consignee
        {
            set
            {
                if (null != value)
                {
                    consignee = value;
                    this.RaisePropertyChanged("Consignee");
                }
            }
            get
            {
                return consignee;
            }
        }
        private string province;
        /// <summary>
        /// 属性:省市
        /// </summary>
        public string Province
        {
            set
            {
                if (null != value)
                {
                    province = value;
                    this.RaisePropertyChanged("Province");
                }
            }
            get
            {
                return province;
            }
        }
        private string city;
        /// <summary>
        /// 属性：市
        /// </summary>
        public string City
        {
            set
            {
                if (null != value)
                {
                    city = value;
                    this.RaisePropertyChanged("City");
                }
            }
            get
            {
                return city;
            }
        }
        private string area;
        /// <summary>
        /// 属性：区
        /// </summary>
        public string Area
        {
            set
            {
                if (null != value)
                {
                    area = value;
                    this.RaisePropertyChanged("Area");
                }
            }
            get
            {
                return area;
            }
        }
        private string addressDetail;
        /// <summary>
        /// 属性：详细的地址信息
        /// </summary>
        public string AddressDetail
        {
            set
            {
                if (null != value)
                {
                    addressDetail = value;
                    this.RaisePropertyChanged("AddressDetail");
                }
            }
            get
            {
                return addressDetail;
            }
        }
        /// <summary>
        /// A visibility name kept as text rather than as a Visibility value. The item starts
        /// hidden.
        /// </summary>
        private string status="Collapsed";
        /// <summary>
        /// 是否查看信息（如果查看详细信息则设定可见visible;不查看,尚设置为相反操作，默认不显示
        /// </summary>
        public string Status
        {
            set
            {
                if (null != value)
                {
                    status = value;
                    this.RaisePropertyChanged("Status");
                }
            }
            get
            {
                return status;
            }
        }
        /// <summary>
        /// A width kept as text, starting at "428". Non-null strings are stored as given, without
        /// checking that they are numbers.
        /// </summary>
        private string maxWidth = "428";
        /// <summary>
        /// 属性：
        /// </summary>
        public string MaxWidth
        {
            set
            {
                if (null != value)
                {
                    maxWidth = value;
                    this.RaisePropertyChanged("MaxWidth");
                }
            }
            get
            {
                return maxWidth;
            }
        }

        /// <summary>
        /// The index goes to the base class. Nothing else is set, so each field starts null except
        /// Status and MaxWidth.
        /// </summary>
        public AddressManageListItemData(int index, bool isMoreInfoItem=false):base(index)
        {

        }

    }
}
