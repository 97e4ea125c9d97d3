using System;
using System.Windows.Data;
using System.Windows;

namespace DorviNix.MoConverters
{
    /// <summary>
    /// 当绑定到控件对象的属性值与转换器参数相等时，控件对象的Visibility被绑定为Visible,否则为Collapsed
    /// </summary>
    public class MoValueEqualParameterToVisibilityConverter : IValueConverter
    {

        /// <summary>
        /// Visible only when value.Equals(parameter). Equals follows the value's type, so a boxed
        /// int never equals a string parameter such as "1". A null value or null parameter gives
        /// Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
           System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                if (value.Equals(parameter))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// One-way binding only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
