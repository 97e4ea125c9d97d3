/*
 * Plain holder for a location and a low and high price, all kept as strings, with no change
 * notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DorviNix.ViewModels
{
	public class SearchAndFilterViewTwoWayParam
	{
        public string Location { get; set; }
        public string LowPrice { get; set; }
        public string HighPrice { get; set; }
    }
}
