/*
 * Reads four fixed-width ASCII fields in order: firmware version, revision, type and date, of 8,
 * 12, 8 and 20 bytes, 48 bytes in all.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadBuildInfoResponse : DeviceResponse
    {
        public ReadBuildInfoResponse()
        {
        }

        public string FirmwareVersion { get; private set; }

        public string BuildRevision { get; private set; }

        public string BuildType { get; private set; }

        public string BuildDate { get; private set; }

        /// <summary>
        /// The fields sit back to back, so changing one width shifts every field after it.
        /// </summary>
        internal override void LoadPayload(CommandReader reader)
        {
            FirmwareVersion = reader.ReadAsciiString(8);
            BuildRevision = reader.ReadAsciiString(12);
            BuildType = reader.ReadAsciiString(8);
            BuildDate = reader.ReadAsciiString(20);
        }
    }
}
