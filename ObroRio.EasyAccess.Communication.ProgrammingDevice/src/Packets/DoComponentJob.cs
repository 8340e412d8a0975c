/*
 * Builds a request that runs one job directly on a single component. The constructor creates the
 * DoComponentJob root with facility and component codes. AddComponentCommands or AddSepCommand
 * then append ComponentCommand children in call order, and CommandCodes reads their op codes back.
 * The reply is matched by the DoComponentJobResponse element name, with no sub-element.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.Job;
    using ObroRio.EasyAccess.Communication.Job.MediumCommands;
    using ObroRio.EasyAccess.Communication.Job.SepCommands;

    public class DoComponentJob : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "DoComponentJobResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        /// <summary>
        /// The list is rebuilt from the XML on every read, so it reflects each command added so
        /// far. The Command attribute is read as int and then cast to byte.
        /// </summary>
        public IList<byte> CommandCodes
        {
            get
            {
                var commandCodes = new List<byte>();
                foreach (XElement element in XData.Root.Elements("ComponentCommand"))
                {
                    commandCodes.Add((byte)(int)element.Attribute("Command"));
                }

                return commandCodes;
            }
        }

        public DoComponentJob(int companyCode, int cylinderCode)
        {
            XData.Add(new XElement("DoComponentJob",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode),
                new XAttribute("Component", cylinderCode)));
        }

        /// <summary>
        /// Each command becomes one element with its op code in Command and its Data as element
        /// text. AddSepCommand writes the same element shape for a single command.
        /// </summary>
        public void AddComponentCommands(IEnumerable<IJobCommand> commands)
        {
            foreach (IJobCommand command in commands)
            {
                XData.Root.Add(new XElement("ComponentCommand",
                    new XAttribute("Command", command.OpCode))
                    {
                        Value = command.Data
                    });
            }
        }

        public void AddSepCommand(SepCommand sepCommand)
        {
            XData.Root.Add(new XElement("ComponentCommand",
                new XAttribute("Command", sepCommand.OpCode))
                {
                    Value = sepCommand.Data
                });
        }
    }
}
