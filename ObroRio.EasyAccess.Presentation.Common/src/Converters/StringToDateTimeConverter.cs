/*
 * Converts between strings and DateTime values for bindings, returning null when a value cannot be
 * converted in either direction.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class StringToDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing uses the current thread culture, not the culture argument, and a non-string
            // value fails the parse.
            if (DateTime.TryParse(value as string, out var convertedValue))
            {
                return convertedValue;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? dateTimeValue = value as DateTime?;

            if (!dateTimeValue.HasValue)
            {
                return null;
            }

            // Only the date is written back, in short form, so any time part is lost on a round
            // trip.
            return dateTimeValue.Value.ToShortDateString();
        }
    }
}
