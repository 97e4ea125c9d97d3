/*
 * Converts the string "-1" to the infinity sign for display and passes every other string through
 * unchanged; the binding must be one-way because ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace DorviNix.MoConverters
{
    /// <summary>
    /// 检测-1，则输出为∞；
    /// </summary>
    public class MoNegativeOneToInfinityConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value!=null)
            {
                // The value is read with "as string", so a non-string input such as the integer -1
                // yields null rather than "∞", while "5" stays "5".
                var num = value as string;
                if (num == "-1")
                {
                    return "∞";
                }
                else
                {
                    return num;
                }
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
