/*
 * Parses the device-information reply. Firmware, serial number and synchronisation flag come from
 * the root's attributes, and the memory figures come from its MemoryInfo child. Parse must run
 * before any property is read.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;

    public class GetDeviceInfoResponse : PacketBaseRx
    {
        public int Version { get; private set; }

        public string FirmwareVersion { get; private set; }

        public string SerialNumber { get; private set; }

        public bool IsSynchronized { get; private set; }

        public int InstalledRam { get; private set; }

        public long InstalledMemory { get; private set; }

        public long UsedByAllFacilities { get; private set; }

        public long UsedByCurrentFacility { get; private set; }

        public GetDeviceInfoResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");
            FirmwareVersion = (string)XData.Attribute("FirmwareVersion");
            SerialNumber = (string)XData.Attribute("SerialNumber");
            IsSynchronized = (bool)XData.Attribute("IsSynchronized");
            // MemoryInfo is required, since without it the following reads throw
            // NullReferenceException. InstalledRAM is read as int, while the other three sizes are
            // read as long.
            XElement memoryInfoElement = XData.Element("MemoryInfo");
            InstalledRam = (int)memoryInfoElement.Attribute("InstalledRAM");
            InstalledMemory = (long)memoryInfoElement.Attribute("InstalledMemory");
            UsedByAllFacilities = (long)memoryInfoElement.Attribute("UsedByAllFacilities");
            UsedByCurrentFacility = (long)memoryInfoElement.Attribute("UsedByCurrentFacility");
        }
    }
}
