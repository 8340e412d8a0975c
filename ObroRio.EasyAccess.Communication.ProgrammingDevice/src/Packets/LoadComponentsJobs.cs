/*
 * Builds a request that loads a batch of component jobs for one facility and plan onto the device.
 * Each AddComponentJob call appends one ComponentJob element with its commands and adds one to
 * NumberOfJobs. The overload taking command objects also returns the commands as a CommandList XML
 * string, and the string overload accepts that same form, so one command list can be reused. The
 * device answers with a Response whose sub-element name is LoadComponentsJobs.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.Job.ComponentCommands;

    public class LoadComponentsJobs : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "Response"; }
        }

        public override string ResponseSubElement
        {
            get { return "LoadComponentsJobs"; }
        }

        /// <summary>
        /// Counts calls to both AddComponentJob overloads. It is not read from the XML, so it
        /// matches the packet only when jobs are added through these methods.
        /// </summary>
        public int NumberOfJobs { get; private set; }

        public LoadComponentsJobs(int companyCode, string planNumber, string planName)
        {
            XData.Add(new XElement("LoadComponentsJobs",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode),
                new XAttribute("FacilityNumber", planNumber),
                new XAttribute("ObjectName", planName)));
        }

        public string AddComponentJob(int jobId, int jobNumber, int cylinderCode, string doorNumber, string roomName, IEnumerable<ComponentCommand> commands, bool ignoreJobNumber = false)
        {
            NumberOfJobs++;

            // ConsiderNumber is the inverse of ignoreJobNumber, so a default call sends true and
            // ignoreJobNumber true sends false.
            XElement jobElement = new XElement("ComponentJob",
                new XAttribute("Id", jobId),
                new XAttribute("Number", jobNumber),
                new XAttribute("Component", cylinderCode),
                new XAttribute("ConsiderNumber", !ignoreJobNumber),
                new XAttribute("DoorDesignation", doorNumber),
                new XAttribute("RoomDesignation", roomName));

            // The job element is attached before its commands are added. Because it is the same
            // object, the commands added afterwards still appear in the packet.
            XData.Root.Add(jobElement);

            var sb = new StringBuilder("<CommandList>");
            foreach (ComponentCommand cmd in commands)
            {
                var element = new XElement("ComponentCommand",
                    new XAttribute("Command", cmd.OpCode))
                    {
                        Value = cmd.Data
                    };

                jobElement.Add(element);
                sb.Append(element);
            }

            sb.Append("</CommandList>");

            return sb.ToString();
        }

        public void AddComponentJob(int jobId, int jobNumber, int cylinderCode, string doorNumber, string roomName, string xmlCommands, bool ignoreJobNumber = false)
        {
            NumberOfJobs++;

            XElement jobElement = new XElement("ComponentJob",
                new XAttribute("Id", jobId),
                new XAttribute("Number", jobNumber),
                new XAttribute("Component", cylinderCode),
                new XAttribute("ConsiderNumber", !ignoreJobNumber),
                new XAttribute("DoorDesignation", doorNumber),
                new XAttribute("RoomDesignation", roomName));

            // Only ComponentCommand children of the parsed root are taken, and malformed XML
            // throws from XElement.Parse.
            XElement commandsElement = XElement.Parse(xmlCommands);
            foreach (XElement element in commandsElement.Elements("ComponentCommand"))
            {
                jobElement.Add(element);
            }

            XData.Root.Add(jobElement);
        }
    }
}
