/*
 * Code-behind that only loads the page's XAML; all other behavior comes from the markup and
 * TMBaseView.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class SearchLocationChooseView : TMBaseView
    {
        public SearchLocationChooseView()
        {
            InitializeComponent();
        }
    }
}
