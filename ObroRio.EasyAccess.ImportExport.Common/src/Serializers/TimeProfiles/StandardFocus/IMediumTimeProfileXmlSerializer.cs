using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles.StandardFocus
{
    /// <summary>
    /// Reads Standard and Focus medium time profiles; they are only imported, never written.
    /// </summary>
    public interface IMediumTimeProfileXmlSerializer : IEntityXmlSerializer
    {
        MediumTimeProfile ReadEntity(XElement element);
    }
}
