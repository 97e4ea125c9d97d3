/*
 * Holds bindable data for one auction's detail page. Each setter raises a change notice only when
 * the value really differs, so a bound view refreshes once per actual change.
 * AuctionDetailItemModel fills these fields in place from a detail response. AuctionProperty holds
 * one name/value pair of the item's property list.
 */
using System.Collections.ObjectModel;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class AuctionDetailItemData : CalleVikNotify
    {
        /// <summary>
        /// AuctionId and Quantity raise no change notice, so bindings to them are not told of later
        /// updates.
        /// </summary>
        public string AuctionId { get; set; }
        public string Quantity { get; set; }
        private string _picUrl;
        public string PicUrl
        {
            get
            {
                return _picUrl;
            }
            set
            {
                if (_picUrl != value)
                {
                    _picUrl = value;
                    RaisePropertyChanged("PicUrl");
                }
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }
        private string _price;
        public string Price
        {
            get
            {
                return _price;
            }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }
        /// <summary>
        /// True when the response carries promotion info; the model then fills FirstPromName and
        /// may also fill PromPrice.
        /// </summary>
        private bool _existPromInfo;
        public bool ExistPromInfo
        {
            get
            {
                return _existPromInfo;
            }
            set
            {
                if (_existPromInfo != value)
                {
                    this._existPromInfo = value;
                    RaisePropertyChanged("ExistPromInfo");
                }
            }
        }
        /// <summary>
        /// When false, the view model's buy commands pass Price instead of PromPrice as the price.
        /// </summary>
        private bool _existPromPrice;
        public bool ExistPromPrice
        {
            get
            {
                return _existPromPrice;
            }
            set
            {
                if (_existPromPrice != value)
                {
                    this._existPromPrice = value;
                    RaisePropertyChanged("ExistPromPrice");
                }
            }
        }
        /// <summary>
        /// Holds the first promotion name, or the regular price text when the promotion has no name
        /// list.
        /// </summary>
        private string _firstPromName;
        public string FirstPromName
        {
            get
            {
                return _firstPromName;
            }
            set
            {
                if (_firstPromName != value)
                {
                    _firstPromName = value;
                    RaisePropertyChanged("FirstPromName");
                }
            }
        }
        private string _promPrice;
        public string PromPrice
        {
            get
            {
                return _promPrice;
            }
            set
            {
                if (_promPrice != value)
                {
                    _promPrice = value;
                    RaisePropertyChanged("PromPrice");
                }
            }
        }
        /// <summary>
        /// The model first sets this to a placeholder and replaces it with the first shipping fee
        /// when the fee list has any entry.
        /// </summary>
        private string _postfee;
        public string PostFee
        {
            get
            {
                return _postfee;
            }
            set
            {
                if (_postfee != value)
                {
                    _postfee = value;
                    RaisePropertyChanged("PostFee");
                }
            }
        }
        /// <summary>
        /// Holds a sales prefix joined with the seller count from the response's extra info, or a
        /// fixed no-sales text when no count exists.
        /// </summary>
        private string _monthSales;
        public string MonthSales
        {
            get
            {
                return _monthSales;
            }
            set
            {
                if (_monthSales != value)
                {
                    _monthSales = value;
                    RaisePropertyChanged("MonthSales");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection, so bindings have a non-null list before data arrives. The
        /// model replaces it whole rather than adding rows, and that replacement raises the change
        /// notice.
        /// </summary>
        private ObservableCollection<AuctionProperty> auctionPropertyCollection = new ObservableCollection<AuctionProperty>();
        public ObservableCollection<AuctionProperty> AuctionPropertyCollection
        {
            get
            {
                return auctionPropertyCollection;
            }
            set
            {
                if (auctionPropertyCollection != value)
                {
                    auctionPropertyCollection = value;
                    RaisePropertyChanged("AuctionPropertyCollection");
                }
            }
        }
    }
    /// <summary>
    /// One name/value row of the item's property list, copied from the detail response; it raises
    /// no change notices.
    /// </summary>
    public class AuctionProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
