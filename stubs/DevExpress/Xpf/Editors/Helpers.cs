// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors.Helpers): reading a stream to its end.
using System.IO;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class StreamExtension
    {
        /// <summary>All bytes from the stream's current position to its end.</summary>
        public static byte[] GetDataFromStream(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
