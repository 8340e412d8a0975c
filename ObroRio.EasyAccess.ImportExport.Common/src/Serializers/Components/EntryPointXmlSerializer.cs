/*
 * Maps EntryPoint entities to EntryPoints XML elements through a SerializerRules table built once
 * in the constructor, and resolves their location hierarchy on import. Each rule pairs a column
 * name and an ordinal with a getter that pulls the value from the entity's mechanical component,
 * its electronic component or its hierarchy levels. Reading deserializes through the same rules.
 * Only if SetAvailableHierarchy was given a list does it attach a hierarchy, built from the four
 * location columns and the id passed to SetLockingPlanId. Both setters must run before ReadEntity
 * on the same instance, and their values persist across reads.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using Utility.Logging;
using System.Collections;
using ObroRio.EasyAccess.Data.Model.Extensions;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public class EntryPointXmlSerializer : EntityXmlSerializer, IEntryPointXmlSerializer
    {
        readonly XName xElement = XName.Get("EntryPoints", Namespace);
        internal readonly XName XCylinderNumber = XName.Get("ZY_ZylNr", Namespace);
        readonly XName xOrder = XName.Get("ZY_ZylReihenfolge", Namespace);
        readonly XName xCylinderCode = XName.Get("ZY_ZylCode", Namespace);
        readonly XName xProperty = XName.Get("Liegenschaft", Namespace);
        readonly XName xBuilding = XName.Get("Gebaeude", Namespace);
        readonly XName xFloor = XName.Get("Stockwerk", Namespace);
        readonly XName xCompany = XName.Get("Mieter_Firma", Namespace);
        readonly XName xRoom = XName.Get("ZY_RaumBez", Namespace);
        readonly XName xDoor = XName.Get("ZY_Tuernummer", Namespace);
        readonly XName xPicturePath = XName.Get("PicturePath", Namespace);

        public XName XPicturePath
        {
            get
            {
                return xPicturePath;
            }
        }

        public override XName ElementName
        {
            get { return xElement; }
        }

        /// <summary>
        /// Import context kept between ReadEntity calls. A null list means hierarchies are not
        /// resolved, and the locking plan id stays 0 until it is set.
        /// </summary>
        ICollection<Hierarchy> availableHierarchyList;
        int lockingplanId;

        private SerializerRules rules;
        public EntryPointXmlSerializer()
        {
            rules = new SerializerRules();

            // Entry points without a mechanical component export cylinder number 0, which
            // GetCylinderNumber treats as absent.
            rules.AddPropertySerializationRule("ZY_ZylNr", 0,
                e => (e as EntryPoint).MechanicalComponent != null ? (e as EntryPoint).MechanicalComponent.CylinderNumber : 0);

            rules.AddPropertySerializationRule("ZY_ZylCode", 2,
                e => (e as EntryPoint).ElectronicComponent != null ? (e as EntryPoint).ElectronicComponent.CylinderCode : 0);

            // Hierarchy levels 0 to 3 fill the property, building, floor and tenant columns. These
            // are the same columns that ReadEntity passes to ImportHierarchy, in the same order.
            rules.AddPropertySerializationRule("Liegenschaft", 3,
                e => HierarchyHelper.GetHierarchyNameAtLevel(e as EntryPoint, 0));

            rules.AddPropertySerializationRule("Gebaeude", 4,
                e => HierarchyHelper.GetHierarchyNameAtLevel(e as EntryPoint, 1));

            rules.AddPropertySerializationRule("Stockwerk", 5,
                e => HierarchyHelper.GetHierarchyNameAtLevel(e as EntryPoint, 2));

            rules.AddPropertySerializationRule("Mieter_Firma", 6,
                e => HierarchyHelper.GetHierarchyNameAtLevel(e as EntryPoint, 3));

            // The picture column holds only a file name derived from the Id, so Id 42 gives
            // EP_42.jpg. It is null when the entry point has no photo.
            rules.AddPropertySerializationRule("PicturePath", 15,
                e =>
                {
                  var ep= (e as EntryPoint);
                    if (ep.Photo == null)
                        return null;
                    return GetEntryPointPictureName(ep);
                },
                 null,
                SerializerType.Serializer
                );
        }

        public EntryPoint ReadEntity(XElement element)
        {
            var entrypoint = element.DeserializeSeaEntity<EntryPoint>(rules);

            if (availableHierarchyList != null)
            {
                entrypoint.Hierarchy = ImportHierarchyHelper.ImportHierarchy(
                GetChildElementValue(element, xProperty),
                GetChildElementValue(element, xBuilding),
                GetChildElementValue(element, xFloor),
                GetChildElementValue(element, xCompany),
                lockingplanId,
                availableHierarchyList);
            }
            return entrypoint;
        }

        public XElement WriteEntity(EntryPoint entity)
        {
            var element = entity.Serialize(ElementName, rules);
            element.SetAttributeValue(XIdx, entity.Id);
            return element;
        }

        public int? GetCylinderNumber(XElement element)
        {
            // A missing value and 0 both yield null: "0" gives null and "17" gives 17. The lifted
            // comparison is true for a null result, so HasValue is the check that excludes it.
            int? result = GetNullableInt(GetChildElementValue(element, XCylinderNumber));

            if (result != 0 && result.HasValue)
            {
                return result.Value;
            }
            return null;
        }

        public int? GetCylinderCode(XElement element)
        {
            // Follows the same rule as GetCylinderNumber, so the code 0 written for entry points
            // without an electronic component reads back as null.
            int? result = GetNullableInt(GetChildElementValue(element, xCylinderCode));

            if (result != 0 && result.HasValue)
            {
                return result.Value;
            }
            return null;
        }

        public void SetAvailableHierarchy(ICollection<Hierarchy> hierarchyList)
        {
            availableHierarchyList = hierarchyList;
        }

        public void SetLockingPlanId(int lockingplanId)
        {
            this.lockingplanId = lockingplanId;
        }

        private string GetEntryPointPictureName(EntryPoint entrypoint)
        {
            return string.Format(CultureInfo.InvariantCulture, "EP_{0}.jpg", entrypoint.Id);
        }
    }
}
