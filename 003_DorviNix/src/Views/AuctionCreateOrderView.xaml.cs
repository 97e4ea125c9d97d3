using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class AuctionCreateOrderView : TMBaseView
    {
        public AuctionCreateOrderView()
        {
            // Builds tbTextButton_sku and iconbutton_login from the XAML.
            this.InitializeComponent();
        }
    }
}
