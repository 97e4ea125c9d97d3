/*
 * When the bound value converts to false, the trigger hooks the associated control's Loaded event.
 * On load, the control takes focus if the frame is currently showing a PhoneApplicationPage, and
 * the handler then removes itself. A true value does nothing.
 */
using System;
using Microsoft.Expression.Interactivity.Core;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Phone.Controls;

namespace DorviNix.MoTriggers
{
    public class ControlAutoGotFocusDataTrigger : PropertyChangedTrigger
    {
        protected override void OnAttached()
        {
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
        
        protected override void EvaluateBindingChange(object args)
        {
            base.EvaluateBindingChange(args);
            if (this.Binding != null)
            {
                // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the strings
                // "True" and "False". Any other string throws FormatException.
                if (!Convert.ToBoolean(this.Binding))
                {
                    (this.AssociatedObject as Control).Loaded += new RoutedEventHandler(ControlAutoGotFocusDataTrigger_Loaded);
                }
            }
        }

        private void ControlAutoGotFocusDataTrigger_Loaded(object sender, RoutedEventArgs e)
        {
            PhoneApplicationPage page = (App.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage;
            if (page != null)
            {
                (this.AssociatedObject as Control).Focus();
            }
            (this.AssociatedObject as Control).Loaded -= new RoutedEventHandler(ControlAutoGotFocusDataTrigger_Loaded);
        }
    }
}
