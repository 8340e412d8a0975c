/*
 * Joins several bound values into one string, using the converter parameter as the separator and
 * skipping separators next to empty pieces.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    public class JoinStringsConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is string) || !value.Any()) return string.Empty;

            var result = value[0] == null ? string.Empty : value[0].ToString();

            var str = new StringBuilder(result);
            for (int i = 1; i < value.Count(); i++)
            {
                result = value[i] == null ? string.Empty : value[i].ToString();
                // A separator is added only when text has already built up and the current piece
                // is non-empty; e.g. "a", null, "b" with ", " gives "a, b", with no doubled or
                // leading separator.
                if (!string.IsNullOrEmpty(str.ToString()) && !string.IsNullOrEmpty(result))
                {
                    str.Append(parameter);
                }
                str.Append(result);
            }
            return str.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
