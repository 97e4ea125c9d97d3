/*
 * Code-behind for the address edit page; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace DorviNix.Views
{
    public partial class AddressEditView : TMBaseView
    {
        public AddressEditView()
        {
            InitializeComponent();
        }
    }
}
