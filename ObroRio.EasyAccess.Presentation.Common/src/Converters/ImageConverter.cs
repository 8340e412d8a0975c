/*
 * Turns a byte array bound from a view model into a frozen WPF bitmap for display, and passes
 * non-empty byte arrays straight back on the reverse path; a null, empty or non-array value yields
 * null in both directions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ObroRio.EasyAccess.Presentation.Common.Converters
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = value as byte[];
            if (bytes == null || bytes.Length == 0)
                return null;
            var picture = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                stream.Position = 0;
                picture.BeginInit();
                picture.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole image during EndInit, so the memory stream can be
                // disposed at the end of the using block and the frozen bitmap still renders.
                picture.CacheOption = BitmapCacheOption.OnLoad;
                picture.UriSource = null;
                picture.StreamSource = stream;
                picture.EndInit();
            }
            picture.Freeze();
            return picture;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = value as byte[];

            return (bytes == null || bytes.Length == 0) ? null : bytes;
        }
    }
}
