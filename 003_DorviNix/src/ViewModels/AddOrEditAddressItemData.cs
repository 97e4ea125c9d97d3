/*
 * Holds the editable fields of one delivery address as strings for data binding. Every setter
 * ignores null, so once a field is set it can never be cleared back to null. Empty strings are
 * stored normally. Any non-null assignment, even of the same value, raises PropertyChanged with
 * the property's name. Province, City and Area start with placeholder text and TextForeground
 * starts with a color string; the other fields start as null.
 */
using System.ComponentModel;
using System.Windows;
using LanroVik.ViewModels;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged directly, and all notifications go through the private
    /// NotifyPropertyChanged helper at the end of the class.
    /// </summary>
    public class AddOrEditAddressItemData : INotifyPropertyChanged
    {

        private string consignee;
        public string Consignee
        {
            get
            {
                return consignee;
            }
            set
            {
                // A null assignment is dropped silently and the previous value stays. The same
                // guard is repeated in every setter below.
                if (value != null)
                {
                    consignee = value;
                    // The string passed here must match the property name exactly, or listeners
                    // filtering on the name will miss the change.
                    NotifyPropertyChanged("Consignee");
                }
            }
        }

        /// <summary>
        /// Starts with placeholder text instead of null, so bindings have text before a real
        /// province is assigned. City and Area follow the same pattern.
        /// </summary>
        private string province = "所有省份";
        public string Province
        {
            get
            {
                return province;
            }
            set
            {
                if (value != null)
                {
                    province = value;
                    NotifyPropertyChanged("Province");
                }
            }
        }

        private string city = "所有城市";
        public string City
        {
            get
            {
                return city;
            }
            set
            {
                if (value != null)
                {
                    city = value;
                    NotifyPropertyChanged("City");
                }
            }
        }

        private string area = "所有区县";
        public string Area
        {
            get
            {
                return area;
            }
            set
            {
                if (value != null)
                {
                    area = value;
                    NotifyPropertyChanged("Area");
                }
            }
        }

        private string addressDetail;
        public string AddressDetail
        {
            get
            {
                return addressDetail;
            }
            set
            {
                if (value != null)
                {
                    addressDetail = value;
                    NotifyPropertyChanged("AddressDetail");
                }
            }
        }

        private string post;
        public string Post
        {
            get
            {
                return post;
            }
            set
            {
                if (value != null)
                {
                    post = value;
                    NotifyPropertyChanged("Post");
                }
            }
        }

        private string mobile;
        public string Mobile
        {
            get
            {
                return mobile;
            }
            set
            {
                if (value != null)
                {
                    mobile = value;
                    NotifyPropertyChanged("Mobile");
                }
            }
        }

        private string status;
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                if (value != null)
                {
                    status = value;
                    NotifyPropertyChanged("Status");
                }
            }
        }

        private string id;
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                if (value != null)
                {
                    id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        private string devisionCode;
        public string DevisionCode
        {
            get
            {
                return devisionCode;
            }
            set
            {
                if (value != null)
                {
                    devisionCode = value;
                    NotifyPropertyChanged("DevisionCode");
                }
            }
        }

        /// <summary>
        /// A color string in #AARRGGBB form: black with partial alpha.
        /// </summary>
        private string textForeground = "#77000000";

        public string TextForeground
        {
            get
            {
                return textForeground;
            }
            set
            {
                if (value != null)
                {
                    textForeground = value;
                    NotifyPropertyChanged("TextForeground");
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached. With none attached,
        /// the setters just store the value.
        /// </summary>
        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
