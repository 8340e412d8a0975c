/*
 * Builds a BitmapImage from a resource path resolved against the entry assembly. It returns null
 * when there is no entry assembly, and ArticleHelper then caches that null.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    using DevExpress.Utils;
    using System.Reflection;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class GlyphHelper
    {
        public static ImageSource GetGlyph(string itemPath)
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
            {
                return null;
            }

            return new BitmapImage(AssemblyHelper.GetResourceUri(entryAssembly, itemPath));
        }
    }
}
