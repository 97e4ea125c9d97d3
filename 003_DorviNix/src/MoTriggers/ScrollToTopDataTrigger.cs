/*
 * A behavior trigger for a ListBox that, each time its bound value changes and converts to true,
 * finds the ScrollViewer in the list's root template Grid and scrolls it back to the top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Expression.Interactivity.Core;
using UIExtensionMethods;

namespace DorviNix.MoTriggers
{
    /// <summary>
    /// 滚动到最上面
    /// </summary>
    public class ScrollToTopDataTrigger : PropertyChangedTrigger
    {

        protected override void EvaluateBindingChange(object args)
        {
            base.EvaluateBindingChange(args);
            if (Binding != null && Convert.ToBoolean(Binding))
            {
                ListBox listBox = AssociatedObject as ListBox;
                Grid LayoutRoot = listBox.FindSimpleVisualChild<Grid>(0);
                // The lookup goes by the template part name "ScrollViewer"; if no element carries
                // that name, nothing scrolls.
                ScrollViewer scrollViewer = LayoutRoot.FindName("ScrollViewer") as ScrollViewer;
                if (scrollViewer != null) {
                    scrollViewer.ScrollToVerticalOffset(0);
                }
            }
        }
    }
}
