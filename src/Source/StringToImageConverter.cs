/*
 * Turns the converter parameter, not the bound value, into a bitmap loaded from a relative URI for
 * WPF bindings; converting back always yields null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows;

namespace W3Launcher.Source
{
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the parameter is checked and used, so a binding must supply the image path as
            // ConverterParameter.
            if (parameter.GetType() != typeof(string))
            {
                throw new InvalidOperationException("The value must be a string");
            }
            return new BitmapImage(new Uri((string)parameter, UriKind.Relative));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
