/*
 * Drives a large-image viewer for an auction. OnNavigatedTo stores the image list passed as a
 * navigation parameter, and OnInitializedFinished copies it into the bound item data. The selected
 * index keeps that data's one-based current position in step. The save command downloads the
 * selected image through a queued download proxy, re-encodes it as JPEG and stores it in the
 * phone's media library, showing a toast on success, failure or timeout. A page coming back from
 * tombstone is not rebuilt; it simply goes back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using com.norvalia.datacache;
using System.Windows.Navigation;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Represents AuctionLargeImageViewModel
    /// </summary>
    public class AuctionLargeImageViewModel : TMViewModelBase
    {
        /// <summary>
        /// AuctionLargeImageViewModel construction
        /// </summary>
        public AuctionLargeImageViewModel()
        {
            #region Command

            //保存图片
            DoSaveCurrentItemImageCommand = new ActionCommand<object>(o =>
                {
                    // The URL at the current selected index is also used as the cache key and as
                    // part of the saved picture's name.
                    string _selectedImageUrl = TmAuctionLargeImageItemData.ImageCollection[_selectedIndex];
                    var handler = new TBQueueDownloadImageProxy();
                    // Both handlers are attached before QueueGetImageWithUrl is called, so they
                    // are in place however the request ends.
                    handler.DownloadImageSuccessed += (s, e) =>
                        {
                            // The downloaded source is wrapped in a WriteableBitmap because
                            // SaveJpeg is an extension method on WriteableBitmap.
                            WriteableBitmap bmp = new WriteableBitmap(e.ImageSource);
                            using (MemoryStream stream = new MemoryStream()) 
                            {
                                try
                                {
                                    // The image is encoded at the source's own pixel size with
                                    // quality 85; the 0 is the orientation argument.
                                    bmp.SaveJpeg(stream, e.ImageSource.PixelWidth, e.ImageSource.PixelHeight, 0, 85);
                                    MediaLibrary library = new MediaLibrary();
                                    // Encoding leaves the stream position at the end, so it is
                                    // rewound before SavePicture reads the stream.
                                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                                    // The picture name is "/Images/" followed by the full image
                                    // URL.
                                    library.SavePicture("/Images/"+_selectedImageUrl, stream);
                                    Dialog.ShowMessageToast("保存图片成功！！！");
                                }
                                catch 
                                {
                                    // Any exception from encoding or saving is reported with the
                                    // same failure toast as a timeout.
                                    Dialog.ShowMessageToast("保存图片失败！！！");
                                }

                            }

                        };
                    handler.DownloadImageTimeOut += (s, e) =>
                        {
                            Dialog.ShowMessageToast("保存图片失败！！！");
                        };
                    // The same URL is both the address and the cache key, and the download is
                    // cached as a temporary file.
                    handler.QueueGetImageWithUrl(_selectedImageUrl, DataCacheType.TEMP_FILE, _selectedImageUrl);
                });
            #endregion


        }

        /// <summary>
        /// 真实跳转页面，初始化完毕以后
        /// </summary>
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();

            // Only a fresh visit copies the parameter in. This class keeps no tombstone state, so
            // a restored page navigates back instead.
            if (!IsTombstone)
            {
                // Without the parameter, the item data keeps whatever image list it already had.
                if (Params_DetailToLargeImage_View!=null)
                {
                    TmAuctionLargeImageItemData.ImageCollection = Params_DetailToLargeImage_View.ImageCollection;
                    // TotalIndex is the image count; for example, 5 images give 5, which matches
                    // the one-based CurrentIndex range of 1 to 5.
                    TmAuctionLargeImageItemData.TotalIndex = Params_DetailToLargeImage_View.ImageCollection.Count;
                }
            }
            else
            {
                NavigationService.GoBack();
            }
        }
        #region PublicProperty

        /// <summary>
        /// 用于绑定ImageLargeAll的ItemData
        /// </summary>
        private AuctionLargeImageItemData _tmAuctionLargeImageItemData = new AuctionLargeImageItemData();
        /// <summary>
        /// 用于绑定ImageLargeAll的ItemData
        /// </summary>
        public AuctionLargeImageItemData TmAuctionLargeImageItemData
        {
            get { return _tmAuctionLargeImageItemData; }
            set
            {
                // Notification is raised only when a different instance is assigned.
                if (_tmAuctionLargeImageItemData != value)
                {
                    _tmAuctionLargeImageItemData = value;
                    RaisePropertyChanged("TmAuctionLargeImageItemData");
                }
            }
        }
        /// <summary>
        /// 记录上一次选中的图片Index
        /// </summary>
        private int _selectedIndex = 0;
        /// <summary>
        /// 记录上一次选中的图片Index
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set 
            {
                // An unchanged index leaves CurrentIndex untouched.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    // CurrentIndex is one-based: selecting index 0 shows 1, and index 4 shows 5.
                    TmAuctionLargeImageItemData.CurrentIndex = _selectedIndex + 1;
                }
            }
        }


        /// <summary>
        /// 获取或设置从SubItem页面跳转过来，携带的参数
        /// </summary>
        public DetailToLargeImageViewParam Params_DetailToLargeImage_View
        {
            get;
            set;
        }

        #region PublicCommand

        /// <summary>
        /// Gets the save current image command.
        /// </summary>
        public IActionCommand<object> DoSaveCurrentItemImageCommand { get; private set; }
        public IActionCommand<object>DoImageDownloadFaildCommand
        {
            get;
            private set;
        }
        public IActionCommand<object> DoImageDownloadSuccessCommand
        {
            get;
            private set;
        }
        public IActionCommand<object> DoImageDownloadBeginCommand
        {
            get;
            private set;
        }
        #endregion

        #endregion

        #region Override

        #region OnNavigatedTo
        /// <summary>
        /// OnNavigatedTo
        /// </summary>
        /// <param name="context">Navigation context</param>
        /// <param name="mode">Navigation mode</param>
        /// <param name="navigationContext">NavigationContext</param>
        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            
            // The parameter is read only on a new navigation, so returning to the page keeps the
            // value read earlier.
            if (context != null && context.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                if (context.Parameters != null)
                {
                    Dictionary<string, object> dic = context.Parameters;
                    if (dic.ContainsKey("param_detail_to_largeImage_view"))
                    {
                        // A value of another type becomes null through the as cast, and
                        // OnInitializedFinished then skips the copy.
                        Params_DetailToLargeImage_View = dic["param_detail_to_largeImage_view"]  as DetailToLargeImageViewParam;
                    }

                }
            }
        }
        #endregion
        /// <summary>
        /// DataBind
        /// </summary>
        /// <param name="m">Operation name</param>
        protected override void DataBind(string m)
        {
        }

        /// <summary>
        /// GetDataCompleted
        /// </summary>
        /// <param name="method">Operation name</param>
        protected override void GetDataCompleted(string method)
        {
        }
        #endregion
    }
}
