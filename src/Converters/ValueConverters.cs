/*
 * WPF binding converters: one negates nullable booleans in both directions, the other maps a
 * boolean to Visibility.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace AnimeStartMenu.Converters
{
    [ValueConversion(typeof(Boolean?), typeof(Boolean?))]
    public class BoolReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Null fails the is test just like non-boolean input, so both return null.
            if (!(value is Boolean?))
                return null;

            return !(Boolean?)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (!(value is Boolean?))
                return null;

            // Negation is its own inverse, so ConvertBack repeats Convert.
            return !(Boolean?)value;
        }
    }

    /// <summary>
    /// Bool to visibility converter.
    /// </summary>
    [ValueConversion(typeof(Boolean?), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var theBool = (bool?)value;

            // True shows the element; false collapses it so it takes no layout space.
            if (theBool == true)
                return Visibility.Visible;


            if (theBool == false)
                return Visibility.Collapsed;

            // Null also collapses, the same as false.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // One-way only: binding back throws.
            throw new NotImplementedException();
        }
    }
}
