/*
 * Turns the recommendation list fetched through TmRecommendImp into MainRecommendItemData entries
 * for binding, and gives each entry a panel background colour. FetchData starts the request.
 * RequestCallbackFunc, on a successful reply for event id 911, rebuilds both the observable
 * collection and RequestUrlList in the same order. GetRandomColor keeps state across calls so that
 * an item's colour differs from the one before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using com.norvalia.common;
using com.norvalia.belrivia;
using TMSDK.TmClient;

namespace DorviNix.ViewModels
{
    public class MainRecommendListModel : ItemModelBase
    {
        public ObservableCollection<MainRecommendItemData> MainRecommendListModelCollection { get; set; }
        TmRecommendImp tmRecommendImp;
        /// <summary>
        /// These are the four candidate colours. Because the list is public and read on every pick,
        /// changing it changes the pool for later items.
        /// </summary>
        public List<string> panelColorList;
        /// <summary>
        /// Holds the colours allowed for the next pick: the pool minus the last one or two picks.
        /// It is empty only before the first pick.
        /// </summary>
        List<string> noPanelColorList;

        public MainRecommendListModel()
        {
            panelColorList = new List<string>() { "#75923c", "#b28730", "#e49d2c", "#b85147" };
            noPanelColorList = new List<string>();
            tmRecommendImp = new TmRecommendImp();
            MainRecommendListModelCollection = new ObservableCollection<MainRecommendItemData>();
            this.RequestUrlList = new List<string>();
            SetImpPro(tmRecommendImp);
        }
        public List<string> RequestUrlList { get; set; }
        public void FetchData()
        {
            tmRecommendImp.FetchData(null);
        }

        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            // Only event id 911 is handled. Replies with any other id pass through the switch
            // without effect.
            switch ((int)eId)
            {
                case 911:
                    {
                        this.SetMethod("MAIN_RECOMMEND_REQ");
                        if (rId == TbResultCode.RESULT_SUCCESS)
                        {
                            // Both lists are cleared only on success, so a failed reply leaves the
                            // previous items in place. RequestUrlList[i] is always the Json of
                            // collection item i.
                            this.RequestUrlList.Clear();
                            //开始处理相关数据
                            var sourceList = tmRecommendImp.GetRecommendList();
                            this.MainRecommendListModelCollection.Clear();
                            foreach (var item2 in sourceList)
                            {
                                MainRecommendItemData itemData = new MainRecommendItemData();
                                itemData.Desc = item2.desc;
                                itemData.Id = item2.id;
                                itemData.ImageUrl = item2.imageUrl;
                                itemData.ItemCount = item2.itemCount;
                                itemData.Json = item2.json;
                                itemData.Name = item2.name;
                                itemData.Taoke = item2.taoke;
                                itemData.Unid = item2.unid;
                                itemData.PanelBackground = GetRandomColor();
                                this.RequestUrlList.Add(itemData.Json);
                                this.MainRecommendListModelCollection.Add(itemData);
                            }
                        }
                        break;
                    }
            }
        }
        string _pre_selected_color = "";
        string _selected_color = "";
        private string GetRandomColor()
        {
            Random random = new Random();
            // Next(2) returns 0 or 1, so only the first two entries of whichever list is used can
            // be picked.
            var index = random.Next(2);
            _pre_selected_color = _selected_color;
            if (noPanelColorList.Count == 0)
            {
                _selected_color = panelColorList[index];
            }
            else
            {
                _selected_color = noPanelColorList[index];
            }
            // Example: the first call picks index 1, which is "#b28730". The list then becomes
            // "#75923c", "#e49d2c", "#b85147". If the next call picks "#e49d2c", the list becomes
            // "#75923c", "#b85147", so the third item differs from the two before it.
            noPanelColorList.Clear();
            foreach (var item in panelColorList)
            {
                noPanelColorList.Add(item);
            }
            if (!string.IsNullOrEmpty(_selected_color))
            {
                noPanelColorList.Remove(_selected_color);
            }
            if (!string.IsNullOrEmpty(_pre_selected_color))
            {
                noPanelColorList.Remove(_pre_selected_color);
            }
            return _selected_color;
        }

    }
}
