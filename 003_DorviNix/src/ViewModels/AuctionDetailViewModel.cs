/*
 * Drives the auction detail page. It holds the page's bound data, starts requests according to the
 * pivot tab, and offers commands for buying, adding to likes and viewing images. The auction id
 * arrives through navigation parameters or tombstone state. OnInitializedFinished and pivot
 * changes call StartRunMethod, which asks the base class to run a named method, and DataBind
 * performs the fetch for that name. When the detail request completes, GetDataCompleted keeps the
 * raw item, takes the seller nick, resumes a comment request that was paused waiting for that
 * nick, and updates the like button.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LanroVik.MVVM;
using System.Windows;
using System.Windows.Controls;
using LanroVik;
using LanroVik.MVVM.Contracts;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.belrivia;
using System.Windows.Navigation;
using LanroVik.Navigation;
using UIExtensionMethods;
using LanroVik.Core;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    public class AuctionDetailViewModel : TMViewModelBase
    {
        /// <summary>
        /// Link button texts for showing and hiding the property list; CurrnetLinkButtonContent
        /// picks one of them.
        /// </summary>
        private const string show_properties = "显示详细信息";
        private const string hide_properties = "隐藏详细信息";
        public string Params_AuctionId { get; set; }
        public string Params_Nick { get; set; }
        /// <summary>
        /// Starts enabled; EnableMyLikeButton turns it off once the item is found in the saved like
        /// list.
        /// </summary>
        private bool likeBtnEnabled = true;/*我的喜欢按钮*/
        /// <summary>
        /// A single model serves every detail request, and DataBind reuses it each time.
        /// </summary>
        private AuctionDetailItemModel auctionDetailItemModel = new AuctionDetailItemModel();
        /// <summary>
        /// Raw detail response, set only in GetDataCompleted. The buy, like and large-image
        /// commands read it only after checking that the detail request succeeded.
        /// </summary>
        private AuctionDetailItem _auction_detail_item;
        private int _pivotSelectedIndex;
        public int PivotSelectedIndex
        {
            get { return _pivotSelectedIndex; }
            // A real tab change starts that tab's request. The log line runs on every set,
            // including one with an equal value.
            set
            {
                if (_pivotSelectedIndex != value)
                {
                    _pivotSelectedIndex = value;
                    StartRunMethod();
                }

                TBLog.WriteLine("auctionsearchViewModel: pivot selectedIndex = " + value);
            }
        }
        public bool LikeBtnEnabled
        {
            get
            {
                return likeBtnEnabled;

            }
            set
            {
                if (likeBtnEnabled != value)
                {
                    likeBtnEnabled = value;
                    RaisePropertyChanged("LikeBtnEnabled");
                }
            }
        }

        private bool _isDisplayProperties;
        public bool IsDisplayProperties
        {
            get { return _isDisplayProperties; }
            set
            {
                if (_isDisplayProperties != value)
                {
                    _isDisplayProperties = value;
                    RaisePropertyChanged("IsDisplayProperties");
                    // CurrnetLinkButtonContent is derived from this flag, so its change notice is
                    // raised here as well.
                    RaisePropertyChanged("CurrnetLinkButtonContent");
                }
            }
        }
        public string CurrnetLinkButtonContent
        {
            get
            {
                if (_isDisplayProperties)
                {
                    return hide_properties;
                }

                return show_properties;
            }
        }
        /// <summary>
        /// Whatever instance is held here when DataBind runs is the one the item model fills in
        /// place, so views bound through this property see the results.
        /// </summary>
        private AuctionDetailItemData _tmAuctionDetailItemData = new AuctionDetailItemData();
        public AuctionDetailItemData TmAuctionDetailItemData
        {
            get
            {
                return _tmAuctionDetailItemData;
            }
            set
            {
                if (_tmAuctionDetailItemData != value)
                {
                    _tmAuctionDetailItemData = value;
                    RaisePropertyChanged("TmAuctionDetailItemData");
                }
            }
        }
        private AuctionServiceAssuranceItemData _tmAuctionServiceAssuranceItemData = new AuctionServiceAssuranceItemData();
        public AuctionServiceAssuranceItemData TmAuctionServiceAssuranceItemData
        {
            get
            {
                return _tmAuctionServiceAssuranceItemData;
            }
            set
            {
                if (_tmAuctionServiceAssuranceItemData != value)
                {
                    _tmAuctionServiceAssuranceItemData = value;
                    RaisePropertyChanged("TmAuctionServiceAssuranceItemData");
                }
            }
        }

        private AuctionCommentListModel auctionCommentListModelCollection = new AuctionCommentListModel();
        public AuctionCommentListModel AuctionCommentListModelCollection
        {
            get
            {
                return auctionCommentListModelCollection;
            }
            set
            {
                if (auctionCommentListModelCollection != value)
                {
                    auctionCommentListModelCollection = value;
                    RaisePropertyChanged("AuctionCommentListModelCollection");
                }
            }
        }


        /// <summary>
        /// Set to true once the detail request completes; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _acutionIsRequestLoaded;
        public bool AcutionIsRequestLoaded
        {
            get { return _acutionIsRequestLoaded; }
            set
            {
                if (_acutionIsRequestLoaded != value)
                {
                    _acutionIsRequestLoaded = value;
                    RaisePropertyChanged("AcutionIsRequestLoaded");
                }
            }
        }

        public IActionCommand<object> DoDisplayPropertiesCommand { get; private set; }
        public IActionCommand<object> DoGoToBuyViewCommand { get; private set; }
        public IActionCommand<object> DoGoToBuyNowCommand { get; private set; }
        public IActionCommand<object> DoAddToLikeCommand { get; private set; }
        public IActionCommand<object> DoGoToPictureAndWordModeViewCommand { get; private set; }
        public IActionCommand<object> DoGoToLargeImageViewCommand { get; private set; }
        public IActionCommand<object> DoImageDownloadFaildCommand { get; private set; }
        public IActionCommand<object> DoImageDownloadSuccessCommand { get; private set; }
        public IActionCommand<object> DoImageDownloadBeginCommand { get; private set; }
        public AuctionDetailViewModel()
        {
            // Toggles IsDisplayProperties; that setter also refreshes the link button text.
            DoDisplayPropertiesCommand = new ActionCommand<object>((object o) =>
                {
                    if (this._isDisplayProperties)
                    {
                        this.IsDisplayProperties = false;
                    }
                    else
                    {
                        this.IsDisplayProperties = true;
                    }
                }
            );
            DoGoToBuyViewCommand = new ActionCommand<object>((object o) =>
            {
                // Buying needs the detail response. Until the detail request has completed and
                // succeeded, a wait toast shows instead.
                if (IsComplatedAndRequestSuccessed("AUCTION_DETAIL_REQ"))
                {
                    DetailToBuyViewParam param = new DetailToBuyViewParam()
                    {
                        AuctionId = this._auction_detail_item.AuctionInfo.ItemNumId,
                        PicUrl = this._tmAuctionDetailItemData.PicUrl,
                        Price = this._tmAuctionDetailItemData.ExistPromPrice ? _tmAuctionDetailItemData.PromPrice : _tmAuctionDetailItemData.Price,
                        Quantity = this._auction_detail_item.AuctionInfo.Quantity,
                        Title = this._tmAuctionDetailItemData.Title,
                        TmAuctionSku = this._auction_detail_item.SkuInfo,
                        ShopName = this._tmAuctionServiceAssuranceItemData.Nick
                    };
                    Dictionary<string, object> paras = new Dictionary<string, object>();
                    paras.Add("params_detail_to_buy_view", param);
                    TryGoToTargetPage("AuctionBuyView", paras, false, false);
                }
                else
                {
                    this.Dialog.ShowMessageToast("数据正在获取中，请稍后再试~~~");
                }
            });
            // Works like DoGoToBuyViewCommand and also adds a buy_Now flag to the navigation
            // parameters.
            DoGoToBuyNowCommand = new ActionCommand<object>((object o) =>
            {
                if (IsComplatedAndRequestSuccessed("AUCTION_DETAIL_REQ"))
                {
                    DetailToBuyViewParam param = new DetailToBuyViewParam()
                    {
                        AuctionId = this._auction_detail_item.AuctionInfo.ItemNumId,
                        PicUrl = this._tmAuctionDetailItemData.PicUrl,
                        Price = this._tmAuctionDetailItemData.ExistPromPrice ? _tmAuctionDetailItemData.PromPrice : _tmAuctionDetailItemData.Price,
                        Quantity = this._auction_detail_item.AuctionInfo.Quantity,
                        Title = this._tmAuctionDetailItemData.Title,
                        TmAuctionSku = this._auction_detail_item.SkuInfo,
                        ShopName = this._tmAuctionServiceAssuranceItemData.Nick
                    };
                    Dictionary<string, object> paras = new Dictionary<string, object>();
                    paras.Add("params_detail_to_buy_view", param);
                    paras.Add("buy_Now", true);
                    TryGoToTargetPage("AuctionBuyView", paras, false, false);
                }
                else
                {
                    this.Dialog.ShowMessageToast("数据正在获取中，请稍后再试~~~");
                }
            });
            DoAddToLikeCommand = new ActionCommand<object>((object o) =>
                {
                    if (IsComplatedAndRequestSuccessed("AUCTION_DETAIL_REQ"))
                    {
                        // The like entry stores the regular Price, not a promotion price.
                        MylikeModel.InsertLikeItemToMylikeList(new MylikeItemData()
                        {
                            Num_iid = this._tmAuctionDetailItemData.AuctionId,
                            PicUrl = this._tmAuctionDetailItemData.PicUrl,
                            Price = this._tmAuctionDetailItemData.Price,
                            Stock = this._tmAuctionDetailItemData.Quantity,
                            Title = this._tmAuctionDetailItemData.Title
                        });
                        this.Dialog.ShowMessageToast("成功添加到我的喜欢。");
                    }
                    else
                    {
                        this.Dialog.ShowMessageToast("数据正在获取中，请稍后再试~~~");
                    }
                }
            );

            // Needs only the auction id, so it works before the detail request has finished.
            DoGoToPictureAndWordModeViewCommand = new ActionCommand<object>((object o) =>
            {
                Dictionary<string, object> paras = new Dictionary<string, object>();
                paras.Add("params_auctionId", Params_AuctionId);
                TryGoToTargetPage("AuctionPictureAndWordModeView", paras, false, false);
            }
            );
            DoGoToLargeImageViewCommand = new ActionCommand<object>((object o) =>
            {
                if (IsComplatedAndRequestSuccessed("AUCTION_DETAIL_REQ"))
                {
                    // Navigates only when the item has at least one picture; the path list is
                    // copied into a new collection for the target page.
                    if (this._auction_detail_item.AuctionInfo.PicsPath != null && this._auction_detail_item.AuctionInfo.PicsPath.Count > 0)
                    {
                        DetailToLargeImageViewParam param = new DetailToLargeImageViewParam();
                        param.ImageCollection = new ObservableCollection<string>();
                        foreach (string url in this._auction_detail_item.AuctionInfo.PicsPath)
                        {
                            param.ImageCollection.Add(url);
                        }
                        Dictionary<string, object> paras = new Dictionary<string, object>();
                        paras.Add("param_detail_to_largeImage_view", param);
                        TryGoToTargetPage("AuctionLargeImageView", paras, false, false);
                    }
                }
            }
            );

            // These three commands show the progress bar when an image download begins and hide it
            // on success or failure, with a toast on failure.
            DoImageDownloadBeginCommand = new ActionCommand<object>((object o) =>
            {
                this.Dialog.ShowProgressBar();
            }
            );
            DoImageDownloadSuccessCommand = new ActionCommand<object>((object o) =>
            {
                this.Dialog.HideProgressBar();
            }
            );
            DoImageDownloadFaildCommand = new ActionCommand<object>((object o) =>
            {
                this.Dialog.HideProgressBar();
                this.Dialog.ShowMessageToast("图片获取失败！");
            }
            );
        }

        //数据获取入口
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();

            // Starts the request that belongs to the current pivot tab.
            this.StartRunMethod();
        }

        private void StartRunMethod()
        {
            // Tabs 0 and 2 both run the detail request, and tab 1 runs the comment request; any
            // other index runs nothing.
            switch (_pivotSelectedIndex)
            {
                case 0:
                    RunMethod("AUCTION_DETAIL_REQ", true, false, false, false);
                    break;
                case 1:
                    RunMethod("AUCTION_COMMENT_REQ", false, true, false, false);
                    break;
                case 2:
                    RunMethod("AUCTION_DETAIL_REQ", true, false, false, false);
                    break;
            }
        }

        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "AUCTION_DETAIL_REQ":
                    // The data objects and the id are set before FetchData starts the request. The
                    // handler is removed and then added, so repeated DataBind calls leave exactly
                    // one subscription.
                    auctionDetailItemModel.SetItemData(_tmAuctionDetailItemData, _tmAuctionServiceAssuranceItemData).SetAuctionId(Params_AuctionId).FetchData();
                    auctionDetailItemModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);
                    auctionDetailItemModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued); ;
                    break;
                case "AUCTION_COMMENT_REQ":
                    // The comment request needs the seller nick, which only the detail response
                    // supplies. Without it, the method is paused under the current tab index and
                    // later resumed in GetDataCompleted.
                    if (string.IsNullOrEmpty(Params_Nick))
                    {
                        this.TryToChangeMethodEntityRunMethodStatusToPaused("AUCTION_COMMENT_REQ", this._pivotSelectedIndex.ToString());
                    }
                    else
                    {
                        // The same remove-then-add pattern keeps a single handler subscription on
                        // the comment model.
                        auctionCommentListModelCollection.SetAuctionIdAndNick(this.Params_AuctionId, this.Params_Nick).FirstFetchData();
                        auctionCommentListModelCollection.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued); ;
                        auctionCommentListModelCollection.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued); ;
                    }
                    break;
                default:
                    break;
            }
        }
        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);

            // Only a new forward navigation that carries parameters reads the auction id; other
            // navigations keep the id already held or restored from tombstone.
            if (context != null && context.NavigationMode == NavigationMode.New && context.Parameters != null && context.Parameters != null)
            {
                Dictionary<string, object> paras = context.Parameters;
                if (paras.ContainsKey("params_auctionId"))
                {
                    Params_AuctionId = paras["params_auctionId"] as string;
                }
            }
        }

        public override void OnNavigatedFrom(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(context, mode, navigationContext);
        }

        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "AUCTION_DETAIL_REQ":
                    this.AcutionIsRequestLoaded = true;
                    // The nick filled from the seller info becomes the parameter for the comment
                    // request.
                    this.Params_Nick = _tmAuctionServiceAssuranceItemData.Nick;
                    this._auction_detail_item = auctionDetailItemModel.TmAuctionDetailItem;
                    // Resumes the comment request if DataBind paused it for lack of a nick; the
                    // key is the tab index, just as in the pause call.
                    this.TryToRestoreRunMethodWhenStatuIsPaused("AUCTION_COMMENT_REQ", this._pivotSelectedIndex.ToString());
                    EnableMyLikeButton();
                    break;
            }

        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            if (pageState != null)
            {
                // The keys match those written in Save. The pivot index defaults to 0, and setting
                // it through the property starts a request when the index changes.
                Params_AuctionId = LanroVik.Navigation.TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_params_auction_id");
                Params_Nick = LanroVik.Navigation.TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_params_nick");
                PivotSelectedIndex = TBTombstoneHelper.RestoreStructValue<int>(pageState, "tombstone_contorl_pivot_property_selectedindex", 0);
            }
        }

        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // Saves the id, the nick and the tab so that Restore can rebuild the page after
            // tombstoning.
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_auction_id", Params_AuctionId);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_nick", Params_Nick);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_contorl_pivot_property_selectedindex", PivotSelectedIndex);

        }

        private void EnableMyLikeButton()
        {
            // Reloads the saved like list, then disables the like button when any entry has this
            // auction id; nothing in this class enables it again.
            MylikeModel.LoadMylikeList();
            foreach (var item in MylikeModel.LikeItemCollection)
            {
                if (item.Num_iid == Params_AuctionId)
                {
                    LikeBtnEnabled = false;//若存在该商品id,则添加我的喜欢按钮不可用
                }
            }
        }
    }
}
