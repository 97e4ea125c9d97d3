/*
 * Loads banner pictures for list rows as they become visible. Each visible BannerProperty is added
 * to a growing list. Any cell that has a URL but no image yet is queued for download, with a
 * context string of the form "index,cell". When a download succeeds, the context is split back
 * into the row index and cell number, and the image is stored on that row. Timeouts are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using DorviNix.ViewModels;
using com.norvalia.datacache;
using DorviNix.MisaTo.MoBehaviors;
using DorviNix.MisaTo;
using LanroVik.Core;

namespace DorviNix.Views
{
    public partial class BannersPage : TMBaseView
    {

        public BannersPage()
        {
            InitializeComponent();
            // The proxy is created and hooked once per page, so every queued download reports back
            // to the handlers below.
            imageProxy = new TBQueueDownloadImageProxy();
            imageProxy.DownloadImageSuccessed += imageProxy_DownloadImageSuccessed;
            imageProxy.DownloadImageTimeOut += imageProxy_DownloadImageTimeOut;
        }

        private void imageProxy_DownloadImageTimeOut(object sender, TBQueueDownloadImageProxyTimeOutEventArgs e)
        {
        }

        private TBQueueDownloadImageProxy imageProxy;

        private void imageProxy_DownloadImageSuccessed(object sender, TBQueueDownloadImageProxyEventArgs e)
        {
            string strContext = e.Context.ToString();
            string[] contextArry = strContext.Split(',');
            // A context of "3,2" gives row 3 and cell two; a cell number other than "1" or "2" is
            // dropped without effect.
            int index = Convert.ToInt32(contextArry[0]);
            string cellNumber = contextArry[1];
            if (cellNumber == "1")
            {
                bannerPropertyCollection[index].CellOneImgSource = e.ImageSource;
            }
            else if (cellNumber == "2")
            {
                bannerPropertyCollection[index].CellTwoImgSource = e.ImageSource;
            }
        }


        private List<BannerProperty> bannerPropertyCollection = new List<BannerProperty>();
        private void ListboxVisibleItemsBehavior_VisibleItemsChanged(object sender, VisibleItemsChangeEventArgs e)
        {
            // A row is added once and stays, so a queued index still names its row when the
            // picture arrives after the visible rows have changed.
            for (int i = 0; i < e.VisibleItems.Count; i++)
            {
                BannerProperty bannerProperty = e.VisibleItems[i] as BannerProperty;
                if (!bannerPropertyCollection.Contains(bannerProperty))
                {
                    bannerPropertyCollection.Add(bannerProperty);
                }
                int index = bannerPropertyCollection.IndexOf(bannerProperty);

                // Only a stored image stops a cell from being queued, so a cell still waiting for
                // its picture is queued again each time its row is reported visible.
                if (null == bannerProperty.CellOneImgSource && !string.IsNullOrEmpty(bannerProperty.CellOneImgURL))
                {
                    imageProxy.QueueGetImageWithUrl(bannerProperty.CellOneImgURL, DataCacheType.PERSIST_FILE, index + ",1");
                }
                if (null == bannerProperty.CellTwoImgSource && !string.IsNullOrEmpty(bannerProperty.CellTwoImgURL))
                {
                    imageProxy.QueueGetImageWithUrl(bannerProperty.CellTwoImgURL, DataCacheType.PERSIST_FILE, index + ",2");
                }
            }
        }
    }
;
}
