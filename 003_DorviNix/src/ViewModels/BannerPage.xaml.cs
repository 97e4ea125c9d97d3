/*
 * Loads a banner page's data from a single request URL and exposes it for binding.
 * BannerPageViewModel takes the URL from navigation parameters on a new navigation and keeps it
 * across tombstoning through Save and Restore. OnInitializedFinished starts the
 * MOTIED_ALL_BANNERS_METHOD request. For that key, DataBind hands the URL to AllBannerListModel
 * and starts its fetch, and GetDataCompleted copies the returned background colour into the shared
 * BannerTitle. BannerTitle and BannerProperty are change-notifying holders whose values are all
 * strings except two image sources. DetailToBuyViewParam is a plain property bag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.ComponentModel;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using TMSDK.TmClient;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using System.Collections;
using LanroVik.Navigation;
using DorviNix;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Whatever requestURL holds when DataBind runs is what AllBannerListModel receives. If neither
    /// OnNavigatedTo nor Restore has set it, that value is the empty string.
    /// </summary>
    public class BannerPageViewModel : TMViewModelBase
    {
        /// <summary>
        /// Created once and kept. GetDataCompleted writes into this instance's properties instead
        /// of replacing it, so bindings see the change through BannerTitle's own PropertyChanged.
        /// </summary>
        private BannerTitle bannertitle = new BannerTitle();
        public BannerTitle Bannertitle
        {
            get
            {
                return bannertitle;
            }
            set
            {
                // BannerTitle declares no == operator, so this is a reference comparison:
                // assigning the same instance again raises nothing.
                if (value != bannertitle)
                {
                    bannertitle = value;
                    RaisePropertyChanged("Bannertitle");
                }
            }
        }

        private ObservableCollection<BannerProperty> bannersCollections;

        /// <summary>
        /// The setter raises only when a different collection instance is assigned. Adding or
        /// removing items inside the same collection is reported by ObservableCollection itself,
        /// not here.
        /// </summary>
        public ObservableCollection<BannerProperty> BannersCollections
        {
            get { return bannersCollections; }
            set
            {
                if (bannersCollections != value)
                {
                    bannersCollections = value;
                    RaisePropertyChanged("BannersCollections");
                }
            }
        }

        /// <summary>
        /// Holds the request parameters and the fetched result, whose bgColor is read in
        /// GetDataCompleted. Replacing it after DataBind has subscribed leaves the completion
        /// handler attached to the old instance.
        /// </summary>
        private AllBannerListModel allBannerListModel = new AllBannerListModel();
        public AllBannerListModel AllBannerListModel
        {
            get { return allBannerListModel; }
            set
            {
                if (allBannerListModel != value)
                {
                    allBannerListModel = value;
                    RaisePropertyChanged("AllBannerListModel");
                }
            }
        }

        /// <summary>
        /// Request URL for the banner data. It stays empty until a new navigation supplies the
        /// requestURL parameter or Restore brings it back after tombstoning.
        /// </summary>
        private string requestURL = "";

        public BannerPageViewModel()
            : base()
        {
        }

        public override void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // Parameters are read only on a New navigation. Returning to this page by Back
            // therefore keeps the URL already held or restored, instead of reading it again.
            if (context != null && mode == System.Windows.Navigation.NavigationMode.New)
            {
                if (context.Parameters != null)
                {
                    var dictionary = context.Parameters;
                    if (dictionary.ContainsKey("requestURL"))
                    {
                        // The stored value is turned into text with ToString, so any object type
                        // is accepted, but the value must not be null.
                        requestURL = dictionary["requestURL"].ToString();
                    }
                }
            }
        }
                public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            // Starts the banner request under MOTIED_ALL_BANNERS_METHOD. DataBind and
            // GetDataCompleted switch on that same key, so all three places must use the same
            // constant.
            RunMethod(MOTIED_ALL_BANNERS_METHOD, true, false, false, false);
        }

        #region 数据请求
        const String MOTIED_ALL_BANNERS_METHOD = "ALL_BANNER_REQ";




        /// <summary>
        /// Does the work for a method key. Only MOTIED_ALL_BANNERS_METHOD is handled; any other key
        /// does nothing.
        /// </summary>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case MOTIED_ALL_BANNERS_METHOD:
                    // The parameter name must match what AllBannerListModel reads. The value is
                    // whatever requestURL holds at this moment.
                    AllBannerListModel.SetParam("requestURL", requestURL);
                    // Subscribing before FetchData means a completion raised during the fetch call
                    // itself still reaches the handler.
                    AllBannerListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    AllBannerListModel.FetchData();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Receives the finished method's key. For the banner request it copies the page background
        /// colour from the model into BannerTitle.
        /// </summary>
        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case MOTIED_ALL_BANNERS_METHOD:
                    // Writes to the existing BannerTitle object directly. BannerTitle's setter
                    // ignores null, so a missing colour leaves the previous one in place.
                    bannertitle.MainBgColor = AllBannerListModel.bgColor;//样式
                    break;
            }
        }

        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // Saves requestURL under tombstone_requestURL so a page rebuilt after tombstoning can
            // request the same data. The key must match the one Restore reads.
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_requestURL", requestURL);
        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            // Overwrites requestURL with the saved value. OnNavigatedTo does not read the
            // parameter for a non-New navigation, so besides a new navigation this is the only
            // place the URL is set.
            requestURL = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_requestURL");
        }
    }

    /// <summary>
    /// Change-notifying holder for the page's title text and main background colour.
    /// </summary>
    public class BannerTitle : System.ComponentModel.INotifyPropertyChanged
    {
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                // Null is ignored: the old title stays and no PropertyChanged is raised. Any
                // non-null value, even one equal to the current title, is stored and raises the
                // event.
                if (value != null)
                {
                    title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        private string mainBgColor;

        public string MainBgColor
        {
            get { return mainBgColor; }
            set 
            {
                // Same rule as Title: null keeps the previous colour silently. Any other value
                // raises PropertyChanged, even if it equals the current one.
                if (value!=null)
                {
                    mainBgColor = value;
                    NotifyPropertyChanged("MainBgColor");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something is subscribed; with no listener the call does
        /// nothing.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Bindable description of one banner row made of two cells, each with its own size, margin,
    /// background, image and text settings. All layout values are held as strings, and no parsing
    /// into numbers, thicknesses or colours happens in this class.
    /// </summary>
    public class BannerProperty : INotifyPropertyChanged
    {
        private string _mainBgColor;

        public string MainBgColor
        {
            get { return _mainBgColor; }
            set
            {
                // Every string setter in this class follows this pattern. Strings compare by
                // value, so assigning an equal string raises nothing, while any real change,
                // including to or from null, raises PropertyChanged. For example, setting
                // CellWidth from "100" to "100" is silent, but setting it from "100" to null
                // raises.
                if (value != _mainBgColor)
                {
                    _mainBgColor = value;
                    NotifyPropertyChanged("MainBgColor");
                }
            }
        }

        private string _cellWidth;

        public string CellWidth
        {
            get { return _cellWidth; }
            set { if (value != _cellWidth)
            {
                _cellWidth = value;
                NotifyPropertyChanged("CellWidth");
            } }
        }

        private string _cellHeight;

        public string CellHeight
        {
            get { return _cellHeight; }
            set { if (value != _cellHeight)
            {
                _cellHeight = value;
                NotifyPropertyChanged("CellHeight");
            } }
        }

        private string _cellBgColor;

        public string CellBgColor
        {
            get { return _cellBgColor; }
            set { if (value != _cellBgColor)
            {
                _cellBgColor = value;
                NotifyPropertyChanged("CellBgColor");
            } }
        }

        /// <summary>
        /// CellOne properties describe the first cell and CellTwo properties describe the second.
        /// The two sets mirror each other, except that only the first cell has a text margin.
        /// </summary>
        private string _cellOneMargin;

        public string CellOneMargin
        {
            get { return _cellOneMargin; }
            set { if (value != _cellOneMargin)
            {
                _cellOneMargin = value;
                NotifyPropertyChanged("CellOneMargin");
            } }
        }

        private string _cellOneWidth;

        public string CellOneWidth
        {
            get { return _cellOneWidth; }
            set { if (value != _cellOneWidth)
            {
                _cellOneWidth = value;
                NotifyPropertyChanged("CellOneWidth");
            } }
        }

        private string _cellOneHeight;

        public string CellOneHeight
        {
            get { return _cellOneHeight; }
            set { if (value != _cellOneHeight)
            {
                _cellOneHeight = value;
                NotifyPropertyChanged("CellOneHeight");
            } }
        }

        private string _cellOneImgMargin;

        public string CellOneImgMargin
        {
            get { return _cellOneImgMargin; }
            set { if (value!=_cellOneImgMargin)
            {
                _cellOneImgMargin = value;
                NotifyPropertyChanged("CellOneImgMargin");
            } }
        }

        private string _cellOneImgURL;

        public string CellOneImgURL
        {
            get { return _cellOneImgURL; }
            set { if (value != _cellOneImgURL)
            {
                _cellOneImgURL = value;
                NotifyPropertyChanged("CellOneImgURL");
            } }
        }

        /// <summary>
        /// This field holds a loaded image object alongside CellOneImgURL. Nothing in this class
        /// keeps the two in step, so setting one does not update the other.
        /// </summary>
        private System.Windows.Media.ImageSource _cellOneImgSource;

        public System.Windows.Media.ImageSource CellOneImgSource
        {
            get { return _cellOneImgSource; }
            set {
                // ImageSource is compared by reference, so assigning a different object that shows
                // the same picture still raises PropertyChanged.
                if (value != _cellOneImgSource)
                {
                    _cellOneImgSource = value;
                    NotifyPropertyChanged("CellOneImgSource");
                }
            }
        }

        private string _cellOneImgWidth;

        public string CellOneImgWidth
        {
            get { return _cellOneImgWidth; }
            set { if (value != _cellOneImgWidth)
            {
                _cellOneImgWidth = value;
                NotifyPropertyChanged("CellOneImgWidth");
            } }
        }

        private string _cellOneImgHeight;

        public string CellOneImgHeight
        {
            get { return _cellOneImgHeight; }
            set { if (value != _cellOneImgHeight)
            {
                _cellOneImgHeight = value;
                NotifyPropertyChanged("CellOneImgHeight");
            } }
        }

        private string _cellOneText;

        public string CellOneText
        {
            get { return _cellOneText; }
            set { if (value != _cellOneText)
            {
                _cellOneText = value;
                NotifyPropertyChanged("CellOneText");
            } }
        }

        private string _cellOneTextAligh;

        public string CellOneTextAligh
        {
            get { return _cellOneTextAligh; }
            set { if (value != _cellOneTextAligh)
            {
                _cellOneTextAligh = value;
                NotifyPropertyChanged("CellOneTextAligh");
            } }
        }

        private string _cellOneTextSize;

        public string CellOneTextSize
        {
            get { return _cellOneTextSize; }
            set { if (value != _cellOneTextSize)
            {
                _cellOneTextSize = value;
                NotifyPropertyChanged("CellOneTextSize");
            }
            }
        }

        private string _cellOneTextColor;

        public string CellOneTextColor
        {
            get { return _cellOneTextColor; }
            set { if (value != _cellOneTextColor)
            {
                _cellOneTextColor = value;
                NotifyPropertyChanged("CellOneTextColor");
            } }
        }

        private string _cellOneTextMargin;

        public string CellOneTextMargin
        {
            get { return _cellOneTextMargin; }
            set { if (value != _cellOneTextMargin)
            {
                _cellOneTextMargin = value;
                NotifyPropertyChanged("CellOneTextMargin");
            } }
        }

        private string _CellTwoMargin;

        public string CellTwoMargin
        {
            get { return _CellTwoMargin; }
            set { if (value != _CellTwoMargin)
            {
                _CellTwoMargin = value;
                NotifyPropertyChanged("CellTwoMargin");
            } }
        }

        private string _CellTwoWidth;

        public string CellTwoWidth
        {
            get { return _CellTwoWidth; }
            set { if (value != _CellTwoWidth)
            {
                _CellTwoWidth = value;
                NotifyPropertyChanged("CellTwoWidth");
            } }
        }

        private string _CellTwoHeight;

        public string CellTwoHeight
        {
            get { return _CellTwoHeight; }
            set { if (value != _CellTwoHeight)
            {
                _CellTwoHeight = value;
                NotifyPropertyChanged("CellTwoHeight");
            } }
        }

        private string _CellTwoImgMargin;

        public string CellTwoImgMargin
        {
            get { return _CellTwoImgMargin; }
            set { if (value != _CellTwoImgMargin)
            {
                _CellTwoImgMargin = value;
                NotifyPropertyChanged("CellTwoImgMargin");
            } }
        }

        private string _CellTwoImgURL;

        public string CellTwoImgURL
        {
            get { return _CellTwoImgURL; }
            set { if (value != _CellTwoImgURL)
            {
                _CellTwoImgURL = value;
                NotifyPropertyChanged("CellTwoImgURL");
            } }
        }

        private System.Windows.Media.ImageSource _cellTwoImgSource;

        public System.Windows.Media.ImageSource CellTwoImgSource
        {
            get { return _cellTwoImgSource; }
            set
            {
                if (value!=_cellTwoImgSource)
                {
                    _cellTwoImgSource = value;
                    NotifyPropertyChanged("CellTwoImgSource");
                }
            }
        }

        private string _CellTwoImgWidth;

        public string CellTwoImgWidth
        {
            get { return _CellTwoImgWidth; }
            set { if (value != _CellTwoImgWidth)
            {
                _CellTwoImgWidth = value;
                NotifyPropertyChanged("CellTwoImgWidth");
            } }
        }

        private string _CellTwoImgHeight;

        public string CellTwoImgHeight
        {
            get { return _CellTwoImgHeight; }
            set { if (value != _CellTwoImgHeight)
            {
                _CellTwoImgHeight = value;
                NotifyPropertyChanged("CellTwoImgHeight");
            } }
        }

        private string _cellTwoText;

        public string CellTwoText
        {
            get { return _cellTwoText; }
            set { if (value != _cellTwoText)
            {
                _cellTwoText = value;
                NotifyPropertyChanged("CellTwoText");
            } }
        }

        private string _CellTwoTextAligh;

        public string CellTwoTextAligh
        {
            get { return _CellTwoTextAligh; }
            set { if (value != _CellTwoTextAligh)
            {
                _CellTwoTextAligh = value;
                NotifyPropertyChanged("CellTwoTextAligh");
            } }
        }

        private string _CellTwoTextSize;

        public string CellTwoTextSize
        {
            get { return _CellTwoTextSize; }
            set { if (value != _CellTwoTextSize)
            {
                _CellTwoTextSize = value;
                NotifyPropertyChanged("CellTwoTextSize");
            } }
        }

        private string _CellTwoTextColor;

        public string CellTwoTextColor
        {
            get { return _CellTwoTextColor; }
            set { if (value != _CellTwoTextColor)
            {
                _CellTwoTextColor = value;
                NotifyPropertyChanged("CellTwoTextColor");
            } }
        }

        /// <summary>
        /// Identifier carried with each cell. It is stored as text with no format check and is
        /// notified like the layout values.
        /// </summary>
        private string _cellOneID;

        public string CellOneID
        {
            get { return _cellOneID; }
            set
            {
                if (value != _cellOneID)
                {
                    _cellOneID = value;
                    NotifyPropertyChanged("CellOneID");
                }
            }
        }

        private string _cellTowID;

        public string CellTwoID
        {
            get { return _cellTowID; }
            set
            {
                if (value != _cellTowID)
                {
                    _cellTowID = value;
                    NotifyPropertyChanged("CellTwoID");
                }
            }
        }



        /// <summary>
        /// Every setter above raises this with the exact property name, which bindings match as a
        /// string. Renaming a property therefore means renaming its string too.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged!=null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Plain data carrier with no change notification. Quantity and Price are strings, so nothing
    /// here checks that they are numeric.
    /// </summary>
    public class DetailToBuyViewParam
    {
        public string AuctionId { get; set; }
        public string ShopName { get; set; }
        public string PicUrl { get; set; }
        public string Title { get; set; }
        public string Quantity { get; set; }
        public string Price { get; set; }
        public com.norvalia.belrivia.AuctionSku TmAuctionSku { get; set; }
    }
}
