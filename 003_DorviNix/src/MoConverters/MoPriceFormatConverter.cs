using System;
using System.Windows.Data;
using System.Windows;

namespace DorviNix.MoConverters
{
    public class MoPriceFormatConverter : IValueConverter
    {
        #region IValueConverter members
        /// <summary>
        /// 将价格字符串转换为xx.00格式
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                double price;
                // Parsed with the current culture. For example, "12.5" gives "12.50" and 3 gives
                // "3.00".
                if (double.TryParse(value.ToString(), out price))
                {
                    return string.Format("{0:0.00}", price);
                }
                // "0.00" has no effect on a string, so unparsable text comes back unchanged, e.g.
                // "abc" stays "abc".
                return string.Format("{0:0.00}", value.ToString());
            }
            else
            {
                // A null value shows as "0.00".
                return string.Format("{0:0.00}", "0.00");
            }
        }


        /// <summary>
        /// ConvertBack method is not supported. Details please refer to MSDN document.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
