/*
 * Request carrying a launch stamp and a password. The stamp is held as a hex string and sent as 12
 * raw bytes, and the password is sent as ASCII text. SavePayload converts both properties into
 * byte arrays just before writing them. LoadPayload rebuilds both strings from the received bytes,
 * so the properties are the only state the two directions share.
 */
using System;
using NLog;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Utility.Logging;
using GalleTec.Protocols.Utility;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class DeleteLaunchStampCommand : PeripheralCommandBase
    {
        protected static readonly Logger Logger = LogHelper.GetLogger<SearchOssComponentCommand>();

        public const int OssStampLength = 12;
        private const int PasswordLenth = 8;

        public string OssStamp
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }

        private byte[] ossStamp;
        private byte[] password;
        public DeleteLaunchStampCommand() : base(CommandCode.DeleteLaunchStamp, OssStampLength + PasswordLenth)
        { }

        protected override void SavePayload(CommandWriter writer)
        {
            ossStamp = HexStringToByteArray(OssStamp, OssStampLength);
            password = Encoding.ASCII.GetBytes(Password);
            writer.Write(ossStamp);
            writer.Write(password);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            // BitConverter yields pairs such as "0A-1F", and removing the dashes gives the
            // undashed 24-digit form that HexStringToByteArray accepts again.
            OssStamp = BitConverter.ToString(reader.ReadBytes(OssStampLength)).Replace("-", "");
            Password = reader.ReadAsciiString(PasswordLenth);
        }

        /// <summary>
        /// Turns a hex string into dataSize bytes, two characters per byte, so "0A1F" with dataSize
        /// 2 gives 0x0A, 0x1F. An empty string skips parsing and returns dataSize zero bytes.
        /// </summary>
        public static byte[] HexStringToByteArray(string hexString, byte dataSize)
        {
            byte[] result = new byte[dataSize];



            if (hexString.Length != 0)
            {
                try
                {
                    // Any length other than twice dataSize is rejected before parsing, so a
                    // 12-byte stamp needs exactly 24 hex digits.
                    if (dataSize * 2 != hexString.Length)
                    {
                        throw new ErrorMessageException(String.Format(String.Format("Expected {0} but got {1}", dataSize * 2, hexString.Length), nameof(HexStringToByteArray)));
                    }

                    byte offset = 0;
                    for (var i = 0; i < hexString.Length;)
                    {
                        var part = hexString.Substring(i, 2);
                        var value = Convert.ToUInt32(part, 16);
                        result[offset] = Convert.ToByte(value);

                        i += 2;
                        offset++;
                    }

                }
                catch (ErrorMessageException ex)
                {
                    // Only ErrorMessageException is logged and rethrown here; format errors raised
                    // by Convert pass through without logging.
                    Logger.Debug("Received error {0}, HexStringToByteArray: {1}",ex.Error, ex.Message);
                    result = new byte[dataSize];
                    throw;
                }


            }

            return result;
        }
    }
}
