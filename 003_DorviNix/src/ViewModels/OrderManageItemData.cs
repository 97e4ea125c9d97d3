/*
 * Bindable data for one row of an order list. Each text field raises PropertyChanged through the
 * base class only when its value differs from the stored one, and the underlying TradeItem can be
 * attached as well. All shown values are held as strings, so fees, counts and dates are formatted
 * by whoever assigns them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.ViewModels;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class OrderManageItemData : TBPageListItemData
    {

        /// <summary>
        /// The index goes to the base class.
        /// </summary>
        public OrderManageItemData(int index, bool isMoreInfoItem = false)
            : base(index)
        {
        }

        private TradeItem tradeitem;

        public TradeItem Tradeitem
        {
            get { return tradeitem; }
            set
            {
                // Unlike the other setters, null is ignored and there is no equality check.
                // Assigning the same TradeItem again still raises PropertyChanged, and the field
                // cannot be set back to null.
                if (value != null)
                {
                    tradeitem = value;
                    RaisePropertyChanged("Tradeitem");
                }
            }
        }

        private string sellerNick;

        public string SellerNick
        {
            get { return sellerNick; }
            set
            {
                // Strings compare by value here, so reassigning equal text raises no event.
                if (value != sellerNick)
                {
                    sellerNick = value;
                    RaisePropertyChanged("SellerNick");
                }
            }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                if (value != title)
                {
                    title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        private string image;

        public string Image
        {
            get { return image; }
            set
            {
                if (value != image)
                {
                    image = value;
                    RaisePropertyChanged("Image");
                }
            }
        }

        private string totalFee;

        /// <summary>
        /// Stored as given, with no numeric parsing or currency formatting.
        /// </summary>
        public string TotalFee
        {
            get { return totalFee; }
            set
            {
                if (value != totalFee)
                {
                    totalFee = value;
                    RaisePropertyChanged("TotalFee");
                }
            }
        }

        private string postFee;

        /// <summary>
        /// Kept separate from TotalFee; nothing here adds the two together.
        /// </summary>
        public string PostFee
        {
            get { return postFee; }
            set
            {
                if (value != postFee)
                {
                    postFee = value;
                    RaisePropertyChanged("PostFee");
                }
            }
        }

        private string count;

        /// <summary>
        /// A string rather than a number, so no range check applies.
        /// </summary>
        public string Count
        {
            get { return count; }
            set
            {
                if (value != count)
                {
                    count = value;
                    RaisePropertyChanged("Count");
                }
            }
        }

        private string orderDate;

        /// <summary>
        /// Kept as text; no date parsing happens in this class.
        /// </summary>
        public string OrderDate
        {
            get { return orderDate; }
            set
            {
                if (value != orderDate)
                {
                    orderDate = value;
                    RaisePropertyChanged("OrderDate");
                }
            }
        }

        private string orderNo;

        /// <summary>
        /// Same change-only notification as the other text fields; null is accepted and notifies
        /// when it replaces a value.
        /// </summary>
        public string OrderNo
        {
            get { return orderNo; }
            set
            {
                if (value != orderNo)
                {
                    orderNo = value;
                    RaisePropertyChanged("OrderNo");
                }
            }
        }

    }
}
