/*
 * Reads and writes FloorPlan entities and names their collection element. The Get methods take
 * thumbnail and image file names from an entity, and the Read methods take the same two names from
 * an element.
 */
using ObroRio.EasyAccess.Data.Model.Visualization;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization
{
    public interface IFloorPlanXmlSerializer : IMainEntityXmlSerializer<FloorPlan>
    {
        // <summary>
        /// Gets the collection element.
        /// </summary>
        XName CollectionElementName { get; }

        string GetThumbnailFileName(FloorPlan entity);
        string GetFloorPlanImageName(FloorPlan entity);
        string ReadThumbnailFileName(XElement element);
        string ReadFloorPlanImageName(XElement element);
    }
}
