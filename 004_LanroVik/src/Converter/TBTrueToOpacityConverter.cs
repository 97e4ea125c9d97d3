/*
 * Binding converter that maps a boolean to opacity, 1 for true and 0 for false. The value must be
 * a bool, otherwise the cast throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace LanroVik.Converter
{
    public class TBTrueToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
