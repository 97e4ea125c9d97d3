/*
 * Builds display data for paged lists of auction comments, and declares two data holders.
 * AuctionCommentListModel takes its pages from an AuctionCommentImp provider selected by item id.
 * It creates an AuctionCommentItemData for each slot and copies the nick, text and a formatted
 * date into it from each AuctionCommentItem. AuctionCreateOrderItemData is a change-notifying
 * holder for an order being created, and MylikeItemData is a plain holder with no notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.ViewModels;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class AuctionCommentListModel : TMPageListBoxModelBase
    {
        /// <summary>
        /// Owns the paging source. The constructor hands its DataProvider_AuctionCommentList to the
        /// base, and SetAuctionIdAndNick later sets which item's comments it fetches.
        /// </summary>
        AuctionCommentImp auctionCommentImp;
        public AuctionCommentListModel()
        {
            auctionCommentImp = new AuctionCommentImp();
            this.SetPageDataModel(auctionCommentImp.DataProvider_AuctionCommentList);
        }

        public override TBListItemData CreateListItemData(int index)
        {
            return new AuctionCommentItemData(index);
        }

        /// <summary>
        /// Only the id is forwarded; nick is accepted but unused. Returns this so the call can be
        /// chained after construction.
        /// </summary>
        public AuctionCommentListModel SetAuctionIdAndNick(string id,string nick)
        {
            this.auctionCommentImp.SetItemNumId(id);
            return this;
        }

        /// <summary>
        /// Any other pairing of item types is left untouched.
        /// </summary>
        public override void InitListItemData(TBListItemData listItemData, object data)
        {
            if (listItemData is AuctionCommentItemData && data is AuctionCommentItem)
            {
                AuctionCommentItemData itemData = listItemData as AuctionCommentItemData;
                AuctionCommentItem item = data as AuctionCommentItem;
                itemData.Nick = item.UserNick;
                itemData.CommentContent = item.Feedback;

                // Convert.ToDateTime parses FeedbackDate with the current culture and throws
                // FormatException on unparseable text, while a null string gives
                // DateTime.MinValue. The result is shown as year.month.day with zero padding.
                itemData.CreateTime = Convert.ToDateTime(item.FeedbackDate).ToString("yyyy.MM.dd");
            }
        }

        public override string GetMethod()
        {
            return "AUCTION_COMMENT_REQ";
        }
    }

    /// <summary>
    /// Each string, int and double property raises PropertyChanged only when the new value differs
    /// from the stored one. AuctionId and SelectedSkuId are plain auto-properties and raise
    /// nothing.
    /// </summary>
    public class AuctionCreateOrderItemData : LanroVik.MVVM.CalleVikNotify
    {
        public string SelectedSkuId { get; set; }

        private string _title;

        public string AuctionId { get; set; }

        public string Title
        {
            get { return this._title; }
            set
            {
                if (this._title != value)
                {
                    this._title = value as string;
                    RaisePropertyChanged("Title");
                }
            }
        }
        /// <summary>
        /// These backing fields are public, so code that writes them directly skips the change
        /// notification in the matching property.
        /// </summary>
        public string _totalPriceAndPostFee;

        public string TotalPriceAndPostFee
        {
            get { return this._totalPriceAndPostFee; }
            set
            {
                if (this._totalPriceAndPostFee != value)
                {
                    this._totalPriceAndPostFee = value as string;
                    RaisePropertyChanged("TotalPriceAndPostFee");
                }
            }
        }
        public string _totalPrice;

        public string TotalPrice
        {
            get { return this._totalPrice; }
            set
            {
                if (this._totalPrice != value)
                {
                    this._totalPrice = value as string;
                    RaisePropertyChanged("TotalPrice");
                }
            }
        }

        public int _buyNum;

        public int BuyNum
        {
            get { return this._buyNum; }
            set
            {
                if (this._buyNum != value)
                {
                    this._buyNum = value;
                    RaisePropertyChanged("BuyNum");
                }
            }
        }
        public string _selected_skuStr;

        public string SelectedSkuStr
        {
            get { return this._selected_skuStr; }
            set
            {
                if (this._selected_skuStr != value)
                {
                    this._selected_skuStr = value as string;
                    RaisePropertyChanged("SelectedSkuStr");
                }
            }
        }
        public string _shopName;

        public string ShopName
        {
            get { return this._shopName; }
            set
            {
                if (this._shopName != value)
                {
                    this._shopName = value as string;
                    RaisePropertyChanged("ShopName");
                }
            }
        }
        public string _address;
        public string Address
        {
            get { return this._address; }
            set
            {
                if (this._address != value)
                {
                    this._address = value as string;
                    RaisePropertyChanged("Address");
                }
            }
        }
        /// <summary>
        /// Its setter stores a changed value without raising PropertyChanged, so views bound to
        /// this URL property are not refreshed by a change.
        /// </summary>
        private string _alipayUrl;

        public string AlipayUrl
        {
            get { return this._alipayUrl; }
            set
            {
                if (this._alipayUrl != value)
                {
                    this._alipayUrl = value as string;
                }
            }
        }

        /// <summary>
        /// Compared by exact double equality, so any difference at all, however small, raises the
        /// change.
        /// </summary>
        public double _postFee;
        public double PostFee
        {
            get { return _postFee; }
            set
            {
                if (this._postFee != value)
                {
                    this._postFee = value;
                    RaisePropertyChanged("PostFee");
                }
            }
        }

        private bool isAnony;

        public bool IsAnony
        {
            get { return isAnony; }
            set
            {
                if (this.isAnony != value)
                {
                    this.isAnony = value;
                    RaisePropertyChanged("IsAnony");
                }
            }
        }
    }

    /// <summary>
    /// Plain property bag with no change notification, so bound views see only the values set
    /// before binding.
    /// </summary>
    public class MylikeItemData
    {
        public string PicUrl { get; set; }

        public string Title { get; set; }

        public string Price { get; set; }

        public string Stock { get; set; }

        public string Num_iid { get; set; }
    }
}
