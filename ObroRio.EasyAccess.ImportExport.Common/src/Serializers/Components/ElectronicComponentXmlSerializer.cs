/*
 * Maps an ElectronicComponent to and from one XML element with one child element per field, each
 * named by the XName fields below in the base class's Namespace. ReadEntity looks up each child by
 * name and converts it, using the System.Xml.Linq explicit casts or base-class helpers, and fills
 * fixed defaults for children that may be absent. WriteEntity emits the children in a fixed order.
 * Private converter pairs translate stored identifiers to and from the numeric XML codes, either
 * by a shift of one or by switch tables with a fallback. Time profile and calendar are written by
 * name only and read back through two separate name readers.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    /// <summary>
    /// Reads electronic components from XML.
    /// Remark: Changing the names of the elements and attributes will break the import of existing
    /// documents.
    /// </summary>
    public class ElectronicComponentXmlSerializer : EntityXmlSerializer, IElectronicComponentXmlSerializer
    {
        /// <summary>
        /// Attribute name put on both description elements; it is a plain string, so the attribute
        /// carries no namespace, unlike every child element.
        /// </summary>
        private const string Language = "language";
        /// <summary>
        /// Root element name for one component, exposed through ElementName so the base class and
        /// callers can recognise or create the element.
        /// </summary>
        private readonly XName xElementName = XName.Get("ElecComp", Namespace);
        /// <summary>
        /// Child element names, all built once per serializer instance in the shared Namespace;
        /// ReadEntity and WriteEntity must use the same field for a value, or exported documents
        /// will not read back.
        /// </summary>
        internal readonly XName XCode = XName.Get("ZY_ZylCode", Namespace);
        internal readonly XName XType = XName.Get("ZY_ZylTyp", Namespace);
        internal readonly XName XTransactionLimit = XName.Get("ZY_TAL", Namespace);
        internal readonly XName XFunctionalStatus = XName.Get("ZY_StatusEl", Namespace);
        internal readonly XName XSwVersion = XName.Get("ZY_SWVersion", Namespace);
        internal readonly XName XSummerTime = XName.Get("ZY_Sommerzeit", Namespace);
        internal readonly XName XSummerTimeStart = XName.Get("ZY_SommerzeitStart", Namespace);
        internal readonly XName XSummerTimeEnd = XName.Get("ZY_SommerzeitEnde", Namespace);
        internal readonly XName XArticleNumber = XName.Get("ZY_BoardBoxSEAArtNr", Namespace);
        internal readonly XName XKeyCodeMax = XName.Get("ZY_KeyCodeNrMax", Namespace);
        internal readonly XName XStartDateActive = XName.Get("ZY_DatumStartAktiv", Namespace);
        internal readonly XName XStartDate = XName.Get("ZY_DatumStart", Namespace);
        internal readonly XName XEndDateActive = XName.Get("ZY_DatumEndAktiv", Namespace);
        internal readonly XName XEndDate = XName.Get("ZY_DatumEnd", Namespace);
        internal readonly XName XModel = XName.Get("ZY_ZylModel", Namespace);
        internal readonly XName XMountingType = XName.Get("ZY_BeschlagTyp", Namespace);
        internal readonly XName XFreepassMode = XName.Get("ZY_FreepassMode", Namespace);
        internal readonly XName XOperationModeLed = XName.Get("ZY_BetriebZustand", Namespace);
        internal readonly XName XWriteTransactionOnMedium = XName.Get("ZY_KeyTalSetup", Namespace);
        internal readonly XName XCylinderCodeListOnMedium = XName.Get("ZY_ScListSetup", Namespace);
        internal readonly XName XSwConfig = XName.Get("ZY_SwConfig", Namespace);
        internal readonly XName XLogBatteryStatus = XName.Get("ZY_EventSegBattStatusSetup", Namespace);
        internal readonly XName XLogBatteryStatusCount = XName.Get("ZY_EventSegNoOfBattStatus", Namespace);
        internal readonly XName XLogTransactions = XName.Get("ZY_EventSegTransactionSetup", Namespace);
        internal readonly XName XLogTransactionsCount = XName.Get("ZY_EventSegNoOfTransactions", Namespace);
        internal readonly XName XAllowAccessOnError = XName.Get("ZY_EventSegWriteErrorSetup", Namespace);
        internal readonly XName XOfflineManaged = XName.Get("ZY_ManagedOffline", Namespace);
        /// <summary>
        /// These four list flags are written as false by WriteEntity and never read by ReadEntity.
        /// </summary>
        internal readonly XName XHolidayList = XName.Get("Ferienliste", Namespace);
        internal readonly XName XMediaList = XName.Get("Medien", Namespace);
        internal readonly XName XDeniedMedia = XName.Get("Sperrliste", Namespace);
        internal readonly XName XWhitelist = XName.Get("Berechtigungsliste", Namespace);
        /// <summary>
        /// XId is not referenced in this class; WriteEntity puts the entity id in the XIdx
        /// attribute instead, and ReadEntity does not read it back.
        /// </summary>
        internal readonly XName XId = XName.Get("Id", Namespace);
        internal readonly XName XBatchNumber = XName.Get("Chargennr", Namespace);
        internal readonly XName XCount = XName.Get("Menge", Namespace);
        internal readonly XName XDescription1 = XName.Get("Description", Namespace);
        internal readonly XName XDescription2 = XName.Get("Description2", Namespace);
        internal readonly XName XUiuNumber = XName.Get("ZU_UIUCode", Namespace);
        internal readonly XName XTimeProfileName = XName.Get("KompZeitprofilName", Namespace);
        internal readonly XName XCalendarName = XName.Get("KalenderName", Namespace);
        internal readonly XName XNote = XName.Get("Note", Namespace);
        internal readonly XName XBatteryStatus = XName.Get("BatteryStatus", Namespace);
        /// <summary>
        /// Date and StatusOption are children of the BatteryStatus element, not of the component
        /// element.
        /// </summary>
        internal readonly XName XBatteryStatusDate = XName.Get("Date", Namespace);
        internal readonly XName XBatteryStatusOption = XName.Get("StatusOption", Namespace);
        internal readonly XName XMediumManagementStatus = XName.Get("VStatusId", Namespace);
        internal readonly XName XMutationNumber = XName.Get("MutationNr", Namespace);
        internal readonly XName XIgnoreMutationNumber = XName.Get("IgnoreMutationNumber", Namespace);
        internal readonly XName XValidationMode = XName.Get("ValidationMode", Namespace);
        internal readonly XName XVisualSignaling = XName.Get("VisualSignaling", Namespace);
        internal readonly XName XSoundSignaling = XName.Get("SoundSignaling", Namespace);
        internal readonly XName XBatteryOffStatus = XName.Get("BatteryOffStatus", Namespace);
        internal readonly XName XOldBatchNumbers = XName.Get("OldBatchNumbers", Namespace);

        /// <inheritdoc />
        public override XName ElementName => xElementName;

        /// <inheritdoc />
        public ElectronicComponent ReadEntity(XElement element)
        {
            // Required children read here through explicit XElement casts throw
            // ArgumentNullException when the child is missing and FormatException when its text
            // does not parse, so a document lacking the code aborts the whole read.
            var component = new ElectronicComponent
            {
                CylinderCode = (int)element.Element(XCode),
                TypeId = GetTypeIdFromXmlValue(GetChildElementValue(element, XType)),
                FunctionalStatusId = GetFunctionalStatusFromXmlValue(GetChildElementValue(element, XFunctionalStatus)),
                SwVersion = GetChildElementValue(element, XSwVersion, 7),
                SwConfigId =
                    GetSoftwareConfigurationIdFromXmlValue(GetChildElementValue(element, XSwConfig)),
                ModelId =
                    GetCylinderModelFromXml(GetChildElementValue(element, XModel)),
                MountingTypeId =
                    GetMountingTypeFromXmlValue(GetChildElementValue(element, XMountingType))
            };
            // The explicit (bool) cast accepts "true", "false", "1" and "0", which is why
            // WriteEntity's 1/0 flags read back correctly; a missing child throws.
            component.ArticleNumber = GetChildElementValue(element, XArticleNumber, 30);
            component.SummerTime = (bool)element.Element(XSummerTime);
            component.SummerTimeStart = ParseDate(GetChildElementValue(element, XSummerTimeStart));
            component.SummerTimeEnd = ParseDate(GetChildElementValue(element, XSummerTimeEnd));
            component.LogBatteryStatus = (bool)element.Element(XLogBatteryStatus);
            component.WriteTransactionOnMedium = (bool)element.Element(XWriteTransactionOnMedium);
            // Counts are required integers; a missing or non-numeric child throws instead of
            // defaulting to zero.
            component.LogBatteryStatusCount = (int)element.Element(XLogBatteryStatusCount);
            component.LogTransactions = (bool)element.Element(XLogTransactions);
            component.LogTransactionsCount = (int)element.Element(XLogTransactionsCount);
            component.AllowAccessOnError = GetBool(element.Element(XAllowAccessOnError));

            // OfflineManaged, like the other flags cast with (bool), must be present in the
            // document.
            component.OfflineManaged = (bool)element.Element(XOfflineManaged);
            component.FreepassModeId = GetFreepassModeIdFromXmlValue(GetChildElementValue(element, XFreepassMode));
            // WriteEntity stores 1 Jan 2010 when no start date is set, so that sentinel, like a
            // missing child, reads back as an empty ActivableDate. For example, 2010-01-01 with
            // Active true gives an empty date, while 2012-05-01 gives Date 2012-05-01 with
            // IsActive from the Active child, or null if that child is absent.
            component.StartDate = element.Element(XStartDate) != null &&
                                  new DateTime(2010, 1, 1) != (DateTime)element.Element(XStartDate)
                ? new ActivableDate
                {
                    IsActive = (bool?)element.Element(XStartDateActive),
                    Date = (DateTime?)element.Element(XStartDate)
                }
                : new ActivableDate();
            // Same scheme as the start date, with 1 Jan 2050 as the sentinel that WriteEntity
            // writes when no end date is set.
            component.EndDate = element.Element(XEndDate) != null && new DateTime(2050, 1, 1) != (DateTime)element.Element(XEndDate)
                ? new ActivableDate
                {
                    IsActive = (bool?)element.Element(XEndDateActive),
                    Date = (DateTime?)element.Element(XEndDate)
                }
                : new ActivableDate();
            component.BatchNumber = GetChildElementValue(element, XBatchNumber, 20);
            // UiuNumber, KeyCodeMax and the OperationModeLed flag are required; a missing child
            // throws.
            component.UiuNumber = (int)element.Element(XUiuNumber);
            component.Description1 = GetChildElementValue(element, XDescription1, 50);
            component.Description2 = GetChildElementValue(element, XDescription2, 50);
            component.OperationModeLed = (bool)element.Element(XOperationModeLed);
            component.KeyCodeMax = (int)element.Element(XKeyCodeMax);
            // The transaction limit goes through GetNullableInt, while WriteEntity writes 0 for a
            // null limit.
            component.TransactionLimit = GetNullableInt(GetChildElementValue(element, XTransactionLimit));
            component.CylinderCodeListOnMedium = (bool)element.Element(XCylinderCodeListOnMedium);
            component.Note = GetChildElementValue(element, XNote, 512);
            // StatusId is assigned only when the child exists; otherwise it keeps whatever the new
            // ElectronicComponent starts with.
            if (element.Element(XMediumManagementStatus) != null)
            {
                component.StatusId = (int)element.Element(XMediumManagementStatus);
            }

            // The count is parsed as a float and rounded up, so "2.3" becomes 3 and "2" stays 2; a
            // missing count throws ArgumentNullException from the cast.
            var count = (float)element.Element(XCount);
            component.Count = (int)Math.Ceiling(count);
            // Only the StatusOption child is read; the Date that WriteEntity may add under
            // BatteryStatus is not mapped back. If the option value comes back null, the id is
            // null.
            var batteryStatusElement = element.Element(XBatteryStatus);
            if (batteryStatusElement != null)
            {
                component.BatteryStatusId =
                    GetBatteryStatusFromXml(GetChildElementValue(batteryStatusElement, XBatteryStatusOption));
            }

            // The children from here on are optional. Each uses a fixed fallback when absent:
            // mutation number 0, ignore flag false, validation mode 1, both signaling flags false,
            // battery-off status 3 and an empty old batch number string.
            var mutationNumberElement = element.Element(XMutationNumber);
            component.MutationNumber = mutationNumberElement != null ? (int)mutationNumberElement : 0;
            var ignoreMutationNumberElement = element.Element(XIgnoreMutationNumber);
            component.IgnoreMutationNumber = ignoreMutationNumberElement != null ? (bool)ignoreMutationNumberElement : false;
            var validationModeElement = element.Element(XValidationMode);
            component.ValidationModeId = validationModeElement != null ? (int)validationModeElement : 1;
            var visualSignalingElement = element.Element(XVisualSignaling);
            // The && short-circuits, so the cast only runs on an existing element and a missing
            // child gives false without throwing.
            component.VisualSignaling = visualSignalingElement != null && (bool)visualSignalingElement;
            var soundSignalingElement = element.Element(XSoundSignaling);
            component.SoundSignaling = soundSignalingElement != null && (bool)soundSignalingElement;
            var batteryOffStatusIdElement = element.Element(XBatteryOffStatus);
            component.BatteryOffStatusId = batteryOffStatusIdElement != null ? (int)batteryOffStatusIdElement : 3;
            var oldBatchNumbersElement = element.Element(XOldBatchNumbers);
            component.OldBatchNumbersAsString = oldBatchNumbersElement != null ? (string)oldBatchNumbersElement : string.Empty;

            // TimeProfile and Calendar are left unset here; their names are read by
            // ReadComponentTimeProfileName and ReadCalendarName.
            return component;
        }

        /// <inheritdoc />
        public XElement WriteEntity(ElectronicComponent entity)
        {
            // Child order below is the order of the output document.
            XElement element = new XElement(ElementName);
            // Id goes into an attribute, not a child element, and ReadEntity does not read it.
            element.SetAttributeValue(XIdx, entity.Id);
            element.Add(new XElement(XCode, entity.CylinderCode));
            // Type, mounting type, freepass mode and software configuration are written one below
            // their stored id; ReadEntity adds the one back.
            element.Add(new XElement(XType, ConvertTypeIdToXML(entity.TypeId)));
            // A null transaction limit is exported as 0.
            element.Add(new XElement(XTransactionLimit, entity.TransactionLimit ?? 0));
            element.Add(new XElement(XFunctionalStatus, ConvertFunctionalStatusToXML(entity.FunctionalStatusId)));
            element.Add(new XElement(XSwVersion, entity.SwVersion));
            // Flags are written as 1 or 0; the (bool) cast on read accepts both digits.
            element.Add(new XElement(XSummerTime, entity.SummerTime ? 1 : 0));
            // Summer time bounds are omitted when unset, so the reader's ParseDate calls see no
            // child for them.
            if (entity.SummerTimeStart.HasValue)
            {
                element.Add(new XElement(XSummerTimeStart, ConvertDateToXml(entity.SummerTimeStart.Value)));
            }

            if (entity.SummerTimeEnd.HasValue)
            {
                element.Add(new XElement(XSummerTimeEnd, ConvertDateToXml(entity.SummerTimeEnd.Value)));
            }

            element.Add(new XElement(XArticleNumber, entity.ArticleNumber));
            element.Add(new XElement(XKeyCodeMax, entity.KeyCodeMax));
            // A missing Active flag is written as false. A null date is replaced by the 2010
            // sentinel, which ReadEntity turns back into an empty ActivableDate.
            element.Add(new XElement(XStartDateActive, entity.StartDate.IsActive ?? false));
            element.Add(new XElement(XStartDate, entity.StartDate.Date != null ? ConvertDateToXml((DateTime)entity.StartDate.Date) : ConvertDateToXml(new DateTime(2010, 1, 1))));
            // Same as the start date, with the 2050 sentinel for a null end date.
            element.Add(new XElement(XEndDateActive, entity.EndDate.IsActive ?? false));
            element.Add(new XElement(XEndDate, entity.EndDate.Date != null ? ConvertDateToXml((DateTime)entity.EndDate.Date) : ConvertDateToXml(new DateTime(2050, 1, 1))));
            element.Add(new XElement(XModel, ConvertCylinderModelIdToXml(entity.ModelId)));
            element.Add(new XElement(XMountingType, ConvertMountingTypeToXML(entity.MountingTypeId)));
            element.Add(new XElement(XFreepassMode, ConvertFreepassModeIdToXML(entity.FreepassModeId)));
            element.Add(new XElement(XOperationModeLed, entity.OperationModeLed ? 1 : 0));
            element.Add(new XElement(XWriteTransactionOnMedium, entity.WriteTransactionOnMedium ? 1 : 0));
            element.Add(new XElement(XCylinderCodeListOnMedium, entity.CylinderCodeListOnMedium ? 1 : 0));
            element.Add(new XElement(XSwConfig, ConvertSoftwareConfigurationIdToXML(entity.SwConfigId)));
            element.Add(new XElement(XLogBatteryStatus, entity.LogBatteryStatus ? 1 : 0));
            element.Add(new XElement(XLogBatteryStatusCount, entity.LogBatteryStatusCount));
            element.Add(new XElement(XLogTransactions, entity.LogTransactions ? 1 : 0));
            element.Add(new XElement(XLogTransactionsCount, entity.LogTransactionsCount));
            // AllowAccessOnError is exported and read back by ReadEntity when present.
            element.Add(new XElement(XAllowAccessOnError, entity.AllowAccessOnError ? 1 : 0));
            element.Add(new XElement(XOfflineManaged, entity.OfflineManaged ? 1 : 0));
            // Placeholder list flags are always false and are not read back.
            element.Add(new XElement(XHolidayList, false));
            element.Add(new XElement(XMediaList, false));
            element.Add(new XElement(XDeniedMedia, false));
            element.Add(new XElement(XWhitelist, false));
            element.Add(new XElement(XBatchNumber, entity.BatchNumber));
            // Count is written as an integer here; ReadEntity reads it through a float and
            // ceiling, so whole numbers round-trip unchanged.
            element.Add(new XElement(XCount, entity.Count));
            // Each description carries the current culture's two-letter language code, for example
            // "de" under a German culture; ReadEntity ignores this attribute.
            var description1Element = new XElement(XDescription1, entity.Description1);
            description1Element.SetAttributeValue(Language,
                CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            element.Add(description1Element);
            var description2Element = new XElement(XDescription2, entity.Description2);
            description2Element.SetAttributeValue(Language,
                CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            element.Add(description2Element);
            element.Add(new XElement(XUiuNumber, entity.UiuNumber));
            // A missing time profile or calendar is written as an empty name; the name readers
            // below return these values.
            element.Add(new XElement(XTimeProfileName, entity.TimeProfile != null ? entity.TimeProfile.Name : string.Empty));
            element.Add(new XElement(XCalendarName, entity.Calendar != null ? entity.Calendar.Name : string.Empty));
            element.Add(new XElement(XNote, entity.Note));
            // Management status is written only when set, matching the presence check in
            // ReadEntity.
            if (entity.StatusId.HasValue)
            {
                element.Add(new XElement(XMediumManagementStatus, entity.StatusId));
            }

            // The BatteryStatus element is written only when a status id exists. Its Date child is
            // optional and comes before StatusOption.
            if (entity.BatteryStatusId.HasValue)
            {
                var batteryStatusElement = new XElement(XBatteryStatus);
                if (entity.BatteryStatusDate.HasValue)
                {
                    batteryStatusElement.Add(new XElement(XBatteryStatusDate, ConvertDateToXml(entity.BatteryStatusDate.Value)));
                }

                batteryStatusElement.Add(new XElement(XBatteryStatusOption, ConvertBatteryStatusIdToXml(entity.BatteryStatusId)));
                element.Add(batteryStatusElement);
            }

            // Written as true or false text, which the (bool) cast on read also accepts.
            element.Add(new XElement(XMutationNumber, entity.MutationNumber));
            element.Add(new XElement(XIgnoreMutationNumber, entity.IgnoreMutationNumber));
            // When the validation mode is unset, the child is omitted and ReadEntity substitutes
            // 1.
            if (entity.ValidationModeId.HasValue)
            {
                element.Add(new XElement(XValidationMode, entity.ValidationModeId));
            }

            // Signaling values are exported only for components that have the function; otherwise
            // ReadEntity reads false.
            if (entity.HasVisualSignalingFunction)
            {
                element.Add(new XElement(XVisualSignaling, entity.VisualSignaling));
            }

            if (entity.HasSoundSignalingFunction)
            {
                element.Add(new XElement(XSoundSignaling, entity.SoundSignaling));
            }

            // When battery-off status is disabled, the child is omitted and ReadEntity substitutes
            // 3.
            if (entity.BatteryOffStatusEnabled)
            {
                element.Add(new XElement(XBatteryOffStatus, entity.BatteryOffStatusId));
            }

            // Always written, possibly as empty text, so ReadEntity's empty-string fallback
            // applies only to documents without this child.
            element.Add(new XElement(XOldBatchNumbers, entity.OldBatchNumbersAsString));
            return element;
        }

        /// <inheritdoc />
        public string ReadComponentTimeProfileName(XElement element)
        {
            // Returns the name text that WriteEntity stores, so a caller can find the TimeProfile
            // that ReadEntity leaves unset.
            return GetChildElementValue(element, XTimeProfileName);
        }

        /// <inheritdoc />
        public string ReadCalendarName(XElement element)
        {
            // Counterpart of the time profile reader, for the calendar name.
            return GetChildElementValue(element, XCalendarName);
        }

        /// <summary>
        /// Gets the identifier of the cylinder type from the xml value, increments it by one.
        /// </summary>
        private int GetTypeIdFromXmlValue(string xmlValue)
        {
            // A null or non-numeric value fails TryParse, which leaves val at 0, so the result is
            // 0 rather than the shifted value; "0" gives 1 and "4" gives 5.
            if (int.TryParse(xmlValue, out int val))
            {
                val = val + 1;
            }

            return val;
        }

        /// <summary>
        /// Converts the cylinder type identifier to xml value, decrements it by one.
        /// </summary>
        private int ConvertTypeIdToXML(int value)
        {
            // Inverse of the read shift: id 5 is written as 4. Id 0, which a failed parse
            // produces, would be written as -1.
            return value - 1;
        }

        /// <summary>
        /// Gets the identifier of the functional status from the xml value.
        /// </summary>
        private int GetFunctionalStatusFromXmlValue(string xmlValue)
        {
            // XmlConvert.ToInt32 throws on null or non-numeric text, so unlike the shifted fields
            // this child must be present and numeric.
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return ComponentFunctionalStatus.Recorded;
                case 1:
                    return ComponentFunctionalStatus.Programmed;
                case 2:
                    return ComponentFunctionalStatus.InConstruction;
            }

            // Unknown values fall back to Programmed in release builds; Debug.Fail only
            // signals in debug builds.
            Debug.Fail("Unsupported FunctionalStatusId");
            return ComponentFunctionalStatus.Programmed;
        }

        /// <summary>
        /// Converts the functional status identifier to xml value.
        /// </summary>
        private int? ConvertFunctionalStatusToXML(int? value)
        {
            // Codes 0 to 2 are the inverse of the read table; any other value, including null,
            // goes to the fallback.
            switch (value)
            {
                case ComponentFunctionalStatus.Recorded:
                    return 0;
                case ComponentFunctionalStatus.Programmed:
                    return 1;
                case ComponentFunctionalStatus.InConstruction:
                    return 2;
            }

            Debug.Fail("Unsupported FunctionalStatusId");
            // 1 is the XML code for Programmed, matching the read-side fallback.
            return 1;
        }

        /// <summary>
        /// Gets the identifier of the cylinder model from the xml value.
        /// </summary>
        private int GetCylinderModelFromXml(string xmlValue)
        {
            // Codes 0 to 9 map one-to-one to CylinderModel constants; this table and
            // ConvertCylinderModelIdToXml must change together to keep the round trip.
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return CylinderModel.Cylinder;
                case 1:
                    return CylinderModel.Reader;
                case 2:
                    return CylinderModel.DigiLocker;
                case 3:
                    return CylinderModel.ProgrammingMachine;
                case 4:
                    return CylinderModel.Unknown;
                case 5:
                    return CylinderModel.DigiCylinder;
                case 6:
                    return CylinderModel.None;
                case 7:
                    return CylinderModel.Empty;
                case 8:
                    return CylinderModel.DigiGrip;
                case 9:
                    return CylinderModel.SeLockDigiLocker;
            }

            Debug.Fail("Unsupported CylinderModelId");
            // Unknown model codes fall back to None, whose XML code 6 is also the write-side
            // fallback.
            return CylinderModel.None;
        }

        /// <summary>
        /// Converts the cylinder model identifier to xml value.
        /// </summary>
        private int? ConvertCylinderModelIdToXml(int? cylinderModelId)
        {
            // Inverse of GetCylinderModelFromXml. A null id matches no case and is written as 6,
            // which reads back as None.
            switch (cylinderModelId)
            {
                case CylinderModel.Cylinder:
                    return 0;
                case CylinderModel.Reader:
                    return 1;
                case CylinderModel.DigiLocker:
                    return 2;
                case CylinderModel.ProgrammingMachine:
                    return 3;
                case CylinderModel.Unknown:
                    return 4;
                case CylinderModel.DigiCylinder:
                    return 5;
                case CylinderModel.None:
                    return 6;
                case CylinderModel.Empty:
                    return 7;
                case CylinderModel.DigiGrip:
                    return 8;
                case CylinderModel.SeLockDigiLocker:
                    return 9;
            }

            Debug.Fail("Unsupported CylinderModelId");
            return 6;
        }

        /// <summary>
        /// Gets the identifier of the mounting type from the xml value, increments it by one.
        /// </summary>
        private int GetMountingTypeFromXmlValue(string xmlValue)
        {
            // Same shift as the type id: "1" becomes 2, and unparseable or missing text gives 0.
            if (int.TryParse(xmlValue, out int val))
            {
                val = val + 1;
            }

            return val;
        }

        /// <summary>
        /// Converts the mounting type identifier to xml value, decrements it by one.
        /// </summary>
        private int ConvertMountingTypeToXML(int value)
        {
            // Inverse of GetMountingTypeFromXmlValue: id 2 is written as 1.
            return value - 1;
        }

        /// <summary>
        /// Gets the identifier of the freepass mode from the xml value, increments it by one.
        /// </summary>
        private int GetFreepassModeIdFromXmlValue(string xmlValue)
        {
            // Same shift as the type id: "0" becomes 1, and unparseable or missing text gives 0.
            if (int.TryParse(xmlValue, out int val))
            {
                val = val + 1;
            }

            return val;
        }

        /// <summary>
        /// Converts the freepass mode identifier to xml value, decrements it by one.
        /// </summary>
        private int ConvertFreepassModeIdToXML(int value)
        {
            // Inverse of GetFreepassModeIdFromXmlValue: id 1 is written as 0.
            return value - 1;
        }

        /// <summary>
        /// Gets the identifier of the software configuration from the xml value, increments it by one.
        /// </summary>
        private int GetSoftwareConfigurationIdFromXmlValue(string xmlValue)
        {
            // Same shift as the type id: "3" becomes 4, and unparseable or missing text gives 0.
            if (int.TryParse(xmlValue, out int val))
            {
                val = val + 1;
            }

            return val;
        }

        /// <summary>
        /// Converts the software configuration identifier to xml value, decrements it by one.
        /// </summary>
        private int ConvertSoftwareConfigurationIdToXML(int value)
        {
            // Inverse of GetSoftwareConfigurationIdFromXmlValue: id 4 is written as 3.
            return value - 1;
        }

        /// <summary>
        /// Gets the identifier of the battery status from the xml value.
        /// </summary>
        private int? GetBatteryStatusFromXml(string xmlValue)
        {
            // Null means no option value was found and gives a null status, while non-numeric text
            // still throws in ToInt32 below.
            if (xmlValue == null)
            {
                return null;
            }

            // Codes 0 to 3 map to Good, Reset, Low and Empty, in the same order as
            // ConvertBatteryStatusIdToXml.
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return BatteryStatus.Good;
                case 1:
                    return BatteryStatus.Reset;
                case 2:
                    return BatteryStatus.Low;
                case 3:
                    return BatteryStatus.Empty;
            }

            Debug.Fail("Unsupported BatteryStatusId");
            // Unknown codes fall back to Low, XML code 2, the same as the write-side
            // fallback.
            return BatteryStatus.Low;
        }

        /// <summary>
        /// Converts the battery status identifier to xml value.
        /// </summary>
        private int? ConvertBatteryStatusIdToXml(int? batteryStatusId)
        {
            // Inverse of the read table. WriteEntity calls this only when the id has a value, so a
            // null id does not reach the fallback from there.
            switch (batteryStatusId)
            {
                case BatteryStatus.Good:
                    return 0;
                case BatteryStatus.Reset:
                    return 1;
                case BatteryStatus.Low:
                    return 2;
                case BatteryStatus.Empty:
                    return 3;
            }

            Debug.Fail("Unsupported BatteryStatusId");
            return 2;
        }
    }
}
