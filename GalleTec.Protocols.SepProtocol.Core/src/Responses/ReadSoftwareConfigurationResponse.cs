/*
 * Packs a software configuration and a multi-lock flag into one byte: the configuration in the low
 * bits and the flag in bit 7. The constructor writes this packing and the getters unpack it.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadSoftwareConfigurationResponse : DeviceResponse {
        private const int _configurationIndex = 0;

        public ReadSoftwareConfigurationResponse() : base(DeviceCommandResponseCode.ReadSoftwareConfiguration, new byte[_configurationIndex + 1]) {
        }

        public ReadSoftwareConfigurationResponse(SoftwareConfigurationType configuration, SeLockMulti seLockMulti) : base(DeviceCommandResponseCode.ReadSoftwareConfiguration, new byte[_configurationIndex + 1]) {
            // The flag cast binds before the shift, so configuration 2 with flag 1 gives 2 | 128 =
            // 130.
            Data[_configurationIndex] = (byte)((byte)configuration | (byte)seLockMulti << 7);
        }

        /// <summary>
        /// Only the two bits starting at bit 0 are taken, so configuration values must fit in two
        /// bits to round-trip.
        /// </summary>
        public SoftwareConfigurationType Configuration {
            get { return (SoftwareConfigurationType)BitCopy.GetBits(Data[_configurationIndex], 0, 2); }
        }
        /// <summary>
        /// Reads bit 7 alone, matching the constructor's shift.
        /// </summary>
        public SeLockMulti seLockMulti {
            get { return (SeLockMulti)BitCopy.GetBitToUShort(Data[_configurationIndex], 7); }
        }
    }
}
