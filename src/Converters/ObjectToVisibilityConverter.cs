/*
 * Binding converter that shows an element only when its bound value is non-null: null gives
 * Collapsed, which also frees layout space, any other value gives Visible, and converting back is
 * not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AnimeStartMenu.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class ObjectToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return  (value == null ? Visibility.Collapsed : Visibility.Visible);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
