/*
 * Converts JobTransfer entities to and from XML. WriteEntity applies the shared rules, which pass
 * JobTypeId and JobTransferStatusId through the converter pairs registered in the constructor. It
 * then stamps the entity id as an attribute and appends an EntityChanges list with one ChangeId
 * per linked change. ReadEntity deserializes through the same rules. The Get methods read
 * reference ids and change ids from a transfer element by themselves, independently of ReadEntity.
 * The constructor fills the rules object once, and after that it is only read.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs
{
    /// <summary>
    /// Serializes a job transfer, writing its linked change entries as a nested list of change ids
    /// and reading device and medium references back as nullable ids, from the elements the
    /// transfer's Serializer attributes write (in their namespace, as for entity changes).
    /// </summary>
    public class JobTransferXmlSerializer : EntityXmlSerializer, IJobTransferXmlSerializer
    {
        /// <summary>
        /// ReadEntity and WriteEntity share this object, so both directions use the same id
        /// conversions; it is complete once the constructor has run.
        /// </summary>
        private readonly SerializerRules rules = new SerializerRules();
        private readonly XName xElementName = XName.Get("JobTransfer", Namespace);
        private readonly XName xCollectionElementName = XName.Get("JobTransfers", Namespace);
        /// <summary>
        /// The component, medium and device id names use a fixed namespace URI literal rather than
        /// the inherited Namespace, so the Get methods only find child elements in that namespace.
        /// </summary>
        private readonly XName xComponentId = XName.Get("ComponentId", "http://www.sea.ch/EasyAccess");
        private readonly XName xMediumId = XName.Get("MediumId", "http://www.sea.ch/EasyAccess");
        private readonly XName xDeviceId = XName.Get("DeviceId", "http://www.sea.ch/EasyAccess");
        private readonly XName xElmDeviceId = XName.Get("ElmDeviceId", "http://www.sea.ch/EasyAccess");
        private readonly XName xMutationMediumId = XName.Get("MutationMediumId", "http://www.sea.ch/EasyAccess");
        private readonly XName xUiuDeviceId = XName.Get("UiuDeviceId", "http://www.sea.ch/EasyAccess");
        private readonly XName xVntDeviceId = XName.Get("VntDeviceId", "http://www.sea.ch/EasyAccess");
        /// <summary>
        /// These two names use Namespace and are the ones WriteEntity emits, so GetEntityChangesIds
        /// reads back exactly the list WriteEntity writes.
        /// </summary>
        private readonly XName xEntityChangesCollectionName = XName.Get("EntityChanges", Namespace);
        private readonly XName xEntityChangeId = XName.Get("ChangeId", Namespace);

        public JobTransferXmlSerializer()
        {
            // Registers the JobTypeId conversion under the property name taken from the lambda;
            // the converters know only the values 1 to 4 and throw on any other.
            rules.AddEnumerationRule(
                PropertyHelper.GetPropertyName<JobTransfer, int>(j => j.JobTypeId),
                ConvertJobTypeIdToXml,
                GetJobTypeIdFromXml);

            // Does the same for JobTransferStatusId, whose converters know the values 1 to 7.
            rules.AddEnumerationRule(
                PropertyHelper.GetPropertyName<JobTransfer, int>(j => j.JobTransferStatusId),
                ConvertJobTransferStatusToXml,
                GetJobTransferStatusFromXml);
        }

        public override XName ElementName
        {
            get { return xElementName; }
        }

        public XName CollectionElementName
        {
            get { return xCollectionElementName; }
        }

        /// <summary>
        /// Returns null both when the child is absent and when it holds 0, so 0 never comes out as
        /// a reference: ComponentId 12 gives 12, while ComponentId 0 or no element gives null. Text
        /// that is not an integer makes the int cast throw FormatException.
        /// </summary>
        public int? GetComponentId(XElement element)
        {
            var xComponentIdElement = element.Element(xComponentId);
            if (xComponentIdElement != null && (int)xComponentIdElement != 0)
            {
                return (int)xComponentIdElement;
            }
            return null;
        }

        /// <summary>
        /// Follows the same rule as GetComponentId, where absent or zero means null, and so do the
        /// other id getters below.
        /// </summary>
        public int? GetMediumId(XElement element)
        {
            var mediumIdElement = element.Element(xMediumId);
            if (mediumIdElement != null && (int)mediumIdElement != 0)
            {
                return (int)mediumIdElement;
            }
            return null;
        }

        public int? GetMutationMediumId(XElement element)
        {
            var mediumIdElement = element.Element(xMutationMediumId);
            if (mediumIdElement != null && (int)mediumIdElement != 0)
            {
                return (int)mediumIdElement;
            }
            return null;
        }

        public int? GetUiuDeviceId(XElement element)
        {
            var uiuDeviceIdElement = element.Element(xUiuDeviceId);
            if (uiuDeviceIdElement != null && (int)uiuDeviceIdElement != 0)
            {
                return (int)uiuDeviceIdElement;
            }
            return null;
        }

        public int? GetVntDeviceId(XElement element)
        {
            var vntDeviceIdElement = element.Element(xVntDeviceId);
            if (vntDeviceIdElement != null && (int)vntDeviceIdElement != 0)
            {
                return (int)vntDeviceIdElement;
            }
            return null;
        }

        public int? GetDeviceId(XElement element)
        {
            var deviceIdElement = element.Element(xDeviceId);
            if (deviceIdElement != null && (int)deviceIdElement != 0)
            {
                return (int)deviceIdElement;
            }
            return null;
        }

        public int? GetElmDeviceId(XElement element)
        {
            var elmDeviceIdElement = element.Element(xElmDeviceId);
            if (elmDeviceIdElement != null && (int)elmDeviceIdElement != 0)
            {
                return (int)elmDeviceIdElement;
            }
            return null;
        }

        /// <summary>
        /// Requires the EntityChanges child and throws InvalidOperationException without it, but an
        /// empty EntityChanges yields an empty list; ids come back in document order, with
        /// duplicates kept.
        /// </summary>
        public IEnumerable<int> GetEntityChangesIds(XElement element)
        {
            var entityChangesElement = element.Element(xEntityChangesCollectionName);
            if (entityChangesElement == null)
            {
                throw new InvalidOperationException();
            }

            var changeIds = new List<int>();

            foreach (var changeElement in entityChangesElement.Elements(xEntityChangeId))
            {
                changeIds.Add((int)changeElement);
            }

            return changeIds;
        }

        /// <summary>
        /// Translates each imported change id through importIdToIdMap and silently drops ids that
        /// have no entry: ChangeIds 5 and 9 with a map of {5 → 101} give [101]. A missing
        /// EntityChanges child throws, as in the overload above.
        /// </summary>
        public IEnumerable<int> GetEntityChangesIds(XElement element, Dictionary<int, int> importIdToIdMap)
        {
            var entityChangesElement = element.Element(xEntityChangesCollectionName);
            if (entityChangesElement == null)
            {
                throw new InvalidOperationException();
            }

            var changeIds = new List<int>();

            foreach (var changeElement in entityChangesElement.Elements(xEntityChangeId))
            {
                int importId = (int)changeElement;
                var hasMatchingId = importIdToIdMap.ContainsKey(importId);

                if (hasMatchingId)
                {
                    changeIds.Add(importIdToIdMap[(int)changeElement]);
                }
            }

            return changeIds;
        }

        /// <summary>
        /// Uses the same rules object as WriteEntity, so both directions share the converters
        /// registered in the constructor.
        /// </summary>
        public JobTransfer ReadEntity(XElement element)
        {
            return element.DeserializeSeaEntity<JobTransfer>(rules, false);
        }

        public XElement WriteEntity(JobTransfer entity)
        {
            var element = entity.Serialize(ElementName, rules);
            // Also writes the entity id as the XIdx attribute; SetAttributeValue replaces any
            // attribute of that name that is already present.
            element.SetAttributeValue(XIdx, entity.Id);

            // Adds the EntityChanges element even when the transfer has no changes, so
            // GetEntityChangesIds on the written output yields an empty list instead of throwing;
            // Changes itself must not be null, or the loop throws.
            var changesElement = new XElement(xEntityChangesCollectionName);
            foreach (var change in entity.Changes)
            {
                changesElement.Add(new XElement(xEntityChangeId, change.Id));
            }
            element.Add(changesElement);

            return element;
        }

        /// <summary>
        /// Accepts only the exact strings "1" to "4"; other text such as "01" or " 1" throws
        /// ArgumentException, whose message is just the parameter name.
        /// </summary>
        private static int GetJobTypeIdFromXml(string xmlValue)
        {
            switch (xmlValue)
            {
                case "1":
                    return 1;

                case "2":
                    return 2;

                case "3":
                    return 3;

                case "4":
                    return 4;

                default:
                    throw new ArgumentException("xmlValue");
            }
        }

        /// <summary>
        /// Inverse of GetJobTypeIdFromXml; a JobTypeId of 0 or 5 has no XML form and throws
        /// ArgumentException.
        /// </summary>
        private static string ConvertJobTypeIdToXml(int jobTypeId)
        {
            switch (jobTypeId)
            {
                case 1:
                    return "1";

                case 2:
                    return "2";

                case 3:
                    return "3";

                case 4:
                    return "4";

                default:
                    throw new ArgumentException("jobTypeId");
            }

        }

        /// <summary>
        /// Accepts only the exact strings "1" to "7": "7" gives 7, while "8" throws
        /// ArgumentException.
        /// </summary>
        private static int GetJobTransferStatusFromXml(string xmlValue)
        {
            switch (xmlValue)
            {
                case "1":
                    return 1;

                case "2":
                    return 2;

                case "3":
                    return 3;

                case "4":
                    return 4;

                case "5":
                    return 5;

                case "6":
                    return 6;

                case "7":
                    return 7;

                default:
                    throw new ArgumentException("xmlValue");
            }
        }

        /// <summary>
        /// Inverse of GetJobTransferStatusFromXml, so reading and writing accept the same seven
        /// values and round-trip them unchanged.
        /// </summary>
        private static string ConvertJobTransferStatusToXml(int jobTransferStatusId)
        {
            switch (jobTransferStatusId)
            {
                case 1:
                    return "1";

                case 2:
                    return "2";

                case 3:
                    return "3";

                case 4:
                    return "4";

                case 5:
                    return "5";

                case 6:
                    return "6";

                case 7:
                    return "7";

                default:
                    throw new ArgumentException("jobTransferStatusId");
            }
        }
    }
}
