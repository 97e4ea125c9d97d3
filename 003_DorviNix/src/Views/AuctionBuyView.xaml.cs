/*
 * Code-behind for a TMBaseView page; its constructor just loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class AuctionBuyView : TMBaseView
    {
        public AuctionBuyView()
        {
            InitializeComponent();
        }
    }
}
