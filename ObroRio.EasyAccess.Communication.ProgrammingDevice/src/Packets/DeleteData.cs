/*
 * Builds the request that asks the programming device to delete one kind of stored data for one
 * facility. The kind comes from a fixed set of DeleteAction values. The device answers with a
 * Response element whose sub-element name is DeleteData.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System.Xml.Linq;

    /// <summary>
    /// The constructor is private, so the only DeleteAction instances are the static ones declared
    /// here, each holding the exact text sent to the device.
    /// </summary>
    public sealed class DeleteAction
    {
        public static readonly DeleteAction ComponentsJobs = new DeleteAction("ComponentsJobs");
        public static readonly DeleteAction MediaJobs = new DeleteAction("MediaJobs");
        public static readonly DeleteAction ComponentsJobsResults = new DeleteAction("ComponentsJobsResults");
        public static readonly DeleteAction MediaJobsResults = new DeleteAction("MediaJobsResults");
        public static readonly DeleteAction ComponentsTransctions = new DeleteAction("ComponentsTransactions");
        public static readonly DeleteAction MediaEvents = new DeleteAction("MediaEvents");
        public static readonly DeleteAction All = new DeleteAction("All");

        private string textValue;

        private DeleteAction(string text)
        {
            textValue = text;
        }

        /// <summary>
        /// XAttribute takes the action as an object and writes its ToString result, so this text is
        /// what the Action attribute carries.
        /// </summary>
        public override string ToString()
        {
            return textValue;
        }

        public static implicit operator string(DeleteAction action)
        {
            return action.textValue;
        }
    }

    public class DeleteData : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "Response"; }
        }

        public override string ResponseSubElement
        {
            get { return "DeleteData"; }
        }

        /// <summary>
        /// For example, DeleteAction.All with company code 12 gives DeleteData with Version 1,
        /// Action All and Facility 12.
        /// </summary>
        public DeleteData(DeleteAction deleteAction, int companyCode)
        {
            XData.Add(new XElement("DeleteData",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Action", deleteAction),
                new XAttribute("Facility", companyCode)));
        }
    }
}
