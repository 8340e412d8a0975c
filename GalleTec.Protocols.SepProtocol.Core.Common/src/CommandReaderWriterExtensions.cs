/*
 * Extension methods that decode fixed-layout LEGIC OS information replies from a CommandReader
 * into data objects, each call consuming ten bytes in a set order. The enum casts do not check the
 * byte, so an unlisted code is kept as its plain number.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;


namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams
{
    public static class CommandReaderWriterExtensions
    {


        /// <summary>
        /// The bootloader version arrives low byte first, and the last four bytes fill Firmware.
        /// </summary>
        public static LegicOSInfo ReadLegicOsInfo(this CommandReader reader)
        {
            return new LegicOSInfo()
            {
                ProductType = (ProductType)reader.ReadByte(),
                HardwareIdentification = (HardwareIdentification)reader.ReadByte(),
                ApplicationCircuitVersion = (LegicOSInfoCircuitVersion)reader.ReadByte(),
                BootloaderVersionLSB = reader.ReadByte(),
                BootloaderVersionMSB = reader.ReadByte(),
                ApplicationType = (LegicOSType)reader.ReadByte(),
                Firmware = reader.ReadBytes(4)
            };
        }

        /// <summary>
        /// Reads two id bytes, then four bytes of current OS version and four of minimum OS
        /// version.
        /// </summary>
        public static LegicSM6xOSInfo ReadLegicSM6xOsInfo(this CommandReader reader)
        {
            return new LegicSM6xOSInfo()
            {
                HardwareProductId = (ProductType)reader.ReadByte(),
                OsProductId = (LegicOSType)reader.ReadByte(),
                OsVersion = reader.ReadBytes(4),
                MinOsVersion = reader.ReadBytes(4)
            };
        }
    }
}
