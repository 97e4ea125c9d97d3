/*
 * Loads and shows the picture-and-text description of one auction. Navigation supplies the auction
 * id under "params_auctionId". OnInitializedFinished then runs AUCTION_PICTURE_WORD_REQ, and
 * DataBind asks AuctionPictureAndWordModeItemModel to fill the shared item data for that id. When
 * the request completes, the progress bar is shown, and it is hidden again when
 * DoPhoneWebBrowserLoadCompleted is executed. Save and Restore keep the id across tombstoning.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.Navigation;
using LanroVik.MVVM.Contracts;
using LanroVik.MVVM;
using System.Windows.Navigation;

namespace DorviNix.ViewModels
{
    public class AuctionPictureAndWordModeViewModel : TMViewModelBase
    {
        public string Params_AuctionId { get; set; }

        public IActionCommand<object> DoPhoneWebBrowserLoadCompleted { get; private set; }

        /// <summary>
        /// A single model instance is reused for every request, and it writes into
        /// _tmAuctionPictureAndWordModeItemData, the object exposed to the view.
        /// </summary>
        AuctionPictureAndWordModeItemModel auctionPictureAndWordModeItemModel = new AuctionPictureAndWordModeItemModel();

        private AuctionPictureAndWordModeItemData _tmAuctionPictureAndWordModeItemData = new AuctionPictureAndWordModeItemData();
        public AuctionPictureAndWordModeItemData TmAuctionPictureAndWordModeItemData
        {
            get { return _tmAuctionPictureAndWordModeItemData; }
            set
            {
                if (this._tmAuctionPictureAndWordModeItemData != null)
                {
                    this._tmAuctionPictureAndWordModeItemData = value;
                    RaisePropertyChanged("TmAuctionPictureAndWordModeItemData");
                }
            }
        }
        public AuctionPictureAndWordModeViewModel()
        {
            DoPhoneWebBrowserLoadCompleted = new ActionCommand<object>((p) =>
            {
                Dialog.HideProgressBar();
            });
        }

        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            this.RunMethod("AUCTION_PICTURE_WORD_REQ", true, false);
        }

        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "AUCTION_PICTURE_WORD_REQ":
                    this.auctionPictureAndWordModeItemModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    // Params_AuctionId is read at this point, so it must already be set by
                    // OnNavigatedTo or Restore; a null id is passed on as it is.
                    this.auctionPictureAndWordModeItemModel.SetParams(Params_AuctionId).SetItemData(this._tmAuctionPictureAndWordModeItemData).FetchData();
                    break;
            }
        }

        public override void OnNavigatedTo(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // Only a New navigation reads the id, so going back to the page keeps the current
            // value.
            if (context != null && context.NavigationMode == NavigationMode.New)
            {
                if (context.Parameters != null)
                {
                    Dictionary<string, object> ps = context.Parameters;
                    if (ps.ContainsKey("params_auctionId"))
                    {
                        // A non-string value becomes null through the as cast.
                        Params_AuctionId = ps["params_auctionId"] as string;
                    }
                }
            }
        }

        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "AUCTION_PICTURE_WORD_REQ":
                    // The bar stays visible until DoPhoneWebBrowserLoadCompleted is executed.
                    Dialog.ShowProgressBar();
                    break;
            }

        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            // A null page state leaves the current id unchanged.
            if (pageState != null)
            {
                Params_AuctionId = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_params_auction_id");
            }
        }

        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_auction_id", Params_AuctionId);
        }
    }
}
