/*
 * Event data that carries a single PropValue, set once through the constructor, to
 * selection-changed handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DorviNix.ViewModels;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public class SkuListPickerSelectionChangedEventArgs : EventArgs
    {
        public PropValue SelectedPropValue { get; set; }

        public SkuListPickerSelectionChangedEventArgs(PropValue selectedPropValue)
        {
            this.SelectedPropValue = selectedPropValue;
        }

    }
}
