using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class AuctionCreateOrderView : TMBaseView
    {
        public AuctionCreateOrderView()
        {
            // Builds the order page's elements from the XAML.
            this.InitializeComponent();
        }
    }
}
