/*
 * Identification reply holding a firmware version, a LegicOSInfo block, a build revision, a build
 * type and a build date, each a fixed-width field read and written in the same order.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadIdentificationResponse : PeripheralResponseBase
    {
        private const int FirmwareVersionLength = 8;
        private const int LegicOsVersionLength = 10;
        private const int BuildRevisionLength = 12;
        private const int BuildTypeLength = 8;
        private const int BuildDateLength = 20;
        /// <summary>
        /// 8 + 10 + 12 + 8 + 20 = 58 field bytes, plus one for the command code as counted in
        /// ReadFatalHistoryResponse.
        /// </summary>
        private const int TotalLength = 59;

        public ReadIdentificationResponse() :
            base(CommandCode.ReadIdentification, TotalLength)
        {
        }

        public string FirmwareVersion { get; set; }
        public LegicOSInfo LegicOsInfo { get; set; }
        public string BuildRevision { get; set; }
        public string BuildType { get; set; }
        public string BuildDate { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.FirmwareVersion = reader.ReadAsciiString(FirmwareVersionLength);
            // CommandReader's own ReadLegicOsInfo parses this block; the fields after it are only
            // read correctly if it leaves the reader at the start of the build revision.
            this.LegicOsInfo = reader.ReadLegicOsInfo();
            this.BuildRevision = reader.ReadAsciiString(BuildRevisionLength);
            this.BuildType = reader.ReadAsciiString(BuildTypeLength);
            this.BuildDate = reader.ReadAsciiString(BuildDateLength);
        }

        /// <summary>
        /// The write order must match the read order in LoadPayload; change one only together with
        /// the other.
        /// </summary>
        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.FirmwareVersion, FirmwareVersionLength);
            writer.Write(this.LegicOsInfo);
            writer.Write(this.BuildRevision, BuildRevisionLength);
            writer.Write(this.BuildType, BuildTypeLength);
            writer.Write(this.BuildDate, BuildDateLength);
        }
    }
}
