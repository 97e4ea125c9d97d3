/*
 * Turns a bound value into a bool that is true only when the value's text contains "id="; null or
 * any other text gives false.
 */
using System;
using System.Windows.Data;

namespace DorviNix.MoConverters
{
    public class MoRecommendAnimationEffectEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The match is case-sensitive and may occur anywhere in the string, so "item?id=5"
                // gives true while "ID=5" gives false.
                if (value.ToString().Contains("id="))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
