/*
 * Converts access profiles to and from XML elements with LINQ to XML, using element names built
 * from the shared Namespace. ReadEntity fills only the scalar fields of a profile. The Get methods
 * read the door group, component and medium lists separately: one variant returns the raw codes
 * found in the XML, and the other maps each code to an id through a dictionary the caller
 * supplies. WriteEntity writes the scalar fields first and then each non-empty relation list as a
 * list of codes. The code-to-id maps must therefore be built before the mapping getters are called
 * on import.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.AccessProfiles
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Media;

    public class FocusProAccessProfileXmlSerializer : EntityXmlSerializer, IFocusProAccessProfileXmlSerializer
    {
        private readonly XName xElementName = XName.Get("FocusProAccessRightsProfile", Namespace);
        private readonly XName xCollectionElementName = XName.Get("FocusProAccessRightsProfiles", Namespace);

        private readonly XName xName = XName.Get("Name", Namespace);
        /// <summary>
        /// The internal names can be read by other types in this assembly, unlike the private ones.
        /// </summary>
        internal readonly XName XOwnerTypeId = XName.Get("OwnerTypeId", Namespace);
        private readonly XName xDescription = XName.Get("Description", Namespace);
        private readonly XName xStartDate = XName.Get("StartDate", Namespace);
        private readonly XName xEndDate = XName.Get("EndDate", Namespace);
        private readonly XName xBlockSize = XName.Get("BlockSize", Namespace);
        private readonly XName xTimeProfileSize = XName.Get("TimeProfileSize", Namespace);
        private readonly XName xDoorGroupsSize = XName.Get("DoorGroupsSize", Namespace);
        private readonly XName xComponentsSize = XName.Get("ComponentsSize", Namespace);

        private readonly XName xMediumTimeProfileId = XName.Get("MediaTimeProfileIdx", Namespace);

        private readonly XName xAllowedDoorGroups = XName.Get("AllowedDoorGroups", Namespace);
        private readonly XName xDoorGroupId = XName.Get("DoorGroupIdx", Namespace);

        internal readonly XName XAllowedComponents = XName.Get("AllowedComponents", Namespace);
        internal readonly XName XCylinderCode = XName.Get("ZylCode", Namespace);

        private readonly XName xDeniedComponents = XName.Get("DeniedComponents", Namespace);

        internal readonly XName XAssignedMedia = XName.Get("AssignedMedia", Namespace);
        internal readonly XName XMediumCode = XName.Get("KE_KeyCode", Namespace);

        private readonly XName xIsActive = XName.Get("IsActive", Namespace);
        private readonly XName xDate = XName.Get("Date", Namespace);

        /// <summary>
        /// WriteEntity uses this override as the name of the profile element it creates.
        /// </summary>
        public override XName ElementName => this.xElementName;

        public XName CollectionElementName => this.xCollectionElementName;

        /// <summary>
        /// Returns the raw cylinder codes under AllowedComponents in document order, duplicates
        /// included. A missing AllowedComponents element gives an empty array. A ZylCode whose text
        /// is not an integer makes the explicit int conversion throw a FormatException.
        /// </summary>
        public int[] GetAllowedCylinderCodes(XElement element)
        {
            var list = new List<int>();
            var childElement = element.Element(this.XAllowedComponents);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var cylinderCodeElement in childElement.Elements(this.XCylinderCode))
            {
                list.Add((int)cylinderCodeElement);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Codes with no entry in cylinderCodeIdMap are dropped silently, so the result can be
        /// shorter than the list of codes. For example, codes 5 and 7 with the map {5→12} give
        /// [12].
        /// </summary>
        public int[] GetAllowedComponentIds(XElement element, Dictionary<int, int> cylinderCodeIdMap)
        {
            var list = new List<int>();
            var childElement = element.Element(this.XAllowedComponents);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var cylinderCodeElement in childElement.Elements(this.XCylinderCode))
            {
                var cylinderCode = (int)cylinderCodeElement;
                if (cylinderCodeIdMap.ContainsKey(cylinderCode))
                {
                    // Add the component id to the list
                    list.Add(cylinderCodeIdMap[cylinderCode]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Same as GetAllowedCylinderCodes, but reads the DeniedComponents container.
        /// </summary>
        public int[] GetDeniedCylinderCodes(XElement element)
        {
            var list = new List<int>();
            var childElement = element.Element(this.xDeniedComponents);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var cylinderCodeElement in childElement.Elements(this.XCylinderCode))
            {
                list.Add((int)cylinderCodeElement);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Same mapping rule as GetAllowedComponentIds, applied to DeniedComponents; unmapped codes
        /// are skipped.
        /// </summary>
        public int[] GetDeniedComponentIds(XElement element, Dictionary<int, int> cylinderCodeIdMap)
        {
            var list = new List<int>();
            var childElement = element.Element(this.xDeniedComponents);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var cylinderCodeElement in childElement.Elements(this.XCylinderCode))
            {
                var cylinderCode = (int)cylinderCodeElement;
                if (cylinderCodeIdMap.ContainsKey(cylinderCode))
                {
                    // Add the component id to the list
                    list.Add(cylinderCodeIdMap[cylinderCode]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns the raw door group codes that WriteEntity stores under AllowedDoorGroups, with
        /// no lookup.
        /// </summary>
        public int[] GetAllowedDoorGroups(XElement element)
        {
            var list = new List<int>();
            var childElement = element.Element(this.xAllowedDoorGroups);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var doorGroupIdElement in childElement.Elements(this.xDoorGroupId))
            {
                list.Add((int)doorGroupIdElement);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Maps each DoorGroupIdx value through doorGroupCodeIdMap and drops values that have no
        /// entry. A missing container gives an empty array.
        /// </summary>
        public int[] GetAllowedDoorGroupIds(XElement element, Dictionary<int, int> doorGroupCodeIdMap)
        {
            var list = new List<int>();
            var childElement = element.Element(this.xAllowedDoorGroups);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var doorGroupIdElement in childElement.Elements(this.xDoorGroupId))
            {
                var doorGroupId = (int)doorGroupIdElement;
                if (doorGroupCodeIdMap.ContainsKey(doorGroupId))
                {
                    // Add the door group id to the list
                    list.Add(doorGroupCodeIdMap[doorGroupId]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns the raw medium codes that WriteEntity stores under AssignedMedia.
        /// </summary>
        public int[] GetAssignedMediaCodes(XElement element)
        {
            var list = new List<int>();
            var childElement = element.Element(this.XAssignedMedia);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var mediaCodeElement in childElement.Elements(this.XMediumCode))
            {
                list.Add((int)mediaCodeElement);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Maps each medium code to an id through mediumCodeIdMap; codes absent from the map are
        /// left out of the result.
        /// </summary>
        public int[] GetAssignedMediaCodesIds(XElement element, Dictionary<int, int> mediumCodeIdMap)
        {
            var list = new List<int>();
            var childElement = element.Element(this.XAssignedMedia);
            if (childElement == null)
            {
                return new int[0];
            }

            foreach (var mediaCodeElement in childElement.Elements(this.XMediumCode))
            {
                var mediaCode = (int)mediaCodeElement;
                if (mediumCodeIdMap.ContainsKey(mediaCode))
                {
                    // Add the medium id to the list
                    list.Add(mediumCodeIdMap[mediaCode]);
                }
            }
            return list.ToArray();
        }

        public int? GetMediumTimeProfileId(XElement element)
        {
            var id = this.GetNullableInt(this.GetChildElementValue(element, this.xMediumTimeProfileId));
            // A parsed value of 0 is returned as null. A file holding 0 therefore reads the same
            // as a profile with no time profile.
            return id == 0 ? null : id;
        }

        /// <summary>
        /// Builds a profile from the scalar elements only. Id, MediumTimeProfileId and the relation
        /// lists stay unset here, so callers fill them from the Get methods.
        /// </summary>
        public AccessProfile ReadEntity(XElement element)
        {
            var entity = new AccessProfile();


            // OwnerTypeId is optional because WriteEntity writes it only when it is positive. If
            // it is absent, the property keeps its default value.
            var ownerTypeElement = element.Element(this.XOwnerTypeId);
            if (ownerTypeElement != null)
            {
                entity.OwnerTypeId = (int)ownerTypeElement;
            }
            // The limits 64 and 500 are passed to the base helper with the name and the
            // description.
            entity.Name = this.GetChildElementValue(element, this.xName, 64);
            entity.Description = this.GetChildElementValue(element, this.xDescription, 500);

            // WriteEntity always writes a StartDate element. A profile written with a null
            // StartDate therefore reads back as an ActivableDate whose IsActive and Date are both
            // null.
            var startDateElement = element.Element(this.xStartDate);
            if (startDateElement != null)
            {
                entity.StartDate = entity.StartDate ?? new ActivableDate();
                // The nullable casts give null when the element is missing, so a start date
                // without IsActive reads as null. A missing or empty Date gives null.
                entity.StartDate.IsActive = (bool?)startDateElement.Element(this.xIsActive);
                entity.StartDate.Date = string.IsNullOrEmpty((string)startDateElement.Element(this.xDate)) ? null : (DateTime?)startDateElement.Element(this.xDate);
            }

            var endDateElement = element.Element(this.xEndDate);
            if (endDateElement != null)
            {
                entity.EndDate = entity.EndDate ?? new ActivableDate();
                entity.EndDate.IsActive = (bool?)endDateElement.Element(this.xIsActive);
                entity.EndDate.Date = string.IsNullOrEmpty((string)endDateElement.Element(this.xDate)) ? null : (DateTime?)endDateElement.Element(this.xDate);
            }

            // These four elements are required. The explicit int conversion throws an
            // ArgumentNullException when an element is missing and a FormatException when its text
            // is not an integer.
            entity.BlockSize = (int)element.Element(this.xBlockSize);
            entity.TimeProfileSize = (int)element.Element(this.xTimeProfileSize);
            entity.DoorGroupsSize = (int)element.Element(this.xDoorGroupsSize);
            entity.ComponentsSize = (int)element.Element(this.xComponentsSize);
            return entity;
        }

        /// <summary>
        /// Relations are written as codes, not ids: DoorGroupCode, CylinderCode and MediumCode.
        /// Importing them again needs the code-to-id maps taken by the Get methods.
        /// </summary>
        public XElement WriteEntity(AccessProfile entity)
        {
            var element = new XElement(this.ElementName);
            // The id goes into the XIdx attribute, which ReadEntity does not read back.
            element.SetAttributeValue(this.XIdx, entity.Id);
            if (entity.OwnerTypeId > 0)
            {
                element.Add(new XElement(this.XOwnerTypeId, entity.OwnerTypeId));
            }
            element.Add(new XElement(this.xName, entity.Name));
            element.Add(new XElement(this.xDescription, entity.Description));

            // The container is added even when StartDate is null, so the XML always holds an
            // element, possibly empty.
            var startDateElement = new XElement(this.xStartDate);
            if (entity.StartDate != null)
            {
                // A null IsActive is written as false, so it reads back as false and not as null.
                startDateElement.Add(new XElement(this.xIsActive, entity.StartDate.IsActive ?? false));
                // A null Date produces an empty Date element. ReadEntity's IsNullOrEmpty check
                // turns that empty element back into null.
                startDateElement.Add(new XElement(this.xDate, entity.StartDate.Date == null ? null : this.ConvertDateToXml(entity.StartDate.Date.Value)));
            }
            element.Add(startDateElement);

            var endDateElement = new XElement(this.xEndDate);
            if (entity.EndDate != null)
            {
                endDateElement.Add(new XElement(this.xIsActive, entity.EndDate.IsActive ?? false));
                endDateElement.Add(new XElement(this.xDate, entity.EndDate.Date == null ? null : this.ConvertDateToXml(entity.EndDate.Date.Value)));
            }
            element.Add(endDateElement);

            element.Add(new XElement(this.xBlockSize, entity.BlockSize));
            element.Add(new XElement(this.xTimeProfileSize, entity.TimeProfileSize));
            element.Add(new XElement(this.xDoorGroupsSize, entity.DoorGroupsSize));
            element.Add(new XElement(this.xComponentsSize, entity.ComponentsSize));
            // The element is written only for a non-null value. A stored 0 is still written, but
            // GetMediumTimeProfileId returns it as null.
            if (entity.MediumTimeProfileId != null)
            {
                element.Add(new XElement(this.xMediumTimeProfileId, entity.MediumTimeProfileId));
            }
            // A null or empty list writes no container, and the matching Get methods return an
            // empty array when the container is missing, so both cases round-trip as empty.
            if (entity.AllowedDoorGroups != null && entity.AllowedDoorGroups.Count > 0)
            {
                var allowedDoorGroups = new XElement(this.xAllowedDoorGroups);
                foreach (var doorGroup in entity.AllowedDoorGroups)
                {
                    // The code is written here, not the door group's Id.
                    allowedDoorGroups.Add(new XElement(this.xDoorGroupId, doorGroup.DoorGroupCode));
                }

                element.Add(allowedDoorGroups);
            }

            if (entity.AllowedComponents != null && entity.AllowedComponents.Count > 0)
            {
                var allowedComponents = new XElement(this.XAllowedComponents);
                foreach (var component in entity.AllowedComponents)
                {
                    // Allowed and denied components share the ZylCode child name and differ only
                    // in their container element.
                    allowedComponents.Add(new XElement(this.XCylinderCode, component.CylinderCode));
                }

                element.Add(allowedComponents);
            }

            if (entity.DeniedComponents != null && entity.DeniedComponents.Count > 0)
            {
                var deniedComponents = new XElement(this.xDeniedComponents);

                foreach (var component in entity.DeniedComponents)
                {
                    deniedComponents.Add(new XElement(this.XCylinderCode, component.CylinderCode));
                }

                element.Add(deniedComponents);
            }

            if (entity.AssignedMedia != null && entity.AssignedMedia.Count > 0)
            {
                var assignedMedia = new XElement(this.XAssignedMedia);

                foreach (var medium in entity.AssignedMedia)
                {
                    // Each assigned medium is written by its MediumCode under KE_KeyCode.
                    assignedMedia.Add(new XElement(this.XMediumCode, medium.MediumCode));
                }

                element.Add(assignedMedia);
            }

            return element;
        }
    }
}
