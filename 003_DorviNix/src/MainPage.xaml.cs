/*
 * Builds the main page, a TMBaseView, by loading its XAML-defined components in the constructor;
 * nothing else is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DorviNix.ViewModels;
using TMSDK.TmClient;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using com.norvalia.common;

namespace DorviNix
{
    public partial class MainPage : TMBaseView
    {
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
