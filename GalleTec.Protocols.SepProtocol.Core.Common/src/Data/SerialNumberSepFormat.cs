/*
 * Converts 16-digit serial numbers between strings and buffers that hold one digit value, 0 to 9,
 * in each byte.
 */
using System;
using System.Linq;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public static class SerialNumberSepFormat
    {
        
        public static readonly int SerialNumberLength = 16;
        /// <summary>
        /// Returns an empty string when length is not 16 or any byte exceeds 9, so bytes 1, 0, 2
        /// and so on give "102" and so on.
        /// </summary>
        public static string GetSerialNumber(byte[] data, int offset, int length)
        {
            if (length != SerialNumberLength)
                return string.Empty;

            StringBuilder sb = new StringBuilder(length);
            for (int i = offset; i < offset + length; i++)
            {            
                if (data[i] > 9)
                    return string.Empty;

                sb.Append(data[i]);
                
            }

            return sb.ToString();
        }

        public static void SetSerialNumber(string serialNumber, byte[] data, int offset)
        {
            if (data.Length - offset < SerialNumberLength)
                throw new ArgumentException("Serial number requires " + SerialNumberLength + " bytes buffer");

            if (serialNumber.Length != SerialNumberLength)
                throw new ArgumentException("Serial number must be exactly " + SerialNumberLength + " characters");

            // Throws for non-numeric text before any byte is written, and 16 digits always fit in
            // a ulong.
            ulong.Parse(serialNumber); // Ensure SN is numerical only

            foreach (char ch in serialNumber)
            {
                // Stores each digit's value, so '7' becomes byte 7.
                data[offset++] = (byte)(ch - '0');
            }
        }
    }
}
