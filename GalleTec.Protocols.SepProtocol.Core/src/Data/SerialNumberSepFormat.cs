/*
 * Converts a serial number between a 16-character decimal string and 16 bytes that each hold one
 * digit value. Reading returns an empty string for a wrong length or for any byte above 9. Writing
 * throws for a short buffer, a wrong length, or text that UInt64.Parse rejects.
 */
using System;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
    public static class SerialNumberSepFormat
    {
        public static readonly int SerialNumberLength = 16;

        public static string GetSerialNumber(byte[] data, int offset, int length)
        {
            if (length != SerialNumberLength)
                return string.Empty;

            StringBuilder value = new StringBuilder(length);
            for (int index = offset; index < offset + length; index++)
            {
                if (data[index] > 9)
                    return string.Empty;

                value.Append(data[index]);
            }

            return value.ToString();
        }

        public static void SetSerialNumber(string serialNumber, byte[] data, int offset)
        {
            if ((data.Length - offset) < SerialNumberLength)
                throw new ArgumentException("Serial number requires " + SerialNumberLength + " bytes buffer");
            if (serialNumber.Length != SerialNumberLength)
                throw new ArgumentException("Serial number must be exactly " + SerialNumberLength + " characters");

            // The result is unused. The call makes text that UInt64.Parse rejects throw before any
            // byte is written.
            UInt64.Parse(serialNumber);

            for (int index = 0; index < serialNumber.Length; index++)
            {
                char c = serialNumber[index];
                // Each character is stored as its distance from '0', so '7' becomes byte 7.
                data[offset++] = (byte)(c - '0');
            }
        }
    }
}
