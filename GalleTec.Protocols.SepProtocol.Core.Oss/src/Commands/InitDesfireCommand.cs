/*
 * Assembles the 223-byte DESFire init payload for command 0x0C in place: setters write into Data
 * at fixed offsets and SavePayload writes the whole buffer. The layout is site id at bytes 0-1 and
 * door id at 2-3, both little-endian, a 3-byte AID at 4-6, a 16-byte application key at 7-22 and a
 * UTF-8 description of up to 200 bytes from 23, which gives the 223 bytes. The string getters
 * return the last value set, not the buffer contents.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Linq;
using System.Text;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class InitDesfireCommand : DeviceCommand
    {
        private string _aid;
        private string _applicaitonKey;
        private string _description;

        private const int _sitIdIndex = 0;
        private const int _doorIdIndex = 2;
        private const int _aidIndex = 4;
        private const int _applicationKeyIndex = 7;
        private const int _descriptionIndex = 23;

        public ushort SiteId
        {
            get
            {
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

        public string Aid
        {
            get => _aid;
            set
            {
                _aid = value;
                // The AID must be exactly 6 hex digits; anything else stores three zero bytes.
                var tempAid = HexStringToByteArray(value, 3);
                tempAid.CopyTo(Data, _aidIndex);
            }
        }

        public string ApplicationKey
        {
            get => _applicaitonKey;
            set
            {
                _applicaitonKey = value;
                // The key must be exactly 32 hex digits, or 16 zero bytes are stored.
                var tempAppKey = HexStringToByteArray(value, 16);
                tempAppKey.CopyTo(Data, _applicationKeyIndex);
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                // Take(200) keeps the text inside bytes 23 to 222.
                Encoding.UTF8.GetBytes(value).Take(200).ToArray().CopyTo(this.Data, _descriptionIndex);
            }
        }

        /// <summary>
        /// Each pair of hex digits becomes one byte; a length other than twice dataSize or a
        /// non-hex pair falls back to a zeroed array of dataSize bytes.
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

        public InitDesfireCommand()
            : base(new byte[223])
        {
            Command = 0x0C;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }

    }
}
