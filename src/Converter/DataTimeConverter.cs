/*
 * Binding converter that shows any DateTime in year 1 (such as the default value) as empty, and
 * turns an empty value back into 1 January of year 1.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrileVex.AM.Rule.Converter
{
    public class DataTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // A non-null value must be a DateTime, or the cast throws InvalidCastException.
                if (((DateTime)value).Year == 1)
                {
                    return null;
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return new DateTime(1, 1, 1);
            }
            return value;
        }
    }
}
