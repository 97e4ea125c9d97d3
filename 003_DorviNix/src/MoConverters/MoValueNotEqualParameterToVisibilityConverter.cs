using System;
using System.Windows.Data;
using System.Windows;

namespace DorviNix.MoConverters
{
    public class MoValueNotEqualParameterToVisibilityConverter : IValueConverter
    {
        #region IValueConverter members
        /// <summary>
        /// Converts a source object with specific type to a 'Visibility' type.
        /// Source value can be any object while the parameter must be another object.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed when value equals parameter, Visible otherwise. A null on either side
            // gives Visible. Equals is the value's own, so a string "1" against an
            // int 1 counts as unequal and gives Visible.
            if (value != null && parameter != null)
            {
                if (value.Equals(parameter))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                return Visibility.Visible;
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
            // One-way only. Any two-way binding throws here.
            throw new NotImplementedException();
        }
        #endregion
    }
}
