/*
 * View model that asks TmAllBannerImp for banner data and turns the reply into BannerProperty rows
 * for the UI. FetchData starts the request, and the result comes back through RequestCallbackFunc
 * with event id 914. On RESULT_OK, each banner is mapped to one row. Sizes and font sizes are
 * scaled by 0.675 and turned into strings, colours get a "#" prefix, and the layout branch depends
 * on whether a banner has one cell or two. Parameters must be set through SetParam before
 * FetchData so that the request carries them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TMSDK.TmClient;
using com.norvalia.common;
using System.Collections.ObjectModel;

namespace DorviNix.ViewModels
{
    public class AllBannerListModel : ItemModelBase
    {
        /// <summary>
        /// Overwritten on every banner in the loop, so after a callback it holds the first cell
        /// colour of the last banner.
        /// </summary>
        public string bgColor;
        private TmAllBannerImp tmAllBannerImp;

        public ObservableCollection<BannerProperty> BannerListModelCollection { get; set; }

        public AllBannerListModel()
        {
            tmAllBannerImp = new TmAllBannerImp();
            BannerListModelCollection = new ObservableCollection<BannerProperty>();
            // Passes the same TmAllBannerImp instance to the base class, so the callback below
            // reads results from the object that made the request.
            this.SetImpPro(tmAllBannerImp);
        }

        public void SetParam(string key, object value)
        {
            tmAllBannerImp.SetParam(key, value);
        }

        public void FetchData()
        {
            // Starts the request with a null argument; rows arrive later in RequestCallbackFunc,
            // not on return.
            tmAllBannerImp.FetchData(null);
        }

        /// <summary>
        /// Only event id 914 is handled; any other eId falls through the switch with no effect.
        /// </summary>
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 914:
                    {
                        // Called before the result code is checked, so it runs for failed replies
                        // as well.
                        this.SetMethod("ALL_BANNER_REQ");
                        // On success the collection is only appended to and never cleared, so a
                        // second successful fetch adds its banners after the existing rows.
                        if (rId == TbResultCode.RESULT_OK)
                        {
                            Root temp = tmAllBannerImp.GetAllBanners();
                            // Counts the banners already added; only the first banner (i == 0)
                            // gets a zero top margin.
                            int i = 0;
                            foreach (Banners banner in temp.banners)
                            {
                                BannerProperty one = new BannerProperty();
                                one.MainBgColor = "#"+banner.cells[0].bgColor;
                                one.CellBgColor = "#"+banner.cells[0].bgColor;
                                bgColor = "#"+banner.cells[0].bgColor;
                                // Scaling example: a banner height of "320" gives 320 × 0.675 =
                                // 216, stored as the string "216". double.Parse throws
                                // FormatException on non-numeric text and uses the current
                                // culture.
                                one.CellHeight = (double.Parse(banner.height) * 0.675) + "";
                                one.CellWidth = "432";
                                // Only one-cell and two-cell banners get content. A banner with
                                // any other cell count is still added, with just its colours,
                                // height and width.
                                if (banner.cells.Count == 1)
                                {
                                    // When a single cell has images, the image layout wins and its
                                    // labels are ignored.
                                    if (banner.cells[0].images.Count != 0)
                                    {
                                        // Banners after the first sit 5.535 below the previous
                                        // one.
                                        if (i == 0)
                                            one.CellOneMargin = "0,0,0,0";
                                        else
                                            one.CellOneMargin = "0,5.535,0,0";
                                        one.CellOneImgURL = banner.cells[0].images[0].imageUrl;
                                        one.CellOneHeight = (double.Parse(banner.cells[0].images[0].imageHeight) * 0.675) + "";
                                        one.CellOneImgHeight = (double.Parse(banner.cells[0].images[0].imageHeight) * 0.675) + "";
                                        one.CellOneImgMargin = "0,0,0,0";
                                        one.CellOneImgWidth = (double.Parse(banner.cells[0].images[0].imageWidth) * 0.675) + "";
                                        one.CellOneWidth = (double.Parse(banner.cells[0].width) * 0.675) + "";
                                    }
                                    else if (banner.cells[0].images.Count == 0 && banner.cells[0].labels.Count != 0)
                                    {
                                        one.CellOneText = banner.cells[0].labels[0].text;
                                        one.CellOneTextAligh = banner.cells[0].labels[0].fontAlign;
                                        one.CellOneTextColor = "#" + banner.cells[0].labels[0].fontColor;
                                        one.CellOneTextSize = (double.Parse(banner.cells[0].labels[0].fontsize) * 0.675) + "";
                                        one.CellOneWidth = "432";
                                        if (i == 0)
                                            one.CellOneMargin = "0,0,0,0";
                                        else
                                            one.CellOneMargin = "0,5.535,0,0";
                                        // All four sides come from the same fontMargin, but the
                                        // top is written as 0. For example, a fontMargin of "20"
                                        // gives 13.5 and a margin of "13.5,0,13.5,13.5".
                                        string marginLeft = "" + (double.Parse(banner.cells[0].labels[0].fontMargin) * 0.675);
                                        string marginTop = "" + (double.Parse(banner.cells[0].labels[0].fontMargin) * 0.675);
                                        string marginRight = "" + (double.Parse(banner.cells[0].labels[0].fontMargin) * 0.675);
                                        string marginBottom = "" + (double.Parse(banner.cells[0].labels[0].fontMargin) * 0.675);
                                        one.CellOneTextMargin = marginLeft + ",0," + marginRight + "," + marginBottom;
                                    }
                                }
                                else if (banner.cells.Count == 2)
                                {
                                    // The two-cell layout places the cells side by side, with 12
                                    // on each inner edge. Each cell must have at least one image
                                    // and one label, otherwise the [0] indexing throws.
                                    one.CellOneHeight = (double.Parse(banner.cells[0].height) * 0.675) + "";
                                    one.CellOneImgHeight = "204";
                                    one.CellOneImgMargin = "0,0,0,0";
                                    one.CellOneMargin = "0,0,12,0";
                                    one.CellOneImgURL = banner.cells[0].images[0].imageUrl;
                                    one.CellOneImgWidth = "204";
                                    one.CellOneWidth =  (double.Parse(banner.cells[0].width) * 0.675) + "";
                                    one.CellOneText = banner.cells[0].labels[0].text;
                                    one.CellOneTextAligh = banner.cells[0].labels[0].fontAlign;
                                    one.CellOneTextColor = "#" + banner.cells[0].labels[0].fontColor;
                                    one.CellOneTextSize = ( double.Parse(banner.cells[0].labels[0].fontsize) * 0.675)+"";
                                    // Drops the first eight characters of the image action and
                                    // keeps the rest as the cell ID. An action shorter than eight
                                    // characters makes Substring throw
                                    // ArgumentOutOfRangeException.
                                    one.CellOneID = banner.cells[0].images[0].action.Substring(8);
                                    one.CellTwoHeight =( double.Parse(banner.cells[1].height) * 0.675)+"";
                                    one.CellTwoImgHeight = "204";
                                    one.CellTwoImgMargin = "0,0,0,0";
                                    one.CellTwoMargin = "12,0,0,0";
                                    one.CellTwoImgURL = banner.cells[1].images[0].imageUrl;
                                    one.CellTwoImgWidth = "204";
                                    one.CellTwoWidth = ( double.Parse(banner.cells[1].width) * 0.675) +"";
                                    one.CellTwoText = banner.cells[1].labels[0].text;
                                    one.CellTwoTextAligh = banner.cells[1].labels[0].fontAlign;
                                    one.CellTwoTextColor = "#" + banner.cells[1].labels[0].fontColor;
                                    one.CellTwoTextSize = (double.Parse(banner.cells[1].labels[0].fontsize) * 0.675)+"";
                                    one.CellTwoID = banner.cells[1].images[0].action.Substring(8);
                                }
                                // Rows are added in the order the server listed the banners.
                                this.BannerListModelCollection.Add(one);
                                i++;
                            }
                        }
                    }
                    break;
            }
        }
    }
   
}
