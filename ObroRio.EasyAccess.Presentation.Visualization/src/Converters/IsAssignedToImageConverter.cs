/*
 * One-way WPF converter that turns a nullable bool into one of two packed entry point images.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ObroRio.EasyAccess.Presentation.Visualization.Converters
{
    public class IsAssignedToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast yields null for a null value and for any non-bool value. Only a true
            // bool gives the assigned image; for example, false, null or the string "true" all
            // give the unassigned image.
            var isAssigned = value as bool?;
            if (isAssigned != null && isAssigned.Value)
            {
                // A new BitmapImage is built on every call, and nothing is cached between
                // conversions.
                return new BitmapImage(new Uri(@"pack://application:,,,/ObroRio.EasyAccess.Presentation.Visualization;component/Images/assignedEP.png", UriKind.Absolute));
            }
            else
            {
                return new BitmapImage(new Uri(@"pack://application:,,,/ObroRio.EasyAccess.Presentation.Visualization;component/Images/unassignedEP.png", UriKind.Absolute));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws NotSupportedException, so a TwoWay binding that writes back through this
            // converter fails.
            throw new NotSupportedException();
        }
    }
}
