/*
 * Builds the request for the component job results stored on the device for one facility, sending
 * only version and facility code, with its reply matched by the GetComponentsJobsResultsResponse
 * element name.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;

    public class GetComponentsJobsResults : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "GetComponentsJobsResultsResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public GetComponentsJobsResults(int companyCode)
        {
            XData.Add(new XElement("GetComponentsJobsResults",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode)));
        }
    }
}
