/*
 * Turns the device's list of medium job results into JobResult objects, one per MediumJobResult
 * element, each carrying the results of its MediumCommandResult children in document order. The
 * fourth JobResult argument here is the medium code, where the component results reader passes the
 * component code. Parse must run first, and a reply without result elements gives an empty list.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.Job.CommandResponses;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

    public class GetMediaJobsResultsResponse : PacketBaseRx, IPacketParser
    {
        public int Version { get; private set; }

        public IList<JobResult> JobResults { get; private set; }

        public GetMediaJobsResultsResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");

            JobResults = new List<JobResult>();
            foreach (XElement jobResultElement in XData.Elements("MediumJobResult"))
            {
                // Id, Number, Medium, TimeStamp and Result must be present, because their casts
                // throw on a missing attribute. A missing Source becomes null.
                int id = (int)jobResultElement.Attribute("Id");
                int jobNumber = (int)jobResultElement.Attribute("Number");
                string source = (string)jobResultElement.Attribute("Source");
                int mediumCode = (int)jobResultElement.Attribute("Medium");
                DateTime timestamp = (DateTime)jobResultElement.Attribute("TimeStamp");
                bool result = (bool)jobResultElement.Attribute("Result");

                JobResult jobResult = new JobResult(id, jobNumber, source, mediumCode, timestamp, result);
                foreach (XElement commandResultElement in jobResultElement.Elements("MediumCommandResult"))
                {
                    int commandResponse = (int)commandResultElement.Attribute("Response");
                    jobResult.AddCommandResult((byte)commandResponse, commandResultElement.Value);
                }

                JobResults.Add(jobResult);
            }
        }
    }
}
