/*
 * Parses the device's reply to a direct medium job into one JobResult, with one command result per
 * MediumCommandResult element in document order. Parse must run before the properties are read.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;
    using ObroRio.EasyAccess.Communication.Job.CommandResponses;

    public class DoMediumJobResponse : PacketBaseRx
    {
        public int Version { get; private set; }

        public JobResult JobResult { get; private set; }

        public DoMediumJobResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");
            bool result = (bool)XData.Attribute("Result");

            // Only the overall Result comes from the reply. Id, number and medium are 0, source is
            // empty, and the timestamp is the local parse time.
            JobResult = new JobResult(0, 0, String.Empty, 0, DateTime.Now, result);
            foreach (XElement commandResultElement in XData.Elements("MediumCommandResult"))
            {
                int commandResponse = (int)commandResultElement.Attribute("Response");
                JobResult.AddCommandResult((byte)commandResponse, commandResultElement.Value);
            }
        }
    }
}
