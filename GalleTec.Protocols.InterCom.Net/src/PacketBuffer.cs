/*
 * Holds one frame in a fixed 256-byte array with each layer's header at a fixed offset: byte 0 for
 * the data link, 1 to 4 source, 5 to 8 destination, 9 version, 10 hop count, 11 transport, 12
 * session and presentation types, application data from 13, then a presentation check byte and the
 * CRC-8 last. Header setters write both the raw bytes and a 12-byte backup, and getters read the
 * backup, so header values stay readable after the raw bytes are shifted. Received frames need
 * LoadHeader before header getters are used; outgoing frames need CalculateCrc after their last
 * edit.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Utilities;
using GalleTec.Protocols.InterCom.Net.Session;

namespace GalleTec.Protocols.InterCom.Net
{
    public class PacketBuffer
    {
        public static readonly int CurrentVersion = 1;

        private const int BufferSize    = 256;

        private byte isCobsed;
        private byte netLength;

        /// <summary>
        /// Mirror of raw bytes 1 to 12, so index i here matches raw index i + 1; LoadHeader
        /// refreshes it from the raw bytes.
        /// </summary>
        private readonly byte[] headerBackup;

        private readonly byte[] rawData;

        public const int DllOffset      = 0;
        public const int DllHeaderLength= 1;
        public const int DllFooterLength= 1;
        public const int NetOffset      = 1;
        public const int NetHeaderLength= 10;
        public const int TrpOffset      = 1 + NetHeaderLength;
        public const int TrpHeaderLength= 1;
        public const int SesOffset      = TrpOffset + TrpHeaderLength;
        public const int SesHeaderLength= 1;
        /// <summary>
        /// PrsOffset equals SesOffset (12): the session type uses the high nibble and the
        /// presentation type the low nibble of that one byte.
        /// </summary>
        public const int PrsOffset      = 1 + NetHeaderLength + TrpHeaderLength;
        public const int PrsHeaderLength= 1;
        public const int PrsFooterLength= 1;
        public const int AppOffset      = 13;
        public const int HeaderSerializedLength = AppOffset;
        public const int HeaderDataOffset = AppOffset;

        private const int HeaderBackupOffset = 1;

        /// <summary>
        /// The array starts zeroed, so after the two setters only version 1 and hop count 1 are
        /// non-zero and TotalLength is 2.
        /// </summary>
        public PacketBuffer()
        {
            rawData = new byte[BufferSize];
            headerBackup = new byte[12];
            Version = CurrentVersion;
            HopCount = 1;
        }

        public byte[] RawData
        {
            get { return rawData; }
        }

        /// <summary>
        /// Only netLength is stored, and the total adds one header and one footer byte. The setter
        /// accepts 2 to 255: TotalLength 25 stores netLength 23, while 1 or 256 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int TotalLength
        {
            get { return (netLength + DllHeaderLength + DllFooterLength); }
            set
            {
                CheckCobsed();
                var netLengthValue = value - DllHeaderLength - DllFooterLength;
                if (netLengthValue < 0 || value >= BufferSize)
                {
                    throw new ArgumentOutOfRangeException();
                }
                netLength = (byte)netLengthValue;
            }
        }

        public int DllDataLength
        {
            get { return TotalLength; }
            set { TotalLength = value; }
        }

        /// <summary>
        /// Each layer length is TotalLength minus that layer's offset and the trailing footer
        /// bytes, and each setter sets TotalLength by the inverse formula.
        /// </summary>
        public int NetDataLength
        {
            get { return TotalLength - DllHeaderLength - DllFooterLength; }
            set { TotalLength = value + DllHeaderLength + DllFooterLength; }
        }

        public int TrpDataLength
        {
            get { return TotalLength - TrpOffset - DllFooterLength; }
            set { TotalLength = value + TrpOffset + DllFooterLength; }
        }

        public int SesDataLength
        {
            get { return TotalLength - SesOffset - DllFooterLength; }
            set { TotalLength = value + SesOffset + DllFooterLength; }
        }

        public int PrsDataLength
        {
            get { return TotalLength - PrsOffset - DllFooterLength; }
            set { TotalLength = value + PrsOffset + DllFooterLength; }
        }

        /// <summary>
        /// 10 application bytes give TotalLength 25: data at 13 to 22, the presentation check byte
        /// at 23 and the CRC at 24.
        /// </summary>
        public int AppDataLength
        {
            get { return TotalLength - AppOffset - PrsHeaderLength - PrsFooterLength; }
            set { TotalLength = value + AppOffset + PrsHeaderLength + PrsFooterLength; }
        }

        /// <summary>
        /// Always the last byte, at TotalLength - 1; only the setter refuses while IsCobsed is set.
        /// </summary>
        public byte Crc8
        {
            get { return rawData[TotalLength - DllFooterLength]; }
            set
            {
                CheckCobsed();
                rawData[TotalLength - DllFooterLength] = value;
            }
        }

        /// <summary>
        /// Stored as four little-endian bytes at raw offset 1 and backup offset 0; Destination does
        /// the same at raw offset 5 and backup offset 4.
        /// </summary>
        public NetworkAddress Source
        {
            get { return GetAddress(headerBackup, 0); }
            set
            {
                CheckCobsed();
                SetAddress(value, headerBackup, 0);
                SetAddress(value, rawData, NetOffset + 0);
            }
        }

        public NetworkAddress Destination
        {
            get { return GetAddress(headerBackup, 4); }
            set
            {
                CheckCobsed();
                SetAddress(value, headerBackup, 4);
                SetAddress(value, rawData, NetOffset + 4);
            }
        }

        public int Version
        {
            get { return GetHighNibble(headerBackup, 8); }
            set
            {
                CheckCobsed();
                if (value < 0 || value > 15)
                {
                    throw new ArgumentOutOfRangeException();
                }
                SetHighNibble(value, headerBackup, 8);
                SetHighNibble(value, rawData, NetOffset + 8);
            }
        }

        public int HopCount
        {
            get { return GetLowNibble(headerBackup, 9); }
            set
            {
                CheckCobsed();
                if (value < 0 || value > 15)
                {
                    throw new ArgumentOutOfRangeException();
                }
                SetLowNibble(value, headerBackup, 9);
                SetLowNibble(value, rawData, NetOffset + 9);
            }
        }

        /// <summary>
        /// Port shares the transport byte with Direction and FrameCounter: bits 0 to 2 hold the
        /// port, bit 3 the direction and the high nibble the frame counter. Backup index 10 mirrors
        /// raw TrpOffset 11.
        /// </summary>
        public int Port
        {
            get { return GetLowNibble(headerBackup, NetOffset + 9) & 0x7; }
            set
            {
                CheckCobsed();
                if (value < 0 || value > 7)
                {
                    throw new ArgumentOutOfRangeException();
                }
                // Keeps the current direction bit while replacing the port bits, so direction bit
                // 0x8 with port 5 writes nibble 0xD.
                var nibble = (int)Direction | value;
                SetLowNibble(nibble, headerBackup, NetOffset + 9);
                SetLowNibble(nibble, rawData, TrpOffset);
            }
        }

        public SessionDirection Direction
        {
            get { return (SessionDirection)(GetLowNibble(headerBackup, NetOffset + 9) & 0x8); }
            set
            {
                CheckCobsed();
                var nibble = (int)value | Port;
                SetLowNibble(nibble, headerBackup, NetOffset + 9);
                SetLowNibble(nibble, rawData, TrpOffset);
            }
        }

        public int FrameCounter
        {
            get { return GetHighNibble(headerBackup, NetOffset + 9); }
            set
            {
                CheckCobsed();
                SetHighNibble(value, headerBackup, NetOffset + 9);
                SetHighNibble(value, rawData, TrpOffset);
            }
        }

        public int SessionDataType
        {
            get { return GetHighNibble(headerBackup, TrpOffset); }
            set
            {
                CheckCobsed();
                SetHighNibble(value, headerBackup, TrpOffset);
                SetHighNibble(value, rawData, SesOffset);
            }
        }

        public int PresentationDataType
        {
            get { return GetLowNibble(headerBackup, TrpOffset); }
            set
            {
                CheckCobsed();
                SetLowNibble(value, headerBackup, TrpOffset);
                SetLowNibble(value, rawData, PrsOffset);
            }
        }

        /// <summary>
        /// Sits just before the CRC at TotalLength - 2; unlike the header getters this one reads
        /// the raw array, so it also refuses while IsCobsed is set.
        /// </summary>
        public byte PrsCheckByte
        {
            get { CheckCobsed(); return rawData[TotalLength - DllFooterLength - PrsFooterLength]; }
            set
            {
                CheckCobsed();
                rawData[TotalLength - DllFooterLength - PrsFooterLength] = value;
            }
        }

        /// <summary>
        /// While true, every header and length setter throws NotSupportedException; getters that
        /// read the backup keep working.
        /// </summary>
        public bool IsCobsed
        {
            get { return isCobsed != 0; }
            set { isCobsed = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// Sets the length first, then copies length bytes from data[offset] to raw offset 13; a
        /// length above 240 would make TotalLength 256 or more and throws before any copy.
        /// </summary>
        public static PacketBuffer CreateFromAppData(byte[] data, int offset, int length)
        {
            var buffer = new PacketBuffer
                         {
                             AppDataLength = length,
                         };
            Array.Copy(data, offset, buffer.rawData, AppOffset, length);
            return buffer;
        }

        /// <summary>
        /// Expects TotalLength to already cover the received bytes, since both the test and the
        /// shift below use it.
        /// </summary>
        public void LoadHeader()
        {
            CheckCobsed();
            // Checking whether the frame has to be upscaled to Net v1
            var index = NetHeaderLength - 1;
            // A frame whose raw byte 9 has any of its low three bits set, or whose network part is
            // exactly 8 bytes (just two addresses), gets two bytes inserted at 9: version 0 and
            // hop count 1, growing TotalLength by 2.
            if ((GetLowNibble(rawData, index) & 0x07) != 0 || NetDataLength == 8)
            {
                // Array.Copy handles the overlapping source and target correctly, so shifting the
                // tail up in place is sound.
                Array.Copy(rawData, index, rawData, index + 2, TotalLength - index);
                rawData[index++] = 0;
                rawData[index] = 1;
                TotalLength += 2;
            }
            // Runs after any insertion so the backup matches the layout every getter assumes.
            Array.Copy(rawData, HeaderBackupOffset, headerBackup, 0, headerBackup.Length);
        }

        /// <summary>
        /// Refuses versions above 1, strips the version and hop bytes again for version 0, then
        /// computes CRC-8 over the network part (raw bytes 1 to TotalLength - 2) and stores it as
        /// the last byte.
        /// </summary>
        public void CalculateCrc()
        {
            if (Version > CurrentVersion)
            {
                throw new NotSupportedException("Can't send packet with version > " + CurrentVersion);
            }

            if (Version == 0)
            {
                // Moves everything from TrpOffset down to index 9; afterwards the raw offsets no
                // longer match, but the getters still answer correctly from the backup.
                Array.Copy(rawData, TrpOffset, rawData, 9, TotalLength - TrpOffset);
                TotalLength = TotalLength - 2;
            }

            Crc8 = Utilities.Crc8.Compute(RawData, DllHeaderLength, NetDataLength);
        }

        #region Overrides of Object

        public override string ToString()
        {
            return BitConverter.ToString(RawData, 0, TotalLength);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// BitConverter.ToUInt32 reads in machine order, matching the little-endian bytes
        /// SetAddress writes when the host is little-endian.
        /// </summary>
        public static NetworkAddress GetAddress(byte[] buffer, int offset)
        {
            return new NetworkAddress(BitConverter.ToUInt32(buffer, offset));
        }

        /// <summary>
        /// Writes only the low 32 bits, least significant first; higher address bits (see
        /// IsBleAddress) are not stored in the frame.
        /// </summary>
        public static void SetAddress(NetworkAddress address, byte[] buffer, int offset)
        {
            buffer[offset++] = (byte)(address.Value & 0xFF);
            buffer[offset++] = (byte)((address.Value >> 8) & 0xFF);
            buffer[offset++] = (byte)((address.Value >> 16) & 0xFF);
            buffer[offset++] = (byte)((address.Value >> 24) & 0xFF);
        }

        private static int GetLowNibble(byte[] buffer, int offset)
        {
            return buffer[offset] & 0x0F;
        }

        /// <summary>
        /// Accepts only 0 to 15 and keeps the other nibble intact; SetHighNibble does the same for
        /// the upper half.
        /// </summary>
        private static void SetLowNibble(int value, byte[] buffer, int offset)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException();
            }
            buffer[offset] = (byte)((buffer[offset] & 0xF0) | value);
        }

        private static int GetHighNibble(byte[] buffer, int offset)
        {
            return (buffer[offset] & 0xF0) >> 4;
        }

        private static void SetHighNibble(int value, byte[] buffer, int offset)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException();
            }
            buffer[offset] = (byte)((buffer[offset] & 0x0F) | (value << 4));
        }

        private void CheckCobsed()
        {
            if (IsCobsed)
            {
                throw new NotSupportedException("Can't access a COBSed buffer");
            }
        }

        #endregion
    }
}
