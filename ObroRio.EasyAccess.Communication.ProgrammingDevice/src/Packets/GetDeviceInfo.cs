/*
 * Builds the device-information request, sending the version and the facility code as
 * CurrentFacility, with its reply matched by the GetDeviceInfoResponse element name.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System.Xml.Linq;

    public class GetDeviceInfo : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "GetDeviceInfoResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public GetDeviceInfo(int companyCode)
        {
            XData.Add(new XElement("GetDeviceInfo",
                new XAttribute("Version", VersionNumber),
                new XAttribute("CurrentFacility", companyCode)));
        }
    }
}
