/*
 * Builds the request for the medium job results stored on the device for one facility, sending
 * only version and facility code, with its reply matched by the GetMediaJobsResultsResponse
 * element name.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;
    using ObroRio.EasyAccess.Communication.Job.MediumCommands;

    public class GetMediaJobsResults : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "GetMediaJobsResultsResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public GetMediaJobsResults(int companyCode)
        {
            XData.Add(new XElement("GetMediaJobsResults",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode)));
        }
    }
}
