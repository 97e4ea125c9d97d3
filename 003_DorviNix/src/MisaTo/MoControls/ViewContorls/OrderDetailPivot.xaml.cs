/*
 * Code-behind for a UserControl whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class OrderDetailPivot : UserControl
    {
        public OrderDetailPivot()
        {
            InitializeComponent();
        }
    }
}
