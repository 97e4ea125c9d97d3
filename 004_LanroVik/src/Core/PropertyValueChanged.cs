/*
 * Declares a handler delegate taking a dependency object and change arguments.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace LanroVik.Core
{
    public delegate void PropertyValueChangedHandle(DependencyObject d,PropertyValueChangedEventArgs e);
}
