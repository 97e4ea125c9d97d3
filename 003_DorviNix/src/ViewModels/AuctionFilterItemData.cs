/*
 * Filter criteria for an auction search: a location and optional low and high price strings, each
 * raising PropertyChanged only when its value changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.belrivia;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class AuctionFilterItemData : CalleVikNotify
    {
        public string Location
        {
            get { return this._location; }
            set
            {
                if (this._location != value)
                {
                    this._location = value as string;
                    RaisePropertyChanged("Location");
                }
            }
        }
        /// <summary>
        /// Defaults to "所有地区", the same text that AuctionSearhPriceDescListModel treats as no
        /// location filter.
        /// </summary>
        private string _location = "所有地区";
        /// <summary>
        /// Null price bounds mean no bound; the search list model turns a null or empty bound into
        /// -1.
        /// </summary>
        private string _lowPrice = null;

        public string LowPrice
        {
            get { return this._lowPrice; }
            set
            {
                if (this._lowPrice != value)
                {
                    this._lowPrice = value as string;
                    RaisePropertyChanged("LowPrice");
                }
            }
        }
        private string _highPrice = null;

        public string HighPrice
        {
            get { return this._highPrice; }
            set
            {
                if (this._highPrice != value)
                {
                    this._highPrice = value as string;
                    RaisePropertyChanged("HighPrice");
                }
            }
        }
        public AuctionFilterItemData()
        {
        }
    }
}
