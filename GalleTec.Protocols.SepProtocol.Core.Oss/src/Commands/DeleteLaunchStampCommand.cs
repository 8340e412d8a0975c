/*
 * Builds a 20-byte command payload in the base Data buffer: bytes 0 to 11 hold a stamp given as
 * hex text, and bytes from 12 on hold an ASCII password. Each property setter writes straight into
 * Data, and SavePayload sends that buffer unchanged.
 */
using System;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class DeleteLaunchStampCommand : DeviceCommand
    {
        string _password;
        string _stamp;

        const int _stampIndex = 0;
        const int _passwordIndex = 12;

        public string Password
        {
            get{ return _password; }
            // The password starts right after the stamp, so only 8 bytes are left for it; a longer
            // password makes CopyTo throw because Data is too short.
            set { _password = value; System.Text.Encoding.ASCII.GetBytes(value).CopyTo(Data, _passwordIndex); }
        }

        public string Stamp
        {
            get{ return _stamp; }
            // The stamp takes 12 bytes (the value of _passwordIndex), so it needs exactly 24 hex
            // characters; any other text writes 12 zero bytes over the stamp area.
            set { _stamp = value; HexStringToByteArray(value, _passwordIndex).CopyTo(Data, _stampIndex); }
        }

        byte[] HexStringToByteArray(string hexString, byte dataSize)
        {
            // Initialize return array with zeros
            byte[] retData = new byte[dataSize];

            if (hexString.Length != 0)
            {
                try
                {
                    if (dataSize * 2 != hexString.Length) throw new Exception();

                    byte index = 0;
                    for (int i = 0; i < hexString.Length; i += 2)
                    {
                        // Each pair of characters is one byte, so "0A" gives 10 and "FF" gives
                        // 255; a pair that is not hex throws and ends in the catch below.
                        var theByte = Convert.ToUInt32(hexString.Substring(i, 2), 16);
                        retData[index] = Convert.ToByte(theByte);
                        index += 1;
                    }
                }
                catch
                {
                    // as long as the hexString could not be fully converted, we send an array of zeros
                    retData = new byte[dataSize];
                }
            }

            return retData;
        }

        public DeleteLaunchStampCommand() : base(new byte[20])
        {
            Command = 0x07;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }
    }
}
