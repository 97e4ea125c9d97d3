/*
 * Code-behind for a TMBaseView page. Its constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;



namespace DorviNix.Views
{
    public partial class AuctionSearchView : TMBaseView
    {
        public AuctionSearchView()
        {
            InitializeComponent();
        }
    }
}
