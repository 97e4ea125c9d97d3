/*
 * Page whose constructor only builds its XAML-defined content; the rest comes from TMBaseView.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class AuctionFilterView:TMBaseView
    {
        public AuctionFilterView()
        { 
            this.InitializeComponent();
        }
    }
}
