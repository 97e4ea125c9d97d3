/*
 * Turns the all-recommend response into one RecommendItemData row per recommend, bound through
 * RecommendListModelCollection. FetchData starts the request through the TmAllRecommendImp created
 * in the constructor, and SetParam forwards request settings to that same object.
 * RequestCallbackFunc builds the rows for event id 912. Each row has up to three image slots,
 * filled from the first image of each cell. Every size and offset is scaled by 0.691875 and stored
 * back as text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using TMSDK.TmClient;

namespace DorviNix.ViewModels
{
    public class AllRecommendListModel : ItemModelBase
    {
        //接口数据
        private TmAllRecommendImp tmAllRecommendImp;
        //画面数据
        public ObservableCollection<RecommendItemData> RecommendListModelCollection { get; set; }
        /// <summary>
        /// Set from the response's title on each successful 912 callback. It is a plain field, so a
        /// change raises no notification.
        /// </summary>
        public string title;

        public AllRecommendListModel()
        {
            tmAllRecommendImp = new TmAllRecommendImp();
            RecommendListModelCollection = new ObservableCollection<RecommendItemData>();
            // The same interface object goes to the base class here and is later used by SetParam,
            // FetchData and the callback, so all of them work on one request object.
            this.SetImpPro(tmAllRecommendImp);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(string key, object value)
        {
            // Passes the pair straight to SetPara; this model keeps no copy.
            tmAllRecommendImp.SetPara(key, value);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public void FetchData()
        {
            // Starts the request with a null argument; the rows are built later in
            // RequestCallbackFunc, not here.
            tmAllRecommendImp.FetchData(null);
        }

        /// <summary>
        /// 接口响应函数
        /// </summary>
        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            switch (eId)
            {
                case 912:
                    // SetMethod runs before the result code is checked, so it is called for failed
                    // responses too.
                    this.SetMethod("ALL_RECOMMEND_REQ");
                    if (rId == com.norvalia.common.TbResultCode.RESULT_OK)
                    {
                        // Clearing first makes each successful response replace the rows instead
                        // of adding to them; after a failed response the old rows stay.
                        RecommendListModelCollection.Clear();
                        //检索返回结果
                        RecommendRoot root = tmAllRecommendImp.GetAllRecommends();
                        this.title = root.title;
                        foreach (Recommends recommend in root.recommends)
                        {
                            RecommendItemData item = new RecommendItemData();
                            // CellHeight is read from the first cell's first image before the
                            // count checks, so every recommend needs at least one cell holding at
                            // least one image. Example: height "200" gives 200 × 0.691875 =
                            // 138.375, stored as "138.375".
                            item.CellHeight = (double.Parse(recommend.recommendCell[0].recommendImages[0].height) * 0.691875).ToString();
                            if (recommend.recommendCell.Count > 3)
                            {
                                // More than three cells shows a message box, and the row keeps
                                // only CellHeight; it is still added below.
                                MessageBox.Show("大于3的出现~");
                            }
                            else if (recommend.recommendCell.Count == 1)
                            {
                                item.ImgOneHeight = (double.Parse(recommend.recommendCell[0].recommendImages[0].height) * 0.691875).ToString();
                                item.ImgOneWidth = (double.Parse(recommend.recommendCell[0].recommendImages[0].width) * 0.691875).ToString();
                                item.ImgOneUrl = recommend.recommendCell[0].recommendImages[0].image;
                                // Each ID is the slot name and a colon followed by the image's
                                // action text, e.g. "One:" plus the action.
                                item.ImgOneID = "One:" + recommend.recommendCell[0].recommendImages[0].action;
                                // Margin text has the form left,top,right,bottom. With one or two
                                // cells, top is fixed at 0. Example: left "100" gives
                                // "69.1875,0,0,0".
                                item.ImgOneMargin = (double.Parse(recommend.recommendCell[0].recommendImages[0].left) * 0.691875).ToString() + "," + "0,0,0";

                            }
                            else if (recommend.recommendCell.Count == 2)
                            {
                                item.ImgOneHeight = (double.Parse(recommend.recommendCell[0].recommendImages[0].height) * 0.691875).ToString();
                                item.ImgOneWidth = (double.Parse(recommend.recommendCell[0].recommendImages[0].width) * 0.691875).ToString();
                                item.ImgOneUrl = recommend.recommendCell[0].recommendImages[0].image;
                                item.ImgOneID = "One:" + recommend.recommendCell[0].recommendImages[0].action;
                                item.ImgOneMargin = (double.Parse(recommend.recommendCell[0].recommendImages[0].left) * 0.691875).ToString() + "," + "0,0,0";



                                // The second slot takes only the first image of the second cell;
                                // later images in a cell are never read.
                                item.ImgTwoHeight = (double.Parse(recommend.recommendCell[1].recommendImages[0].height) * 0.691875).ToString();
                                item.ImgTwoWidth = (double.Parse(recommend.recommendCell[1].recommendImages[0].width) * 0.691875).ToString();
                                item.ImgTwoUrl = recommend.recommendCell[1].recommendImages[0].image;
                                item.ImgTwoID = "Two:" + recommend.recommendCell[1].recommendImages[0].action;
                                item.ImgTwoMargin = (double.Parse(recommend.recommendCell[1].recommendImages[0].left) * 0.691875).ToString() + "," + "0,0,0";

                            }
                            else if (recommend.recommendCell.Count == 3)
                            {
                                item.ImgOneHeight = (double.Parse(recommend.recommendCell[0].recommendImages[0].height) * 0.691875).ToString();
                                item.ImgOneWidth = (double.Parse(recommend.recommendCell[0].recommendImages[0].width) * 0.691875).ToString();
                                item.ImgOneUrl = recommend.recommendCell[0].recommendImages[0].image;
                                item.ImgOneID = "One:" + recommend.recommendCell[0].recommendImages[0].action;
                                // With three cells, top also comes from the data. Example: left
                                // "100" and top "40" give "69.1875,27.675,0,0".
                                item.ImgOneMargin = (double.Parse(recommend.recommendCell[0].recommendImages[0].left) * 0.691875).ToString() + "," +
                                    (double.Parse(recommend.recommendCell[0].recommendImages[0].top) * 0.691875).ToString() + ",0,0";


                                item.ImgTwoHeight = (double.Parse(recommend.recommendCell[1].recommendImages[0].height) * 0.691875).ToString();
                                item.ImgTwoWidth = (double.Parse(recommend.recommendCell[1].recommendImages[0].width) * 0.691875).ToString();
                                item.ImgTwoUrl = recommend.recommendCell[1].recommendImages[0].image;
                                item.ImgTwoID = "Two:" + recommend.recommendCell[1].recommendImages[0].action;
                                item.ImgTwoMargin = (double.Parse(recommend.recommendCell[1].recommendImages[0].left) * 0.691875).ToString() + "," +
                                         (double.Parse(recommend.recommendCell[1].recommendImages[0].top) * 0.691875).ToString() + ",0,0";


                                item.ImgThreeHeight = (double.Parse(recommend.recommendCell[2].recommendImages[0].height) * 0.691875).ToString();
                                item.ImgThreeWidth = (double.Parse(recommend.recommendCell[2].recommendImages[0].width) * 0.691875).ToString();
                                item.ImgThreeUrl = recommend.recommendCell[2].recommendImages[0].image;
                                item.ImgThreeID = "Three:" + recommend.recommendCell[2].recommendImages[0].action;
                                item.ImgThreeMargin = (double.Parse(recommend.recommendCell[2].recommendImages[0].left) * 0.691875).ToString() + "," +
                                         (double.Parse(recommend.recommendCell[2].recommendImages[0].top) * 0.691875).ToString() + ",0,0";
                            }
                            // Rows keep the order in which the recommends appear in the response.
                            RecommendListModelCollection.Add(item);
                        }
                        
                    }
                    break;
            }
        }
    }
}
