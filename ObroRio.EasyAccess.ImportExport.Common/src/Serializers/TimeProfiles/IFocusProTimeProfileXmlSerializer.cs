/*
 * Combines ITimeProfileXmlSerializer with TimeProfile reading and writing. It names the collection
 * element, reads an element's id, and takes a Philosophy through SetPhilosophy.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles
{
    public interface IFocusProTimeProfileXmlSerializer : ITimeProfileXmlSerializer, IMainEntityXmlSerializer<TimeProfile>
    {
        XName CollectionElementName { get; }

        int GetId(XElement timeProfileElement);

        void SetPhilosophy(Philosophy philosophy);
    }
}
