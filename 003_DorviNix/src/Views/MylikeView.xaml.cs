/*
 * Code-behind for the MylikeView page; its constructor only builds the page from XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using LanroVik;
using LanroVik.Controls;

namespace DorviNix.Views
{
    public partial class MylikeView : TMBaseView
    {
        public MylikeView()
        {
            InitializeComponent();
        }
    }


}
