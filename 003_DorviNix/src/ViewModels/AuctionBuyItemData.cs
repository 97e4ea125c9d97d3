/*
 * Bindable data for one auction purchase line: text for picture, title, effective price and
 * quantity, plus a numeric unit price and an observable collection of properties. Setters raise
 * change notification through the base class only when the value actually differs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class AuctionBuyItemData : CalleVikNotify
    {
        /// <summary>
        /// Auto-property that raises no PropertyChanged, so bound views are not told about later
        /// changes.
        /// </summary>
        public string SkuId { get; set; }

        private string _picUrl;
        public string PicUrl
        {
            get { return _picUrl; }
            set
            {
                // String inequality compares by value, so assigning the same text again raises no
                // notification.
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
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        private string _effectivePrice;
        public string EffectivePrice
        {
            get { return _effectivePrice; }
            set
            {
                if (_effectivePrice != value)
                {
                    _effectivePrice = value;
                    RaisePropertyChanged("EffectivePrice");
                }
            }
        }

        private double _singlePrice;
        public double SinglePrice
        {
            get { return _singlePrice; }
            // A new value is stored without raising PropertyChanged, so any binding to SinglePrice
            // does not refresh after a change.
            set
            {
                if (_singlePrice != value)
                {
                    _singlePrice = value;
                }
            }
        }

        private string _quantity;
        public string Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged("Quantity");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so adding items needs no null check.
        /// Replacing it raises a change, while adds and removes notify through the collection
        /// itself.
        /// </summary>
        private ObservableCollection<PropEntity> _tmAuctionSkuRefCollection = new ObservableCollection<PropEntity>();
        public ObservableCollection<PropEntity> TmAuctionSkuRefCollection
        {
            get { return _tmAuctionSkuRefCollection; }
            set
            {
                if (_tmAuctionSkuRefCollection != value)
                {
                    _tmAuctionSkuRefCollection = value;
                    RaisePropertyChanged("TmAuctionSkuRefCollection");
                }
            }
        }
    }
}
