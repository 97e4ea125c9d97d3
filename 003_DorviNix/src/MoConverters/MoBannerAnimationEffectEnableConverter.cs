/*
 * Maps any non-null binding value to true and null to false, so an empty string or a zero still
 * gives true. ConvertBack throws NotImplementedException, so the binding must only flow one way.
 */
using System;
using System.Windows.Data;

namespace DorviNix.MoConverters
{
    public class MoBannerAnimationEffectEnableConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value!=null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException ();
        }

        #endregion
    }
}
