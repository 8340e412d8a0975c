using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.AccessProfiles
{
    /// <summary>
    /// Reads Focus Pro access profiles, including permitted cylinders, door groups and media.
    /// </summary>
    public interface IFocusProAccessProfileXmlSerializer : IMainEntityXmlSerializer<AccessProfile>
    {
        XName CollectionElementName { get; }

        /// <summary>
        /// Returns cylinder codes as written in the XML. The matching Ids method translates them to
        /// database ids.
        /// </summary>
        int[] GetAllowedCylinderCodes(XElement element);
        /// <summary>
        /// cylinderCodeIdMap maps a cylinder code to its component id.
        /// </summary>
        int[] GetAllowedComponentIds(XElement element, Dictionary<int, int> cylinderCodeIdMap);

        /// <summary>
        /// Returns the denied cylinder codes. Deny lists are read separately from allow lists.
        /// </summary>
        int[] GetDeniedCylinderCodes(XElement element);
        int[] GetDeniedComponentIds(XElement element, Dictionary<int, int> cylinderCodeIdMap);

        /// <summary>
        /// Gets Door groups codes allowed for given access profile.
        /// </summary>
        int[] GetAllowedDoorGroups(XElement element);

        /// <summary>
        /// Gets Door groups ids allowed for given access profile.
        /// </summary>
        int[] GetAllowedDoorGroupIds(XElement element, Dictionary<int, int> doorGroupCodeIdMap);

        /// <summary>
        /// Gets codes of media specified in given access profile.
        /// </summary>
        int[] GetAssignedMediaCodes(XElement element);

        /// <summary>
        /// Get locking plan's media ids specified in given access profile.
        /// </summary>
        int[] GetAssignedMediaCodesIds(XElement element, Dictionary<int, int> mediumCodeIdMap);

        /// <summary>
        /// Gets Media Time Profile ID specified for given access profile.
        /// </summary>
        int? GetMediumTimeProfileId(XElement element);
    }
}
