/*
 * Returns the full text of an embedded resource in this assembly, found by its manifest name, or
 * an empty string if no resource matches.
 */
using System.IO;
using System.Reflection;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    public static class SqlHelper
    {
        public static string ReadSqlFile(string sourceFile)
        {
            var assm = Assembly.GetExecutingAssembly();
            using (var resourceStream = assm.GetManifestResourceStream(sourceFile))
            {
                if (resourceStream != null)
                {
                    var reader = new StreamReader(resourceStream);

                    return reader.ReadToEnd();
                }
            }

            // A missing resource and an empty one both yield this empty string.
            return string.Empty;
        }
    }
}
