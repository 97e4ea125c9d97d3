/*
 * Builds the data behind a category screen in two forms: a list rebuilt from each category fetch,
 * and a fixed set of fourteen tiles whose layout is hard-coded. The constructor creates the
 * category requester, fills the tiles and passes the requester to SetImpPro. FetchData starts a
 * request, and the categories are read back in RequestCallbackFunc. That callback rebuilds the
 * list and, through AddData, copies each category's subtitles onto the tile with the same title.
 * The list and the tiles are joined only by exact title strings, so a title the switches don't
 * know gets an empty icon and no tile subtitles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TMSDK.TmClient;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    public class MainCategoryListModel : ItemModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Single requester created in the constructor; FetchData starts on it, and the callback
        /// reads its category list back from it.
        /// </summary>
        TmCategoryImp tmCategoryImp;
        /// <summary>
        /// Cleared and refilled on each successful category result. Setting a new collection raises
        /// no PropertyChanged, so bindings follow it only through the collection's own change
        /// events.
        /// </summary>
        public ObservableCollection<MainCategoryItemData> MainCategoryListModelCollection { get; set; }


        #region 主分类特殊处理
        /// <summary>
        /// One tile object per known category. The same instances sit in
        /// MainCategoryTileCollection, so when AddData sets SubTitles here it changes the tiles in
        /// that collection.
        /// </summary>
        MainCategoryProperty mcp_PinPaiNvZhuang = new MainCategoryProperty();
        MainCategoryProperty mcp_JingPingNanZhuang = new MainCategoryProperty();
        MainCategoryProperty mcp_ShouJiShuMa = new MainCategoryProperty();
        MainCategoryProperty mcp_XieXiangBao = new MainCategoryProperty();
        MainCategoryProperty mcp_MeiRongHuFu = new MainCategoryProperty();
        MainCategoryProperty mcp_MuYingYongPing = new MainCategoryProperty();
        MainCategoryProperty mcp_ShiPinBaoJian = new MainCategoryProperty();
        MainCategoryProperty mcp_ZhuBaoShiPin = new MainCategoryProperty();
        MainCategoryProperty mcp_JuJiaShengHuo = new MainCategoryProperty();
        MainCategoryProperty mcp_QiChePeiJian = new MainCategoryProperty();
        MainCategoryProperty mcp_YunDongHuWai = new MainCategoryProperty();
        MainCategoryProperty mcp_JiaYongDianQi = new MainCategoryProperty();
        MainCategoryProperty mcp_JiaJuJianCai = new MainCategoryProperty();
        MainCategoryProperty mcp_WenHuaYuLe = new MainCategoryProperty();
        #endregion

        #region TIle类型分类数据
        private ObservableCollection<MainCategoryProperty> mainCategoryTileCollection;
        public ObservableCollection<MainCategoryProperty> MainCategoryTileCollection
        {
            get
            {
                return mainCategoryTileCollection;
            }
            set
            {
                // Comparison is by reference, so assigning the current instance again raises no
                // notification.
                if (value != mainCategoryTileCollection)
                {
                    mainCategoryTileCollection = value;
                    NotifyPropertyChanged("MainCategoryTileCollection");
                }
            }
        }
        #endregion

        #region 构造器
        public MainCategoryListModel()
        {
            tmCategoryImp = new TmCategoryImp();
            MainCategoryListModelCollection = new ObservableCollection<MainCategoryItemData>();

            #region 主分类特殊处理
            // The backing field is assigned directly, so no notification fires during
            // construction. It must exist before InitCategory adds tiles through the property
            // getter; otherwise those Add calls would throw NullReferenceException.
            mainCategoryTileCollection = new ObservableCollection<MainCategoryProperty>();
            InitCategory();
            #endregion

            SetImpPro(tmCategoryImp);
        }
        #endregion

        #region fetchData
        public void FetchData()
        {
            // Null is passed as the request argument. The categories are read in
            // RequestCallbackFunc, not returned from this call.
            tmCategoryImp.FetchData(null);
        }
        #endregion

        #region 接口回调实现
        /// <summary>
        /// Handles only event id 910 and ignores every other id. On RESULT_OK the list is rebuilt
        /// from scratch; on any other result code it keeps its previous contents.
        /// </summary>
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 910:
                    // Runs before the result check, so it is called for failed requests too.
                    SetMethod("MAIN_CATEGORY_REQ");
                    if (rId == TbResultCode.RESULT_OK)
                    {
                        // Clearing first means a repeated fetch replaces the entries rather than
                        // appending duplicates. The tiles are not reset, so a tile whose title is
                        // missing from a later result keeps its earlier subtitles.
                        MainCategoryListModelCollection.Clear();
                        List<CategoryItem> itemList = tmCategoryImp.GetCategoryList();
                        foreach (CategoryItem item in itemList)
                        {
                            MainCategoryItemData itemData = new MainCategoryItemData();
                            // The icon is looked up by title, and an unknown title yields an empty
                            // path string.
                            itemData.PicUrl = BindCategoryIcon(item.title);
                            itemData.Title = item.title;
                            itemData.SubTitles = item.subTitles;
                            // 添加data到主分类对象
                            AddData(item.title, item.subTitles);
                            itemData.SubTitleString = item.subTitleString;
                            // Entries are added in the order GetCategoryList returns them, which
                            // is independent of the tile order set in InitCategory.
                            MainCategoryListModelCollection.Add(itemData);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region 绑定分类Icon

        /// <summary>
        /// Maps an exact category title to its image path. Matching is ordinal and case-sensitive,
        /// so a title differing by one character, such as another comma in "鞋、箱包", falls through to
        /// the empty string.
        /// </summary>
        private string BindCategoryIcon(string titlename)
        {
            switch (titlename)
            {
                case "母婴用品":
                    return _Icon_MuYingYongPin;
                case "品牌女装":
                    return _Icon_PinPaiNvZhuang;
                case "精品男装":
                    return _Icon_JingPingNanZhuang;
                case "手机数码":
                    return _Icon_ShouJiShuMa;
                case "鞋、箱包":
                    return _Icon_XieXiangBao;
                case "美容护肤":
                    return _Icon_MeiRongHuFu;
                case "食品保健":
                    return _Icon_ShiPinBaoJian;
                case "珠宝饰品":
                    return _Icon_ZhuBaoShiPin;
                case "居家生活":
                    return _Icon_JuJiaShengHuo;
                case "汽车配件":
                    return _Icon_QiChePeiJian;
                case "运动户外":
                    return _Icon_YunDongHuWai;
                case "家用电器":
                    return _Icon_JiaYongDianQi;
                case "家具建材":
                    return _Icon_JuJuJianCai;
                case "文化娱乐":
                    return _Icon_WenHuaYuLe;
            }

            return "";
        }

        /// <summary>
        /// Image paths used by BindCategoryIcon for the list entries; the tiles set their own
        /// MCP_Pic strings in InitCategory rather than reading these constants.
        /// </summary>
        private const string _Icon_MuYingYongPin = "/MisaTo/Images/MainView/Class_Baby.png";
        private const string _Icon_WenHuaYuLe = "/MisaTo/Images/MainView/Class_Culture.png";
        private const string _Icon_JuJuJianCai = "/MisaTo/Images/MainView/Class_Furniture.png";
        private const string _Icon_JiaYongDianQi = "/MisaTo/Images/MainView/Class_Electrical.png";
        private const string _Icon_YunDongHuWai = "/MisaTo/Images/MainView/Class_Outing.png";
        private const string _Icon_QiChePeiJian = "/MisaTo/Images/MainView/Class_Car.png";
        private const string _Icon_JuJiaShengHuo = "/MisaTo/Images/MainView/Class_Life.png";
        private const string _Icon_ZhuBaoShiPin = "/MisaTo/Images/MainView/Class_Jewelry.png";
        private const string _Icon_ShiPinBaoJian = "/MisaTo/Images/MainView/Class_Food.png";
        private const string _Icon_MeiRongHuFu = "/MisaTo/Images/MainView/Class_Cosmetic.png";
        private const string _Icon_XieXiangBao = "/MisaTo/Images/MainView/Class_Bag.png";
        private const string _Icon_ShouJiShuMa = "/MisaTo/Images/MainView/Class_Digital.png";
        private const string _Icon_JingPingNanZhuang = "/MisaTo/Images/MainView/Class_Mcloth.png";
        private const string _Icon_PinPaiNvZhuang = "/MisaTo/Images/MainView/Class_Fcloth.png";
        #endregion 绑定分类Icon

        #region Tile类型主分类配置

        /// <summary>
        /// Gives each tile a fixed size, title and image, and for three categories a background
        /// colour, then adds all fourteen tiles to the collection. Sizes are strings: width "358"
        /// marks the three wide tiles (手机数码, 美容护肤, 运动户外), and the rest are "173" by "173".
        /// </summary>
        private void InitCategory()
        {
            mcp_PinPaiNvZhuang.MCP_Height = "173";
            mcp_PinPaiNvZhuang.MCP_Width = "173";
            mcp_PinPaiNvZhuang.MCP_Title = "品牌女装";
            mcp_PinPaiNvZhuang.MCP_Pic = "/MisaTo/Images/MainView/Class_Fcloth.png";

            mcp_JingPingNanZhuang.MCP_Height = "173";
            mcp_JingPingNanZhuang.MCP_Width = "173";
            mcp_JingPingNanZhuang.MCP_Title = "精品男装";
            mcp_JingPingNanZhuang.MCP_Pic = "/MisaTo/Images/MainView/Class_Mcloth.png";

            mcp_ShouJiShuMa.MCP_Height = "173";
            mcp_ShouJiShuMa.MCP_Width = "358";
            mcp_ShouJiShuMa.MCP_Title = "手机数码";
            mcp_ShouJiShuMa.MCP_Pic = "/MisaTo/Images/MainView/Class_Digital.png";

            mcp_XieXiangBao.MCP_Height = "173";
            mcp_XieXiangBao.MCP_Width = "173";
            mcp_XieXiangBao.MCP_Title = "鞋、箱包";
            mcp_XieXiangBao.MCP_BgColor = "#cf2625";
            mcp_XieXiangBao.MCP_Pic = "/MisaTo/Images/MainView/Class_Bag.png";

            mcp_MeiRongHuFu.MCP_Height = "173";
            mcp_MeiRongHuFu.MCP_Width = "358";
            mcp_MeiRongHuFu.MCP_Title = "美容护肤";
            mcp_MeiRongHuFu.MCP_Pic = "/MisaTo/Images/MainView/Class_Cosmetic.png";

            mcp_MuYingYongPing.MCP_Height = "173";
            mcp_MuYingYongPing.MCP_Width = "173";
            mcp_MuYingYongPing.MCP_Title = "母婴用品";
            mcp_MuYingYongPing.MCP_BgColor = "#cf2625";
            mcp_MuYingYongPing.MCP_Pic = "/MisaTo/Images/MainView/Class_Baby.png";

            mcp_ShiPinBaoJian.MCP_Height = "173";
            mcp_ShiPinBaoJian.MCP_Width = "173";
            mcp_ShiPinBaoJian.MCP_Title = "食品保健";
            mcp_ShiPinBaoJian.MCP_Pic = "/MisaTo/Images/MainView/Class_Food.png";

            mcp_ZhuBaoShiPin.MCP_Height = "173";
            mcp_ZhuBaoShiPin.MCP_Width = "173";
            mcp_ZhuBaoShiPin.MCP_Title = "珠宝饰品";
            mcp_ZhuBaoShiPin.MCP_Pic = "/MisaTo/Images/MainView/Class_Jewelry.png";

            mcp_JuJiaShengHuo.MCP_Height = "173";
            mcp_JuJiaShengHuo.MCP_Width = "173";
            mcp_JuJiaShengHuo.MCP_Title = "居家生活";
            mcp_JuJiaShengHuo.MCP_Pic = "/MisaTo/Images/MainView/Class_11.png";

            mcp_QiChePeiJian.MCP_Height = "173";
            mcp_QiChePeiJian.MCP_Width = "173";
            mcp_QiChePeiJian.MCP_Title = "汽车配件";
            mcp_QiChePeiJian.MCP_BgColor = "#cf2625";
            mcp_QiChePeiJian.MCP_Pic = "/MisaTo/Images/MainView/Class_Car.png";

            mcp_YunDongHuWai.MCP_Height = "173";
            mcp_YunDongHuWai.MCP_Width = "358";
            mcp_YunDongHuWai.MCP_Title = "运动户外";
            mcp_YunDongHuWai.MCP_Pic = "/MisaTo/Images/MainView/Class_Outing.png";

            mcp_JiaYongDianQi.MCP_Height = "173";
            mcp_JiaYongDianQi.MCP_Width = "173";
            mcp_JiaYongDianQi.MCP_Title = "家用电器";
            mcp_JiaYongDianQi.MCP_Pic = "/MisaTo/Images/MainView/Class_Electrical.png";

            mcp_JiaJuJianCai.MCP_Height = "173";
            mcp_JiaJuJianCai.MCP_Width = "173";
            mcp_JiaJuJianCai.MCP_Title = "家具建材";
            mcp_JiaJuJianCai.MCP_Pic = "/MisaTo/Images/MainView/Class_Furniture.png";

            mcp_WenHuaYuLe.MCP_Height = "173";
            mcp_WenHuaYuLe.MCP_Width = "173";
            mcp_WenHuaYuLe.MCP_Title = "文化娱乐";
            mcp_WenHuaYuLe.MCP_Pic = "/MisaTo/Images/MainView/Class_Culture.png";

            // The Add order sets the tile order and differs from the field declarations. Each Add
            // raises the collection's change event but not PropertyChanged.
            MainCategoryTileCollection.Add(mcp_ShiPinBaoJian);
            MainCategoryTileCollection.Add(mcp_PinPaiNvZhuang);
            MainCategoryTileCollection.Add(mcp_JingPingNanZhuang);
            MainCategoryTileCollection.Add(mcp_XieXiangBao);
            MainCategoryTileCollection.Add(mcp_ShouJiShuMa);
            MainCategoryTileCollection.Add(mcp_MeiRongHuFu);

            MainCategoryTileCollection.Add(mcp_JiaYongDianQi);
            MainCategoryTileCollection.Add(mcp_ZhuBaoShiPin);
            MainCategoryTileCollection.Add(mcp_JuJiaShengHuo);

            MainCategoryTileCollection.Add(mcp_QiChePeiJian);
            MainCategoryTileCollection.Add(mcp_YunDongHuWai);
            MainCategoryTileCollection.Add(mcp_MuYingYongPing);
            MainCategoryTileCollection.Add(mcp_JiaJuJianCai);
            MainCategoryTileCollection.Add(mcp_WenHuaYuLe);
        }

        /// <summary>
        /// Sets the fetched subtitle list on the tile whose title matches exactly, and ignores
        /// unknown titles. If a title occurs twice in one result, the later call's list is the one
        /// that remains.
        /// </summary>
        private void AddData(string title, List<SubTitle> titles)
        {
            switch (title)
            {
                case "品牌女装":
                    mcp_PinPaiNvZhuang.SubTitles = titles;
                    break;
                case "精品男装":
                    mcp_JingPingNanZhuang.SubTitles = titles;
                    break;
                case "手机数码":
                    mcp_ShouJiShuMa.SubTitles = titles;
                    break;
                case "鞋、箱包":
                    mcp_XieXiangBao.SubTitles = titles;
                    break;
                case "美容护肤":
                    mcp_MeiRongHuFu.SubTitles = titles;
                    break;
                case "母婴用品":
                    mcp_MuYingYongPing.SubTitles = titles;
                    break;
                case "食品保健":
                    mcp_ShiPinBaoJian.SubTitles = titles;
                    break;
                case "珠宝饰品":
                    mcp_ZhuBaoShiPin.SubTitles = titles;
                    break;
                case "居家生活":
                    mcp_JuJiaShengHuo.SubTitles = titles;
                    break;
                case "汽车配件":
                    mcp_QiChePeiJian.SubTitles = titles;
                    break;
                case "运动户外":
                    mcp_YunDongHuWai.SubTitles = titles;
                    break;
                case "家用电器":
                    mcp_JiaYongDianQi.SubTitles = titles;
                    break;
                case "家具建材":
                    mcp_JiaJuJianCai.SubTitles = titles;
                    break;
                case "文化娱乐":
                    mcp_WenHuaYuLe.SubTitles = titles;
                    break;
            }
        }
        #endregion Tile类型主分类配置

        #region 更新通知
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The delegate is copied to a local first, so an unsubscribe between the null check and
        /// the call cannot leave a null delegate to invoke. With no subscribers, nothing is raised.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
