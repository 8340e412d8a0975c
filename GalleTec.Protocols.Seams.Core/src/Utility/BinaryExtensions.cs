/*
 * Wire helpers for a three-byte little-endian unsigned integer and for a four-byte count of whole
 * seconds since the Unix epoch.
 */
using System;
using System.IO;

namespace GalleTec.Protocols.Seams.Core.Utility
{
    internal static class BinaryExtensions
    {
        private static readonly DateTime Zero = new DateTime(1970, 1, 1);

        public static void WriteUInt24(this BinaryWriter writer, uint value)
        {
            // Low byte first, then bits 8-23 as a ushort. For example, 101001 (0x018A89) goes out
            // as 0x89, 0x8A, 0x01; bits above 23 are not written.
            writer.Write((byte) (value & 0xFF));
            writer.Write((ushort) ((value >> 8) & 0xFFFF));
        }

        public static uint ReadUInt24(this BinaryReader reader)
        {
            var lowByte = reader.ReadByte();
            var highBytes = reader.ReadUInt16() << 8;
            return (uint) (lowByte | highBytes);
        }

        public static void WriteTimestamp(this BinaryWriter writer, DateTime value)
        {
            // The cast drops fractional seconds, and times before the epoch or past the uint range
            // throw.
            var seconds = value.Subtract(Zero).TotalSeconds;
            if (seconds > uint.MaxValue || seconds < 0)
                throw new ArgumentOutOfRangeException("value");
            writer.Write((uint) seconds);
        }

        public static DateTime ReadTimestamp(this BinaryReader reader)
        {
            var unixTime = reader.ReadUInt32();
            return Zero + TimeSpan.FromSeconds(unixTime);
        }
    }
}
