using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class MyShoppingCartEditView : TMBaseView
    {
        public MyShoppingCartEditView()
        {

            // Builds the edit page's elements from XAML and wires btn_Minus's Click handler.
            this.InitializeComponent();
        }

        private void btn_Minus_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
