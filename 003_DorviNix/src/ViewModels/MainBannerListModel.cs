/*
 * Supplies the banner list for binding. FetchData asks TmBannerImp for banners, and the callback
 * for event id 909 rebuilds MainBannerListModelCollection from them. A second path, event id 914,
 * adds one banner per response. It chains the next request through RequestBannerImage, using the
 * shared counter k as the index into UriList and ActionList.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using TMSDK.TmClient;
using System.ComponentModel;

namespace DorviNix.ViewModels
{
    public class MainBannerListModel : ItemModelBase, INotifyPropertyChanged
    {
        #region 属性变化通知实现
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        //接口数据
        private TmBannerImp tmBannerImp;
        private TmAllBannerImp tmAllBannerImp;
        //画面数据
        private ObservableCollection<MainBannerItemData> mainBannerListModelCollection = new ObservableCollection<MainBannerItemData>();
        public ObservableCollection<MainBannerItemData> MainBannerListModelCollection
        {
            get
            {
                return this.mainBannerListModelCollection;
            }
            set
            {
                // Compares references: assigning the current collection again raises nothing,
                // while a different collection notifies even if its items are equal.
                if (value != this.mainBannerListModelCollection)
                {
                    this.mainBannerListModelCollection = value;
                    this.NotifyPropertyChanged("MainBannerListModelCollection");
                }
            }
        }

        //临时数据
        List<string> UriList = new List<string>();
        List<string> ActionList = new List<string>();
        /// <summary>
        /// Index into UriList and ActionList for the 914 chain. It runs from 0 to 4 and goes back
        /// to 0 when the chain ends.
        /// </summary>
        int k = 0;

        public MainBannerListModel()
        {
            tmBannerImp = new TmBannerImp();
            this.SetImpPro(tmBannerImp);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public void FetchData()
        {
            tmBannerImp.FetchData(null);
        }

        /// <summary>
        /// 接口响应函数
        /// </summary>
        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            switch (eId)
            {
                case 909:
                    this.SetMethod("MAIN_BANNER_REQ");
                    if (rId == com.norvalia.common.TbResultCode.RESULT_OK)
                    {
                        // Each successful 909 response replaces the whole list; a failed one
                        // leaves the old banners in place.
                        this.MainBannerListModelCollection.Clear();
                        //检索返回结果
                        List<BannerImage> lists = tmBannerImp.GetBannerImageList();
                        int i = 1;
                        foreach (TMSDK.TmClient.BannerImage cfg in lists)
                        {
                            // Leaves out banners whose action is null or exactly "static".
                            // Example: actions "static", "a" and null yield one item.
                            if (cfg.action != "static" && cfg.action != null)
                            {
                                // Any exception while building an item is caught, and only that
                                // banner is skipped.
                                try
                                {
                                    MainBannerItemData item = new MainBannerItemData();
                                    item.Action = cfg.action;
                                    item.PicUrl = cfg.imageURL;
                                    this.MainBannerListModelCollection.Add(item);
                                }
                                catch { }
                            }
                            i++;
                        }
                    }
                    break;
                case 914:
                    this.SetMethod("ALL_BANNER_REQ");
                    if (rId == com.norvalia.common.TbResultCode.RESULT_OK)
                    {
                        //检索返回结果
                        Root root;
                        root = tmAllBannerImp.GetAllBanners();                        
                        // Unlike 909, this path does not clear the list. Each response appends one
                        // item built from the first image of the first cell of the first banner.
                        MainBannerItemData item = new MainBannerItemData();
                        item.Action = ActionList[k];
                        item.PicUrl = root.banners[0].cells[0].images[0].imageUrl;
                        this.MainBannerListModelCollection.Add(item);
                        // Trace: at k = 0 to 3, each response adds an item, increments k and
                        // requests the next URL. At k = 4 the chain stops and k returns to 0, so
                        // one chain adds at most five items.
                        if (k < 4)
                        {
                            k++;
                            RequestBannerImage();
                        }
                        else
                        {
                            k = 0;
                        }
                    }
                    break;
            }
        }

        private void RequestBannerImage()
        {
            // When k is past the end of UriList, no request is sent and k is reset, which ends the
            // chain early. Each request uses a new TmAllBannerImp, so the callback reads the
            // latest one.
            if (k < UriList.Count)
            {
                tmAllBannerImp = new TmAllBannerImp();
                this.SetImpPro(tmAllBannerImp);
                tmAllBannerImp.SetParam("requestURL", UriList[k]);
                tmAllBannerImp.FetchData(null);
            }
            else
            {
                k = 0;
            }

        }
    }
}
