using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media.StandardFocus
{
    /// <summary>
    /// Reads the media SC lists that carry access profiles.
    /// </summary>
    public interface IScListXmlSerializer : IEntityXmlSerializer
    {
        /// <summary>
        /// Reads the media access profiles.
        /// </summary>
        IEnumerable<ScList> ReadMediaAccessProfiles(XElement element);
    }
}
