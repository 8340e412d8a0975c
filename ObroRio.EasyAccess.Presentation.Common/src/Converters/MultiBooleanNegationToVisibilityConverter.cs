/*
 * Combines several bound booleans with OR or AND, negates the result and maps it to a visibility
 * through the DevExpress BooleanToVisibilityConverterExtension. It is also a markup extension that
 * returns itself, so XAML can use it inline without a resource.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Core;

namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    public class MultiBooleanNegationToVisibilityConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return false;

            // Non-boolean values are dropped before combining; if none are left, false is returned
            // instead of a visibility.
            var boolValues = values.OfType<bool>().ToList();

            if (!boolValues.Any()) return false;

            Boolean result = boolValues.First();

            // No parameter means OR, while a parameter matches "or" or "and" without regard to
            // case; any other text selects neither, so only the first boolean is used.
            bool or = (parameter == null);
            bool and = false;
            if (parameter != null)
            {
                or = (parameter.ToString().ToLower() == "or");
                and = (parameter.ToString().ToLower() == "and");
            }

            if (boolValues.Count > 1)
            {
                if (or)
                {
                    boolValues.Skip(1).ToList().ForEach(bit => result |= bit);
                    // E.g. false and true with OR combine to true, which is negated to false
                    // before mapping.
                    return new BooleanToVisibilityConverterExtension().Convert(!result, targetType, parameter, culture);
                }

                if (and)
                {
                    boolValues.Skip(1).ToList().ForEach(bit => result &= bit);
                    return new BooleanToVisibilityConverterExtension().Convert(!result, targetType, parameter, culture);
                }
            }

            // Reached with a single boolean or an unrecognised parameter, so only the first value
            // is negated and mapped.
            return new BooleanToVisibilityConverterExtension().Convert(!result, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
