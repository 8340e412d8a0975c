/*
 * Builds the parameterless request for the device clock, holding only the version attribute, with
 * its reply matched by the GetDeviceDateTimeResponse element name.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;

    public class GetDeviceDateTime : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "GetDeviceDateTimeResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public GetDeviceDateTime()
        {
            XData.Add(new XElement("GetDeviceDateTime",
                new XAttribute("Version", VersionNumber)));
        }
    }
}
