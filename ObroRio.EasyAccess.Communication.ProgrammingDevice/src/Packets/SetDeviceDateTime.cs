/*
 * Builds the request that sets the device clock; XAttribute writes the DateTime in XML date
 * format, and the device answers with a Response whose sub-element name is SetDeviceDateTime.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;

    public class SetDeviceDateTime : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "Response"; }
        }

        public override string ResponseSubElement
        {
            get { return "SetDeviceDateTime"; }
        }

        public SetDeviceDateTime(DateTime dateTime)
        {
            XData.Add(new XElement("SetDeviceDateTime",
                new XAttribute("Version", VersionNumber),
                new XAttribute("DateTime", dateTime)));
        }
    }
}
