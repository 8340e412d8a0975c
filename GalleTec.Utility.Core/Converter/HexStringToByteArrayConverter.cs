using System;

namespace GalleTec.Utility.Core.Converter
{
    public static class HexStringToByteArrayConverter
    {
        /// <summary>
        /// Turns two hex digits into each byte; the string has to hold exactly length bytes.
        /// </summary>
        public static byte[] Convert(string hex, int length)
        {
            if (hex == null) throw new ArgumentNullException(nameof(hex));
            if (hex.Length != length * 2) throw new ArgumentException($"Expected {length * 2} hex digits.", nameof(hex));
            var result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = System.Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return result;
        }
    }
}
