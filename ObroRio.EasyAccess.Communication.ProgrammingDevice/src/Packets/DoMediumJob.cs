/*
 * Builds a request that runs one job directly on a single medium, using MediumCommand children
 * under the DoMediumJob root. Commands come either from command objects, in which case they are
 * also returned as a CommandList XML string, or from such a string. This lets a command list built
 * once be replayed into a later packet. CommandCodes reads back the first decoded byte of each
 * command's text.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.Job;
    using ObroRio.EasyAccess.Communication.Job.SepCommands;

    public class DoMediumJob : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "DoMediumJobResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public IList<byte> CommandCodes
        {
            get
            {
                var commandCodes = new List<byte>();
                foreach (XElement element in XData.Root.Elements("MediumCommand"))
                {
                    // The code comes from the base64-decoded element text, not from the Command
                    // attribute. Text that is not base64 throws FormatException, and empty text
                    // throws IndexOutOfRangeException.
                    commandCodes.Add(Convert.FromBase64String(element.Value)[0]);
                }

                return commandCodes;
            }
        }

        public DoMediumJob(int companyCode, int mediumCode)
        {
            XData.Add(new XElement("DoMediumJob",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode),
                new XAttribute("Medium", mediumCode)));
        }

        /// <summary>
        /// Each element is added to the packet and its XML text is appended to the result. For
        /// example, two commands give &lt;CommandList&gt;, both MediumCommand elements, then
        /// &lt;/CommandList&gt;.
        /// </summary>
        public string AddMediumCommands(IEnumerable<IJobCommand> commands)
        {
            var sb = new StringBuilder("<CommandList>");
            foreach (IJobCommand command in commands)
            {
                XElement element = new XElement("MediumCommand",
                    new XAttribute("Command", command.OpCode))
                    {
                        Value = command.Data
                    };

                XData.Root.Add(element);
                sb.Append(element);
            }

            sb.Append("</CommandList>");

            return sb.ToString();
        }

        /// <summary>
        /// Expects the string form returned by the other overload. Only MediumCommand children of
        /// its root are added, and malformed XML throws from XElement.Parse.
        /// </summary>
        public void AddMediumCommands(string xmlCommands)
        {
            XElement commandsElement = XElement.Parse(xmlCommands);
            foreach (XElement c in commandsElement.Elements("MediumCommand"))
            {
                XData.Root.Add(c);
            }
        }

        public void AddSepCommand(SepCommand sepCommand)
        {
            XData.Root.Add(new XElement("MediumCommand",
                new XAttribute("Command", sepCommand.OpCode))
                {
                    Value = sepCommand.Data
                });
        }
    }
}
