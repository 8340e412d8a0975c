/*
 * Builds a request that loads a batch of medium jobs for one facility and plan onto the device,
 * each job naming a user and user group. Each AddMediumJob call appends one MediumJob element with
 * its commands and adds one to NumberOfJobs. The object overload returns the commands as a
 * CommandList string, which the string overload accepts for reuse. The device answers with a
 * Response whose sub-element name is LoadMediaJobs.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.Job.MediumCommands;

    public class LoadMediaJobs : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "Response"; }
        }

        public override string ResponseSubElement
        {
            get { return "LoadMediaJobs"; }
        }

        /// <summary>
        /// Counts calls to both AddMediumJob overloads. It is not read from the XML, so it matches
        /// the packet only when jobs are added through these methods.
        /// </summary>
        public int NumberOfJobs { get; private set; }

        public LoadMediaJobs(int companyCode, string planNumber, string planName)
        {
            XData.Add(new XElement("LoadMediaJobs",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode),
                new XAttribute("FacilityNumber", planNumber),
                new XAttribute("ObjectName", planName)));
        }

        public string AddMediumJob(int jobId, int jobNumber, int mediumCode, string user, string userGroup, IEnumerable<MediumCommand> commands, bool ignoreJobNumber = false)
        {
            NumberOfJobs++;

            // ConsiderNumber is the inverse of ignoreJobNumber, so it is true unless the caller
            // passes ignoreJobNumber as true.
            XElement jobElement = new XElement("MediumJob",
                new XAttribute("Id", jobId),
                new XAttribute("Number", jobNumber),
                new XAttribute("Medium", mediumCode),
                new XAttribute("ConsiderNumber", !ignoreJobNumber),
                new XAttribute("User", user),
                new XAttribute("UserGroup", userGroup));

            XData.Root.Add(jobElement);

            var sb = new StringBuilder("<CommandList>");
            foreach (MediumCommand cmd in commands)
            {
                XElement element = new XElement("MediumCommand",
                    new XAttribute("Command", cmd.OpCode))
                    {
                        Value = cmd.Data
                    };

                jobElement.Add(element);
                // Appends the element's XML text, which the string overload can later parse back
                // into MediumCommand elements.
                sb.Append(element.ToString());
            }

            sb.Append("</CommandList>");

            return sb.ToString();
        }

        public void AddMediumJob(int jobId, int jobNumber, int mediumCode, string user, string userGroup, string xmlCommands, bool ignoreJobNumber = false)
        {
            NumberOfJobs++;

            XElement jobElement = new XElement("MediumJob",
                new XAttribute("Id", jobId),
                new XAttribute("Number", jobNumber),
                new XAttribute("Medium", mediumCode),
                new XAttribute("ConsiderNumber", !ignoreJobNumber),
                new XAttribute("User", user),
                new XAttribute("UserGroup", userGroup));

            // Only MediumCommand children of the parsed root are taken, and malformed XML throws
            // from XElement.Parse.
            XElement commandsElement = XElement.Parse(xmlCommands);
            foreach (XElement element in commandsElement.Elements("MediumCommand"))
            {
                jobElement.Add(element);
            }

            XData.Root.Add(jobElement);
        }
    }
}
