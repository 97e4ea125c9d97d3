/*
 * Binding converter that inverts a bool value.
 */
using System;
using System.Windows.Data;

namespace LanroVik.Converter
{
    public class TBNegativeConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a bool; null or any other type makes the cast throw.
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
