/*
 * CheckBox subclass that sets its default style key to its own type, so its themed template
 * applies.
 */
using System.Windows.Controls;

namespace LanroVik.Controls
{
    public class TBCheckBox : CheckBox
    {
        public TBCheckBox()
        {
            DefaultStyleKey = typeof(TBCheckBox);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
