/*
 * Reads RightList entries from an element, offering only the base import-id support besides that.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components.StandardFocus
{
    public interface IRightsListXmlSerializer : IEntityXmlSerializer
    {
        /// <summary>
        /// Reads the component access profiles.
        /// </summary>
        IEnumerable<RightList> ReadComponentAccessProfiles(XElement element);
    }
}
