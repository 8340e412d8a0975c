/*
 * Assembles the 217-byte init payload for command 0x01 in place: each property setter writes
 * straight into Data at a fixed offset, and SavePayload writes the whole buffer. The layout is
 * site id at bytes 0-1, door id at 2-3, stamp length at 4, a 12-byte stamp at 5-16 and a UTF-8
 * description of up to 200 bytes from 17, so 17 plus 200 gives the 217 bytes. The Stamp and
 * Description getters return the last string set, not what the buffer holds.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Linq;
using System.Text;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class InitCommand : DeviceCommand
    {
        private string _stamp;
        private string _description;

        private const int _sitIdIndex = 0;
        private const int _doorIdIndex = 2;
        private const int _stampLengthIndex = 4;
        private const int _stampIndex = 5;
        private const int _descriptionIndex = 17;

        public ushort SiteId
        {
            get
            {
                // Little-endian, so a site id of 0x1234 sits in Data as 34 12.
                return EndianBitConverter.Little.ToUInt16(Data, _sitIdIndex);
            }
            set => EndianBitConverter.Little.CopyBytes(value, Data, _sitIdIndex);
        }

        public ushort DoorId
        {
            get
            {
                return EndianBitConverter.Little.ToUInt16(Data, _doorIdIndex);
            }
            set => EndianBitConverter.Little.CopyBytes(value, Data, _doorIdIndex);
        }

        public byte StampLength
        {
            get { return Data[_stampLengthIndex]; }
            set { Data[_stampLengthIndex] = value; }
        }

        public string Stamp
        {
            get => _stamp;
            set
            {
                // StampLength is not derived from the stamp; callers set it separately.
                _stamp = value;
                var tempStamp = HexStringToByteArray(value, 12);
                tempStamp.CopyTo(Data, _stampIndex);
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                Encoding.UTF8.GetBytes(value).Take(200).ToArray().CopyTo(this.Data, _descriptionIndex);
            }
        }

        /// <summary>
        /// Turns a hex string into exactly dataSize bytes, each pair of digits such as "A5"
        /// becoming one byte 0xA5; a length other than twice dataSize or a non-hex pair yields all
        /// zeros, and an empty string returns zeros without parsing.
        /// </summary>
        private byte[] HexStringToByteArray(string hexString, byte dataSize)
        {
            var bytes = new byte[dataSize];

            if (hexString.Length > 0)
            {
                try
                {
                    if (dataSize * 2 != hexString.Length) throw new Exception();
                    byte j = 0;
                    for (int i = 0; i < hexString.Length; i += 2)
                    {
                        var value = Convert.ToUInt32(hexString.Substring(i, 2), 16);
                        bytes[j] = Convert.ToByte(value);

                        j++;
                    }
                }
                catch
                {
                    bytes = new byte[dataSize];
                }
            }

            return bytes;
        }

        public InitCommand()
            : base(new byte[217])
        {
            Command = 0x01;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }

    }
}
