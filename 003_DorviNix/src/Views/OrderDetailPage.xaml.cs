/*
 * Code-behind for the OrderDetailPage view, whose constructor only builds the page from its XAML
 * with InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using LanroVik;
using LanroVik.Controls;
using DorviNix.ViewModels;

namespace DorviNix.Views
{
    public partial class OrderDetailPage : TMBaseView
    {
        public OrderDetailPage()
        {
            InitializeComponent();
        }
    }


}
