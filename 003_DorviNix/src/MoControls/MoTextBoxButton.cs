/*
 * Button whose look comes from the default style keyed to its own type.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DorviNix.MoControls
{
    public class MoTextBoxButton: ButtonBase
    {
        public MoTextBoxButton()
        {
            DefaultStyleKey = typeof(MoTextBoxButton);
        }
    }
}
