/*
 * Builds the request for the medium events stored on the device for one facility, sending only
 * version and facility code, with its reply matched by the GetMediaEventsResponse element name.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;

    public class GetMediaEvents : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "GetMediaEventsResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public GetMediaEvents(int companyCode)
        {
            XData.Add(new XElement("GetMediaEvents",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode)));
        }
    }
}
