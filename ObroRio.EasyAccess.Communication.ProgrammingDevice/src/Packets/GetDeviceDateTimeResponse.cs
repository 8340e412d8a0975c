/*
 * Reads the device clock from the reply's DateTime attribute. Parse must run first, and an
 * attribute that is missing or not in XML date format throws.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;

    public class GetDeviceDateTimeResponse : PacketBaseRx, IPacketParser
    {
        public int Version { get; private set; }

        public DateTime Time { get; private set; }

        public GetDeviceDateTimeResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");
            Time = (DateTime)XData.Attribute("DateTime");
        }
    }
}
