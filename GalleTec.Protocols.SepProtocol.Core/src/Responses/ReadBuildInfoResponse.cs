/*
 * Builds and parses a 48-byte build-info reply made of four fixed-width ASCII fields laid end to
 * end: firmware version (8 bytes), build revision (12), build type (8) and build date (20). The
 * constructor writes each string into its slot, and the getters read the slots back.
 */
using System;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadBuildInfoResponse : DeviceResponse
    {
        private const int FirmwareVersionIndex = 0;
        private const int FirmwareVersionLength = 8;
        private const int BuildRevisionIndex = 8;
        private const int BuildRevisionLength = 12;
        private const int BuildTypeIndex = 20;
        private const int BuildTypeLength = 8;
        private const int BuildDateIndex = 28;
        private const int BuildDateLength = 20;
        /// <summary>
        /// Sum of the four field widths: 8 + 12 + 8 + 20.
        /// </summary>
        private const int TotalLength = 48;

        public ReadBuildInfoResponse()
          : base(DeviceCommandResponseCode.ReadBuildInfo, new byte[TotalLength])
        {
        }

        public ReadBuildInfoResponse(
          string firmwareVersion,
          string buildRevision,
          string buildType,
          string buildDate)
          : base(DeviceCommandResponseCode.ReadBuildInfo, new byte[TotalLength])
        {
            this.SetString(firmwareVersion, FirmwareVersionIndex, FirmwareVersionLength);
            this.SetString(buildRevision, BuildRevisionIndex, BuildRevisionLength);
            this.SetString(buildType, BuildTypeIndex, BuildTypeLength);
            this.SetString(buildDate, BuildDateIndex, BuildDateLength);
        }

        public string FirmwareVersion => this.GetString(FirmwareVersionIndex, FirmwareVersionLength);

        public string BuildRevision => this.GetString(BuildRevisionIndex, BuildRevisionLength);

        public string BuildType => this.GetString(BuildTypeIndex, BuildTypeLength);

        public string BuildDate => this.GetString(BuildDateIndex, BuildDateLength);

        /// <summary>
        /// Trailing spaces and NULs count as padding and are trimmed, so "1.2.3" stored in the
        /// 8-byte version slot reads back as "1.2.3".
        /// </summary>
        private string GetString(int index, int length) => Encoding.ASCII.GetString(this.Data, index, length).TrimEnd(' ', char.MinValue);

        /// <summary>
        /// A value longer than its field is cut to fit. A shorter one leaves the rest of the slot
        /// at zero. Characters outside ASCII are written as '?'.
        /// </summary>
        private void SetString(string value, int index, int length) => Encoding.ASCII.GetBytes(value, 0, Math.Min(value.Length, length), this.Data, index);
    }
}
