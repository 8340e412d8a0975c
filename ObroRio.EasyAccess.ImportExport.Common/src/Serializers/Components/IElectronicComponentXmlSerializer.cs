using ObroRio.EasyAccess.Data.Model.Components;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    /// <summary>
    /// Reads the time profile and calendar by name. Callers resolve those names to entities.
    /// </summary>
    public interface IElectronicComponentXmlSerializer : IMainEntityXmlSerializer<ElectronicComponent>
    {
        /// <summary>
        /// Reads the name of the component time profile.
        /// </summary>
        string ReadComponentTimeProfileName(XElement element);

        /// <summary>
        /// Reads the name of the calendar.
        /// </summary>
        string ReadCalendarName(XElement element);
    }
}
