/*
 * Turns the device's list of component job results into JobResult objects, one per
 * ComponentJobResult element. Each JobResult gets its command results attached in document order.
 * Parse must run before JobResults is read, and a reply without result elements gives an empty
 * list.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;
    using ObroRio.EasyAccess.Communication.Job.CommandResponses;
    using ObroRio.EasyAccess.Communication.Job.JobErrors;

    public class GetComponentsJobsResultsResponse : PacketBaseRx, IPacketParser
    {
        public int Version { get; private set; }

        public IList<JobResult> JobResults { get; private set; }

        public GetComponentsJobsResultsResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");

            JobResults = new List<JobResult>();

            // Id, Number, Component, TimeStamp and Result are required, because the int, DateTime
            // and bool casts throw on a missing attribute. A missing Source becomes null.
            foreach (XElement jobResultElement in XData.Elements("ComponentJobResult"))
            {
                int id = (int)jobResultElement.Attribute("Id");
                int jobNumber = (int)jobResultElement.Attribute("Number");
                string source = (string)jobResultElement.Attribute("Source");
                int cylinderCode = (int)jobResultElement.Attribute("Component");
                DateTime timestamp = (DateTime)jobResultElement.Attribute("TimeStamp");
                bool result = (bool)jobResultElement.Attribute("Result");

                JobResult jobResult = new JobResult(id, jobNumber, source, cylinderCode, timestamp, result);
                foreach (XElement commandResultElement in jobResultElement.Elements("ComponentCommandResult"))
                {
                    int commandResponse = (int)commandResultElement.Attribute("Response");
                    jobResult.AddCommandResult((byte)commandResponse, commandResultElement.Value);
                }

                JobResults.Add(jobResult);
            }
        }
    }
}
