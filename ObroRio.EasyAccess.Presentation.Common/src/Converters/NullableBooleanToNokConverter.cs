/*
 * Shows one of three status indicators for a nullable boolean: the parameter names the state that
 * should be visible, and the element is collapsed in every other case.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    public class NullableBooleanToNokConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boolean becomes null here and is therefore treated as
            // Unknown.
            var val = value as bool?;
            var p = parameter as string;

            // A missing or non-string parameter collapses the element, as an unrecognised one
            // does.
            if (p == null)
                return Visibility.Collapsed;

            switch (p)
            {
                case "Unknown":
                    return val == null ? Visibility.Visible : Visibility.Collapsed;
                case "Ok":
                    return val == true ? Visibility.Visible : Visibility.Collapsed;
                case "NotOk":
                    return val == false ? Visibility.Visible : Visibility.Collapsed;
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
