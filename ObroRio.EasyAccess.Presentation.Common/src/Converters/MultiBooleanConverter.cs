/*
 * Combines several bound boolean values into one, and the converter parameter chooses logical or
 * (the default) or logical and. As a MarkupExtension that returns itself, it can be used inline in
 * XAML without declaring a resource. Converting back is not supported.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class MultiBooleanConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return false;
            }

            // Non-bool values, such as unset bindings, are dropped; if none remain, the result is
            // false.
            List<bool> bits = values.OfType<bool>().ToList();

            if (!bits.Any())
            {
                return false;
            }

            bool result = bits.First();

            bool isOr;
            bool isAnd = false;
            // Any parameter other than "or" or "and", in any letter case, sets neither flag, so
            // only the first bool is returned.
            if (parameter == null)
            {
                // By default, bind logical 'or'
                isOr = true;
            }
            else
            {
                // Set logical to 'or' or 'and' only if param is string "or" or "and" (case is ignored)
                isOr = parameter.ToString().ToLower() == "or";
                isAnd = parameter.ToString().ToLower() == "and";
            }

            // With values true and false, "or" gives true, "and" gives false and "xor" gives true
            // (the first value). A single bool is returned unchanged.
            if (bits.Count > 1)
            {
                if (isOr)
                {
                    bits.Skip(1).ToList().ForEach(bit =>
                    {
                        result |= bit;
                    });

                    return result;
                }
                else if (isAnd)
                {
                    bits.Skip(1).ToList().ForEach(bit =>
                    {
                        result &= bit;
                    });

                    return result;
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
