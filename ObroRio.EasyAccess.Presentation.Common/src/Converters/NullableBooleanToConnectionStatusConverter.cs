/*
 * Shows an element only when a nullable boolean connection state matches the status named by the
 * converter parameter: "Unknown" for null, "Online" for true, "Offline" for false.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class NullableBooleanToConnectionStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool becomes null here and so counts as Unknown.
            bool? nullableBoolean = value as bool?;

            string connectionStatus = parameter as string;

            if (connectionStatus == null)
            {
                return Visibility.Collapsed;
            }

            // Matching is case-sensitive, and an unrecognised parameter collapses the element. For
            // example, value true with "Offline" falls through the break to Collapsed.
            switch (connectionStatus)
            {
                case "Unknown":
                    if (!nullableBoolean.HasValue)
                    {
                        return Visibility.Visible;
                    }

                    break;
                case "Online":
                    if (nullableBoolean == true)
                    {
                        return Visibility.Visible;
                    }

                    break;
                case "Offline":
                    if (nullableBoolean == false)
                    {
                        return Visibility.Visible;
                    }

                    break;
                default:
                    return Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
