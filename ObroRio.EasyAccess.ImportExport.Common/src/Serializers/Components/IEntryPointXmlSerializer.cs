using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    /// <summary>
    /// Serializer for entry points. Before reading, it needs the available hierarchy and the
    /// locking plan id.
    /// </summary>
    public interface IEntryPointXmlSerializer : IMainEntityXmlSerializer<EntryPoint>
    {
        /// <summary>
        /// Gets the cylinder number.
        /// </summary>
        int? GetCylinderNumber(XElement element);

        /// <summary>
        /// Returns null when the element has no cylinder code.
        /// </summary>
        int? GetCylinderCode(XElement element);

        /// <summary>
        /// Gets the picture path element.
        /// </summary>
        XName XPicturePath { get; }

        /// <summary>
        /// Sets the available hierarchy.
        /// </summary>
        void SetAvailableHierarchy(ICollection<Hierarchy> hierarchyList);

        /// <summary>
        /// Sets the locking plan that the entities being read belong to.
        /// </summary>
        void SetLockingPlanId(int lockingplanId);
    }
}
