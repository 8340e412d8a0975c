/*
 * Reads and writes JobTransfer entities, names their collection element, and reads nullable ids
 * for the linked component, medium, UiuDevice, VntDevice, mutation medium, device and ElmDevice.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs
{
    public interface IJobTransferXmlSerializer : IMainEntityXmlSerializer<JobTransfer>
    {
        XName CollectionElementName { get; }

        int? GetComponentId(XElement element);
        int? GetMediumId(XElement element);
        int? GetUiuDeviceId(XElement element);
        int? GetVntDeviceId(XElement element);
        int? GetMutationMediumId(XElement element);
        int? GetDeviceId(XElement element);
        int? GetElmDeviceId(XElement element);
        IEnumerable<int> GetEntityChangesIds(XElement element);

        /// <summary>
        /// Overload of GetEntityChangesIds that also takes an int-to-int map along with the
        /// element.
        /// </summary>
        IEnumerable<int> GetEntityChangesIds(XElement element, Dictionary<int, int> importIdToIdMap);
    }
}
