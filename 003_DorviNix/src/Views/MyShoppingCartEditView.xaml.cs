using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class MyShoppingCartEditView : TMBaseView
    {
        public MyShoppingCartEditView()
        {

            // Builds btn_Minus from XAML and wires its Click handler.
            this.InitializeComponent();
        }

        private void btn_Minus_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
