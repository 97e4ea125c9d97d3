/*
 * Code-behind for a page that only loads its layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace DorviNix.Views
{
    public partial class OrderManagePage : TMBaseView
    {
        public OrderManagePage()
        {
            InitializeComponent();
        }
    
    }
}
