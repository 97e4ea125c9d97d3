/*
 * Loads the XAML-defined components of RecommendsPage, a TMBaseView, in its constructor; nothing
 * else is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DorviNix.ViewModels;
using System.Windows.Media.Animation;

namespace DorviNix.Views
{
    public partial class RecommendsPage : TMBaseView
    {
        public RecommendsPage()
        {
            InitializeComponent();
        }
    }
}
