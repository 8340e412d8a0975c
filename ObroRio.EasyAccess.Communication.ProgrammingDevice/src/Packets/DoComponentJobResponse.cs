/*
 * Parses the device's reply to a direct component job into one JobResult, with one command result
 * per ComponentCommandResult element in document order. Parse must run before Version or JobResult
 * is read.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;
    using ObroRio.EasyAccess.Communication.Job.CommandResponses;
    using ObroRio.EasyAccess.Communication.Job.JobErrors;

    public class DoComponentJobResponse : PacketBaseRx
    {
        public int Version { get; private set; }

        public JobResult JobResult { get; private set; }

        public DoComponentJobResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");
            bool result = (bool)XData.Attribute("Result");

            // The reply has no id, number, source or component, so these are set to 0 and empty.
            // The timestamp is the local time at which Parse runs.
            JobResult = new JobResult(0, 0, String.Empty, 0, DateTime.Now, result);
            foreach (XElement commandResultElement in XData.Elements("ComponentCommandResult"))
            {
                int commandResponse = (int)commandResultElement.Attribute("Response");
                JobResult.AddCommandResult((byte)commandResponse, commandResultElement.Value);
            }
        }
    }
}
