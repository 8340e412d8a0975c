/*
 * Reads and writes MechanicalComponent entities, and also reads a nullable VStatus id and a
 * position string from an element.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public interface IMechanicalComponentXmlSerializer : IMainEntityXmlSerializer<MechanicalComponent>
    {
        int? ReadVStatusId(XElement element);
        string GetPosition(XElement element);
    }
}
