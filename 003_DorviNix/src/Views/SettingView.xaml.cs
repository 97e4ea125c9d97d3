/*
 * Loads the XAML-defined components of SettingView, a TMBaseView, in its constructor and defines
 * nothing else here.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DorviNix.ViewModels;

namespace DorviNix.Views
{
    public partial class SettingView : TMBaseView
    {
        public SettingView()
        {
            InitializeComponent();
        }
    }
}
