/*
 * Bindable view models for an auction purchase screen. AuctionTradeBuyInfoItemData_List holds the
 * selected and previous shipping option, the available shipping options, the address, shop
 * details, manifest data and a list of ItemData_List goods lines. Every setter stores the value
 * and raises PropertyChanged only when the new value differs from the old one, so assigning an
 * equal value triggers no UI update. Changing SelectedAuctionShipping also fires
 * AuctionShippingSelectionChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using TMSDK.TmClient;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class AuctionTradeBuyInfoItemData_List:LanroVik.MVVM.CalleVikNotify
    {
        #region AuctionShipping的Property
        /// <summary>
        /// Raised with null event args, so handlers must read the new choice from
        /// SelectedAuctionShipping.
        /// </summary>
        public event RoutedEventHandler AuctionShippingSelectionChanged;
        private AuctionShipping _selectedAuctionShipping;
        public AuctionShipping SelectedAuctionShipping
        {
            get
            {
                return _selectedAuctionShipping;
            }
            set
            {
                if (_selectedAuctionShipping != value)
                {
                    _selectedAuctionShipping = value;
                    // The event fires before PropertyChanged, so event handlers run before bound
                    // controls see the new selection.
                    if (AuctionShippingSelectionChanged != null)
                    {
                        AuctionShippingSelectionChanged(this, null);
                    }
                    RaisePropertyChanged("SelectedAuctionShipping");
                }
            }
        }

        /// <summary>
        /// Stored separately from the current selection. Nothing in this class copies the selection
        /// into it, so callers must set it themselves if they need the previous choice.
        /// </summary>
        private AuctionShipping oldAuctionShipping = null;
        public AuctionShipping OldAuctionShipping
        {
            get
            {
                return oldAuctionShipping;
            }
            set
            {
                if (oldAuctionShipping != value)
                {
                    oldAuctionShipping = value;
                    RaisePropertyChanged("OldAuctionShipping");
                }
            }
        }
        /// <summary>
        /// Starts as null, unlike List, so bindings see no items until a collection is assigned.
        /// </summary>
        private ObservableCollection<AuctionShipping> _auctionShippingCollection = null;
        public ObservableCollection<AuctionShipping> AuctionShippingCollection
        {
            get
            {
                return _auctionShippingCollection;
            }
            set
            {
                if (_auctionShippingCollection != value)
                {
                    _auctionShippingCollection = value;
                    RaisePropertyChanged("AuctionShippingCollection");
                }
            }
        }
        private com.norvalia.belrivia.AddressListItem addressitem;
        public com.norvalia.belrivia.AddressListItem Addressitem
        {
            get { return addressitem; }
            set 
            {
                if (addressitem != value)
                {
                    addressitem = value;
                    RaisePropertyChanged("Addressitem");
                }
            }
        }


        private string shopName;
        public string ShopName
        {
            get { return shopName; }
            set
            {
                if (shopName != value)
                {
                    shopName = value;
                    RaisePropertyChanged("ShopName");
                }
            }
        }

        private string identity;
        public string Identity
        {
            get { return identity; }
            set
            {
                if (identity != value)
                {
                    identity = value;
                    RaisePropertyChanged("Identity");
                }
            }
        }

        /// <summary>
        /// Plain List: adding or removing parts later raises no notification. Only assigning a new
        /// list does.
        /// </summary>
        private List<CartOrderManifestPart> orderManifestPart;
        public List<CartOrderManifestPart> OrderManifestPart
        {
            get { return orderManifestPart; }
            set 
            {
                if (value != orderManifestPart)
                {
                    orderManifestPart = value;
                    RaisePropertyChanged("OrderManifestPart");
                }
            }
        }

        private ManifestInfo maniInfo;
        public ManifestInfo ManiInfo
        {
            get { return maniInfo; }
            set 
            {
                if (value != maniInfo)
                {
                    maniInfo = value;
                    RaisePropertyChanged("ManiInfo");
                }
            }
        }

        /// <summary>
        /// Starts as an empty ObservableCollection, so items can be added without first assigning
        /// one.
        /// </summary>
        private ObservableCollection<ItemData_List> list = new ObservableCollection<ItemData_List>();
        public ObservableCollection<ItemData_List> List
        {
            get
            {
                return list;
            }
            set
            {
                if (value != list)
                {
                    list = value;
                    RaisePropertyChanged("List");
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// One goods line with title, quantity, price and SKU text. Quantity is kept as a string, while
    /// Price is a double.
    /// </summary>
    public class ItemData_List:LanroVik.MVVM.CalleVikNotify
    {
        /// <summary>
        /// 商品标题
        /// </summary>
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// 商品数量
        /// </summary>
        private string quantity;
        public string Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                if (quantity != value)
                {
                    quantity = value;
                    RaisePropertyChanged("Quantity");
                }
            }
        }

        /// <summary>
        /// 商品价格
        /// </summary>
        private double price;
        public double Price
        {
            get
            {
                return price;
            }
            set
            {
                // Exact double comparison. Setting NaN raises PropertyChanged every time, because
                // NaN never equals itself.
                if (price != value)
                {
                    price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }

        /// <summary>
        /// 商品sku
        /// </summary>
        private string skuStr;
        public string SkuStr
        {
            get
            {
                return skuStr;
            }
            set
            {
                if (skuStr != value)
                {
                    skuStr = value;
                    RaisePropertyChanged("SkuStr");
                }
            }
        }
    }
}
