/*
 * Code-behind for a TMBaseView page that adds no behavior; the constructor only loads the XAML
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using LanroVik.Controls;
using LanroVik.Navigation;
using LanroVik.ViewModels;
using DorviNix.ViewModels;
using UIExtensionMethods;


namespace DorviNix.Views
{
    public partial class FeedBackView : TMBaseView
    {
        public FeedBackView()
        {
            InitializeComponent();
        }
    }
}
