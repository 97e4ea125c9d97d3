/*
 * Maps a bound bool to an opacity: true gives 0 and false gives 1, so the element shows only while
 * the flag is false. A value that is not a bool fails the cast.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace LanroVik.Converter
{
    public class TBFalseToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return ((bool)value) ? 0 : 1;
        }

        public object ConvertBack(object value, Type targetType,
             object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
