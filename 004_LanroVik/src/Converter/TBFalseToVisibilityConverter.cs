/*
 * Binding converter that inverts a Boolean into visibility: true collapses the target and false
 * shows it. A null or non-Boolean value makes the cast in Convert throw.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LanroVik.Converter
{
    public class TBFalseToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
