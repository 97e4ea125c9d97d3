/*
 * Page whose constructor only builds its XAML-defined content, inheriting everything else from
 * TMBaseView.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using LanroVik.ViewModels;
using LanroVik.Controls;

namespace DorviNix.Views
{
    public partial class CategoryPage : TMBaseView
    {
        public CategoryPage()
        {

            InitializeComponent();
        }
    }
}
