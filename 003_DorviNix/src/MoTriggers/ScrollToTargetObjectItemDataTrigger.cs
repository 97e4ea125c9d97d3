/*
 * When the bound value changes, scrolls the attached ListBox so that the item equal to the bound
 * value comes into view.
 */
using System.Windows.Controls;
using Microsoft.Expression.Interactivity.Core;

namespace DorviNix.MoTriggers
{
    public class ScrollToTargetObjectItemDataTrigger : PropertyChangedTrigger
    {
        public ScrollToTargetObjectItemDataTrigger()
        {

        }

        protected override void EvaluateBindingChange(object args)
        {
            base.EvaluateBindingChange(args);

            // Nothing happens when no value is bound, when the trigger sits on something other
            // than a ListBox, or when the list is empty.
            if (this.Binding != null)
            {
                ListBox listbox = AssociatedObject as ListBox;
                if (listbox != null && listbox.Items.Count > 0)
                {
                    listbox.ScrollIntoView(Binding);
                }
            }
        }
    }
}
