/*
 * Loads the XAML-defined components of LoginView, a TMBaseView, in its constructor and defines
 * nothing else here.
 */
using System.Windows;
using System.Windows.Controls;
using DorviNix.ViewModels;
using TMSDK.TmClient;
using com.norvalia.common;

namespace DorviNix.Views
{
    public partial class LoginView : TMBaseView
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
