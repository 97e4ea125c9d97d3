/*
 * User control holding the list box listbox_choosesku, which SkuListPickerControl fills and shows
 * inside its popup.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using DorviNix.ViewModels;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class ListPickerPageControl : UserControl
    {
        public ListPickerPageControl()
        {

            InitializeComponent();

        }
    }
}
