/*
 * A user control that only loads its layout from the paired XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class OrderManagePivot : UserControl
    {
        public OrderManagePivot()
        {
            InitializeComponent();
        }
    }
}
