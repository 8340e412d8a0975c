/*
 * Reads 16 raw info bytes and exposes them twice, as a hex string and as a parsed LegicSM6xOSInfo;
 * nothing is written back.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadLegicInfoResponse : PeripheralResponseBase
    {
        // The complete raw info is 16 byte in length
        private const int LegicInfoLength = 16;

        /// <summary>
        /// The extra 1 covers the command code byte ahead of the 16 info bytes.
        /// </summary>
        public ReadLegicInfoResponse() :
            base(CommandCode.ReadLegicInfo, LegicInfoLength + 1)
        {
        }

        public string VersionInfo { get; set; }
        public LegicSM6xOSInfo LegicOsInfo { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            var rawInfo = reader.ReadBytes(LegicInfoLength);
            this.VersionInfo = System.BitConverter.ToString(rawInfo).Replace("-", "");

            // A second reader over rawInfo parses the OS info from its first byte. The main reader
            // therefore moves on by only 16 bytes, and VersionInfo keeps all 32 hex digits.
            var readerLegicOs = new CommandReader(rawInfo);

            this.LegicOsInfo = readerLegicOs.ReadLegicSM6xOsInfo();
        }

        protected override void SavePayload(CommandWriter writer) { }
    }
}
