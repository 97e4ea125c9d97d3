/*
 * Bindable data for one TradeBuyInfoItem on a purchase screen, together with its promotion
 * elements and the shipping options offered for it. Choosing a shipping option raises the separate
 * AuctionShippingSelectionChanged event as well as a property change, so a listener can react to
 * the choice. IsExistPostFee and the shipping collection notify bindings only when their value
 * actually changes.
 */
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.norvalia.communication;
using com.norvalia.belrivia;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class AuctionTradeBuyInfoItemData : CalleVikNotify
    {
        /// <summary>
        /// Raised with this object as sender and null event args, and only when the selected
        /// shipping changes.
        /// </summary>
        public   event RoutedEventHandler AuctionShippingSelectionChanged;
        public List<BaseElementType> PromotionItemCollection
        {
            get;
            set;
        }
        public TradeBuyInfoItem TradeBuyInfoItem
        {
            get;
            set;
        }
        private bool isExistPostFee;
        public bool IsExistPostFee
        {
            get { return isExistPostFee; }
            set
            {
                if (isExistPostFee != value)
                {
                    isExistPostFee = value;
                    RaisePropertyChanged("IsExistPostFee");
                }
            }
        }

        private AuctionShipping _selectedAuctionShipping;

        public AuctionShipping SelectedAuctionShipping
        {
            get { return _selectedAuctionShipping; }
            set
            {
                // Compares references, so assigning the same AuctionShipping again raises nothing.
                // The custom event fires before PropertyChanged, so its handlers already see the
                // new value.
                if (_selectedAuctionShipping != value)
                {
                    _selectedAuctionShipping = value;
                    if (AuctionShippingSelectionChanged != null)
                        AuctionShippingSelectionChanged(this, null);
                    RaisePropertyChanged("SelectedAuctionShipping");
                }
            }
        }

        private ObservableCollection<AuctionShipping> _auctionShippingCollection;
        /// <summary>
        /// Only replacing the whole collection notifies here; adds and removes rely on the
        /// ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<AuctionShipping> AuctionShippingCollection
        {
            get { return _auctionShippingCollection; }
            set
            {
                if (_auctionShippingCollection != value)
                {
                    _auctionShippingCollection = value;
                    RaisePropertyChanged("AuctionShippingCollection");
                }
            }
        }
    }
    /// <summary>
    /// Plain shipping option with no change notification, so editing its properties after binding
    /// does not refresh anything.
    /// </summary>
    public class AuctionShipping
    {
        public TradeOrderParam.ShippingType ShippingType { get; set; }
        public string ShippingDesc { get; set; }
        public string Desc { get; set; }
        public double Price { get; set; }
    }
}
