/*
 * Defines the data shapes used by shop search: a sort criterion with its mapping to the server's
 * sort key, a shop rating record and a listed item record. The rating and item records start with
 * empty strings through their Reset methods. ShopAuctionItem implements INotifyPropertyChanged but
 * raises PropertyChanged only for ImageBitmap, so an image assigned after the item is shown
 * reaches bound views while its text properties raise no notification.
 */
using System.Windows;
using System.Windows.Controls;
using com.norvalia.common;
using com.norvalia.belrivia;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using Newtonsoft.Json;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class SearchShopCriteria
    {
        /// <summary>
        /// SC_INVALID is -1, so the real criteria take the values 0 and 1.
        /// </summary>
        public enum SC_Type
        {
            SC_INVALID = -1, 
            SC_POPULAR,          //热门店铺
            SC_CREDIT,           //信誉优先
        };

        /// <summary>
        /// Maps a criterion to the sort value sent to the server; SC_INVALID and any out-of-range
        /// value fall back to the same key as SC_POPULAR.
        /// </summary>
        public static string getString(SearchShopCriteria.SC_Type criteria)
        {
            switch (criteria)
            {
                case SearchShopCriteria.SC_Type.SC_POPULAR:
                    return "shop_renqi";
                case SearchShopCriteria.SC_Type.SC_CREDIT:
                    return "ratesum";
                default:
                    return "shop_renqi";
            }
        }
    }

//店铺评分1
public class ShopRateItem
{
    public ShopRateItem()
    {
        Reset();
    }

    /// <summary>
    /// UserType starts at -1, unlike the rank fields, which start at 0.
    /// </summary>
    public void Reset()
    {
        Seller = "";
        UserType = -1;
        RankType = 0;
        RankNum = 0;
        GoodRatePercent = "";
        Conform = "";
        Attitude = "";
        Speed = "";
        RegTime = "";
    }
        public string Seller
        {
            get;
            set;
        }
        public int UserType
        {
            get;
            set;
        }
        public int RankType
        {
            get;
            set;
        }
       
        public int RankNum
        {
            get;
            set;
        }
        public string GoodRatePercent
        {
            get;
            set;
        }
        public string Conform
        {
            get;
            set;
        }
        public string Attitude
        {
            get;
            set;
        }
        public string Speed
        {
            get;
            set;
        }
        public string RegTime
        {
            get;
            set;
        }

    }
    /// <summary>
    /// 宝贝
    /// </summary>
    public class ShopAuctionItem : INotifyPropertyChanged
    {
        [JsonConverterAttribute(typeof(HtmlConverter))]
        public string Title
        {
            get;
            set;
        }
        [JsonConverterAttribute(typeof(PixSizeConverter))]
        public string PicUrl
        {
            get;
            set;
        }

       
        public string AuctionId
        {
            get;
            set;
        }
        public string Sold
        {
            get;
            set;
        }
        public string ReservePrice
        {
            get;
            set;
        }
        public string AuctionType
        {
            get;
            set;
        }
        public string Hdfk
        {
            get;
            set;
        }
        public string LeftTime
        {
            get;
            set;
        }

        private BitmapImage imageBitmap;
        public BitmapImage ImageBitmap
        {
            get
            {
                return imageBitmap;
            }
            set
            {
                // The reference check skips the notification when the same bitmap is assigned
                // again.
                if (imageBitmap != value)
                {
                    imageBitmap = value;
                    this.OnPropertyChanged("ImageBitmap");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ShopAuctionItem()
        {
            Reset();
        }

        /// <summary>
        /// Reset leaves ImageBitmap untouched, so a reset item keeps any loaded image and raises no
        /// change event.
        /// </summary>
        public void Reset()
        {
            Title = "";
            PicUrl = "";
            AuctionId = "";
            Sold = "";
            ReservePrice = "";
            AuctionType = "";
            Hdfk = "";
            LeftTime = "";
        }
    }
}
