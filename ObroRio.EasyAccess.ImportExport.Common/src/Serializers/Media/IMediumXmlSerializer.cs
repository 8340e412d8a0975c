/*
 * Reads and writes Medium entities. It also reads nullable current and old depot ids, a medium
 * time profile name, and two non-nullable designation ids, the SeaId and the plain id.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    public interface IMediumXmlSerializer : IMainEntityXmlSerializer<Medium>
    {
        int? GetDepotId(XElement element);
        int? GetOldDepotId(XElement element);
        string ReadMediumTimeProfileName(XElement element);
        int GetDesignationSeaId(XElement element);
        int GetDesignationId(XElement element);
    }
}
