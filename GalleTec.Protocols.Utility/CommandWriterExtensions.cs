using System;
using System.Text;

namespace GalleTec.Protocols.Utility
{
    /// <summary>
    /// The text and enum writes the telegram classes use beside CommandWriter's own.
    /// </summary>
    public static class CommandWriterExtensions
    {
        /// <summary>Writes the text as ASCII in exactly length bytes, NUL padded as ReadAsciiString expects.</summary>
        public static void Write(this CommandWriter writer, string text, int length)
        {
            writer.Write(text, length, '\0');
        }

        /// <summary>Writes the text as ASCII, as long as it is.</summary>
        public static void Write(this CommandWriter writer, string text)
        {
            writer.Write(Encoding.ASCII.GetBytes(text ?? string.Empty));
        }

        /// <summary>Writes an enum value as one byte, as the readers cast it back from ReadByte.</summary>
        public static void Write(this CommandWriter writer, Enum value)
        {
            writer.Write(Convert.ToInt32(value), 8);
        }
    }
}
