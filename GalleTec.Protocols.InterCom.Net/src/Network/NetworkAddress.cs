/*
 * Wraps a node address in a 64-bit value, with protocol constants in the range 0x00 to 0xFF,
 * classification helpers, parsing from hex text or a decimal serial number, and a colon-separated
 * hex ToString. PacketBuffer stores addresses as Size (four) bytes. Being a struct,
 * default(NetworkAddress) holds zero and so equals None.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GalleTec.Protocols.InterCom.Net.Network
{
    public struct NetworkAddress
    {
        /// <summary>
        /// Every constant lies in 0x00 to 0xFF, so each reports IsSpecialAddress; only LocalLink1
        /// and LocalLink2 also report IsLocalLink.
        /// </summary>
        public static readonly NetworkAddress
            None                    = new NetworkAddress(0x00000000),

            LocalLink1              = new NetworkAddress(0x00000001),
            LocalLink2              = new NetworkAddress(0x00000002),

            DiscoveryRequest        = new NetworkAddress(0x00000010),
            DiscoveryResponse       = new NetworkAddress(0x00000011),

            SilentRequest           = new NetworkAddress(0x00000020),
            SilentResponse          = new NetworkAddress(0x00000020),
            UnsilentRequest         = new NetworkAddress(0x00000021),
            UnsilentResponse        = new NetworkAddress(0x00000021),

            RoutingTableRequest     = new NetworkAddress(0x00000030),
            RoutingTableResponse    = new NetworkAddress(0x00000031),

            Broadcast               = new NetworkAddress(0x000000FF);

        public const int Size = 4;

        private readonly ulong value;

        private static readonly Regex NonHexDigits = new Regex("[^0-9A-F]", RegexOptions.IgnoreCase);

        public NetworkAddress(ulong value)
        {
            this.value = value;
        }

        #region Properties

        public ulong Value { get { return value; } }

        /// <summary>
        /// True only for 0x01 to 0x0F: all bits above the low nibble must be clear, and zero is
        /// excluded.
        /// </summary>
        public bool IsLocalLink { get { return ((Value & 0xFFFFFFFFFFFFFFF0) == 0) && (Value != 0); } }

        public bool IsSpecialAddress { get { return (Value & 0xFFFFFFFFFFFFFF00) == 0; } }

        #endregion

        #region Parsing & Conversions

        /// <summary>
        /// Strips every non-hex character first, so ToString output such as
        /// &lt;00:00:12:34:56:78&gt; parses back to 0x12345678; text left with no hex digits throws
        /// FormatException.
        /// </summary>
        public static NetworkAddress Parse(string value)
        {
            value = NonHexDigits.Replace(value, string.Empty);
            return new NetworkAddress(ulong.Parse(value, NumberStyles.HexNumber));
        }

        /// <summary>
        /// Reads the serial as a decimal number, and null, empty or unparsable text counts as 0;
        /// "123456" gives 0x1E240, while "42" is below 0x100 and is replaced.
        /// </summary>
        public static NetworkAddress FromSerialNumber(string serialNumber)
        {
            ulong serialValue = 0;
            if (!string.IsNullOrEmpty(serialNumber))
            {
                try
                {
                    serialValue = ulong.Parse(serialNumber);
                }
                catch
                {
                    serialValue = 0;
                }
            }

            // The address must be above the special address range - otherwise there 
            // would be a danger of an address conflict on the network.
            if (serialValue < 0x100)
            {
                // Random.Next excludes its upper bound, so the replacement lies between 0x100 and
                // int.MaxValue - 1 and is not repeatable between calls.
                serialValue = (uint) (new Random()).Next(0x100, int.MaxValue);
            }
            return new NetworkAddress(serialValue);
        }

        #endregion

        #region Overrides of ValueType

        /// <summary>
        /// BitConverter uses machine byte order, so on a little-endian host bytes[0] is the lowest
        /// byte and the six low bytes print most significant first; the top two bytes are never
        /// shown.
        /// </summary>
        public override string ToString()
        {
            var bytes = BitConverter.GetBytes(Value);
            return string.Format("<{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}>", bytes[5], bytes[4], bytes[3], bytes[2],
                                 bytes[1], bytes[0]);
        }

        #endregion

        public bool IsBleAddress
        {
            get { return (this.Value >> 32) != 0; }
        }

    }
}
