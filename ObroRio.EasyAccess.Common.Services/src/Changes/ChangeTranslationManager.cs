/*
 * Turns a stored change record into three display strings: a label for what changed, the readable
 * old value and the readable new value. TranslateChange first converts the raw values with
 * SetOriginalAndNewValue, which maps ids to names or codes, reformats dates and splits piped
 * values. It then asks the change handler manager which entity type the change belongs to and
 * builds the label for that type. For time profile time zones, calendar details and VNT job
 * deletions, the helpers that build the label also overwrite the converted values. Id lookups use
 * lazy caches that each load once from the handler manager and are then reused for the life of the
 * instance, and ids absent from a cache show as the NotAvailable text.
 */
namespace ObroRio.EasyAccess.Common.Services.Changes
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using Core.Helpers;
    using Data.Model.Calendars;
    using Data.Model.Components;
    using Data.Model.Jobs;
    using Data.Model.Jobs.Helpers;
    using Data.Model.Media;
    using Data.Model.TimeProfiles;
    using Localization.Model.SeaNet;
    using Localization.Presentation.Common;
    using Localization.Presentation.Jobs.Change;
    using Localization.Presentation.Time.Days;
    using Utils;
    using VntLanguage = Localization.Model.GarbeRia.VntLanguage;
    using TimeZone = Data.Model.TimeProfiles.TimeZone;

    /// <summary>
    /// Translates changes into human readable values.
    /// </summary>
    public class ChangeTranslationManager
    {
        /// <summary>
        /// The Change Handler Manager
        /// </summary>
        private readonly IChangeHandlerManager changeHandlerManager;

        /// <summary>
        /// Cache for component time profiles.
        /// </summary>
        private readonly Lazy<IDictionary<int, string>> componentTimeProfileCache;

        /// <summary>
        /// Cache for medium time profiles.
        /// </summary>
        private readonly Lazy<IDictionary<int, string>> mediumTimeProfileCache;

        /// <summary>
        /// Cache for door groups.
        /// </summary>
        private readonly Lazy<IDictionary<int, string>> doorGroupsCache;

        /// <summary>
        /// Cache for access profiles.
        /// </summary>
        private readonly Lazy<IDictionary<int, string>> accessProfilesCache;

        /// <summary>
        /// Cache for calendars.
        /// </summary>
        private readonly Lazy<IDictionary<int, string>> calendarsCache;

        /// <summary>
        /// Cache for holiday types.
        /// </summary>
        private readonly Lazy<IDictionary<int, string>> holidayTypesCache;

        /// <summary>
        /// Cache for cylinder codes.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<int, int>> cylinderCodesCache;

        /// <summary>
        /// Cache for medium codes.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<int, int>> mediumCodesCache;

        /// <summary>
        /// Cache for Uiu device.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<int, int>> uiuDeviceCache;

        /// <summary>
        /// Cache for Vnt device.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<int, int>> vntDeviceCache;

        /// <summary>
        /// Time zone states for change translation purposes.
        /// </summary>
        private string[] timeZoneStateLocalizations;

        /// <summary>
        /// Days for change translation purposes.
        /// </summary>
        private string[] dayLocalizations;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeTranslationManager" /> class.
        /// </summary>
        /// <param name="changeHandlerManager">The change handler manager.</param>
        public ChangeTranslationManager(IChangeHandlerManager changeHandlerManager)
        {
            // The manager is stored first because every cache factory below reads it through this
            // when its Lazy is first evaluated, not during the constructor itself.
            this.changeHandlerManager = changeHandlerManager;
            // Each cache is a Lazy with the default constructor, so its factory runs only on the
            // first Value access and the returned dictionary is kept for the life of this instance
            // with no reload. With the default thread-safety mode, concurrent first accesses still
            // run the factory once.
            this.componentTimeProfileCache = new Lazy<IDictionary<int, string>>(
                () =>
                {
                    return this.changeHandlerManager.GetComponentTimeProfileIdsAndNames();
                });

            this.mediumTimeProfileCache = new Lazy<IDictionary<int, string>>(
                () =>
                {
                    return this.changeHandlerManager.GetMediumTimeProfileIdsAndNames();
                });

            this.doorGroupsCache = new Lazy<IDictionary<int, string>>(
                () =>
                {
                    return this.changeHandlerManager.GetDoorGroupIdsAndNames();
                });

            this.accessProfilesCache = new Lazy<IDictionary<int, string>>(
                () =>
                {
                    return this.changeHandlerManager.GetAccessProfileIdsAndNames();
                });

            this.calendarsCache = new Lazy<IDictionary<int, string>>(
                () =>
                {
                    return this.changeHandlerManager.GetCalendarIdsAndNames();
                });

            this.holidayTypesCache = new Lazy<IDictionary<int, string>>(
                () =>
                {
                    return this.changeHandlerManager.GetHolidayTypeIdsAndNames();
                });

            // Unlike the name caches above, these four map an entity id to a number: component and
            // medium codes feed the SC and MC prefixes, and device numbers stand in for the device
            // name in labels.
            this.cylinderCodesCache = new Lazy<IReadOnlyDictionary<int, int>>(
                () =>
                {
                    return this.changeHandlerManager.GetComponentIdsAndCodes();
                });

            this.mediumCodesCache = new Lazy<IReadOnlyDictionary<int, int>>(
                () =>
                {
                    return this.changeHandlerManager.GetMediumIdsAndCodes();
                });

            this.uiuDeviceCache = new Lazy<IReadOnlyDictionary<int, int>>(
                () =>
                {
                    return this.changeHandlerManager.GetUiuDeviceIdsAndNumbers();
                });

            this.vntDeviceCache = new Lazy<IReadOnlyDictionary<int, int>>(
                () =>
                {
                    return this.changeHandlerManager.GetVntDeviceIdsAndNumbers();
                });
        }

        /// <summary>
        /// Translates the change into human readable values.
        /// </summary>
        /// <param name="change">The change to translate.</param>
        /// <returns>Name of Changed Property, Original Value, Modified Value</returns>
        public Tuple<string, string, string> TranslateChange(IChange change)
        {
            // The stored type id is cast without validation; an id that matches no ChangeType
            // member still casts and falls to the default cases of the switches below.
            var changeType = (ChangeType)change.ChangeTypeId;

            // Starts as null on purpose: the access profile branch checks for null to see whether
            // a case already built the full label.
            string changedProperty = null;
            string originalValue;
            string newValue;

            // Runs before the label logic because several branches below overwrite originalValue
            // or newValue by ref; any branch that leaves them alone returns exactly what this step
            // produced.
            SetOriginalAndNewValue(change, out originalValue, out newValue);

            // Item1 is the entity type that selects the branch below, and Item2 is a path string
            // that serves as the fallback property text when a change type has no dedicated
            // resource.
            var changePath = this.changeHandlerManager.ChangeTypeToModifiedEntityTypeAndPath(changeType);
            // Branches are tested in order on the entity type; a type that matches none of them
            // reaches the generic label at the end.
            if (changePath.Item1 == ModifiedEntityType.ElectronicMedium)
            {
                // Electronic medium labels carry no entity name; most cases fill
                // ChangeOf_PropertyName with the localized medium property name.
                switch (changeType)
                {
                    case ChangeType.Medium_CollectBatteryStatus:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.DoesCollectBatteryStatus);
                        break;
                    case ChangeType.Medium_CollectEvents:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.DoesCollectEvents);
                        break;
                    case ChangeType.Medium_CommunicationFunction:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.HasCommunicationFunction);
                        break;
                    case ChangeType.Medium_AccessProfiles:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.AccessProfiles);
                        break;
                    case ChangeType.Medium_AutoUpdateDistance:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.AutoUpdateDistance);
                        break;
                    case ChangeType.Medium_AutoUpdateDateActive:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.AutoUpdateDistanceActive);
                        break;
                    case ChangeType.Medium_StartDate:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.StartDate);
                        break;
                    case ChangeType.Medium_StartDateActive:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.StartDateActive);
                        break;
                    case ChangeType.Medium_EndDate:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.EndDate);
                        break;
                    case ChangeType.Medium_EndDateActive:
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, Localization.Model.Medium.PropertyNames.EndDateActive);
                        break;
                    case ChangeType.Medium_FullRewriteBlocking:
                    // Both full rewrite variants produce the bare property name rather than the
                    // ChangeOf form, so blocking and non-blocking rewrites read the same.
                    case ChangeType.Medium_FullRewrite:
                        changedProperty = Localization.Model.Medium.PropertyNames.FullRewrite;
                        break;
                    case ChangeType.Medium_DisableJobNumberReset:
                        // The resource text is used whole, with no property name inserted into it.
                        changedProperty = string.Format(ChangeStrings.ChangeVntDisableJobNumberReset);
                        break;
                    default:
                        // The medium fallback shows the raw path on its own, not wrapped in
                        // ChangeOf_PropertyName as the component fallback below is.
                        changedProperty = changePath.Item2.ToString(CultureInfo.InvariantCulture);
                        break;
                }
            }
            else if (changePath.Item1 == ModifiedEntityType.ElectronicComponent)
            {
                // Each case picks the localized component property name; all cases except the full
                // rewrite pair then wrap it in ChangeOf_PropertyName, and no component name
                // appears in the label.
                string property;
                switch (changeType)
                {
                    case ChangeType.Component_TransactionLimit:
                        property = Localization.Model.ElectronicComponent.PropertyNames.TransactionLimit;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_FunctionalStatus:
                        property = Localization.Model.ElectronicComponent.PropertyNames.FunctionalStatus;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_FreepassMode:
                        property = Localization.Model.ElectronicComponent.PropertyNames.CylinderFreePassMode;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_VisualSignaling:
                        property = Localization.Model.ElectronicComponent.PropertyNames.VisualSignaling;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SoundSignaling:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SoundSignaling;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_TimeProfile:
                        property = Localization.Model.ElectronicComponent.PropertyNames.TimeProfile;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_DeniedMedia:
                        property = Localization.Model.ElectronicComponent.PropertyNames.DeniedMedia;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_DoorGroups:
                        property = Localization.Model.ElectronicComponent.PropertyNames.DoorGroups;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SummerTime:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SummerTime;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_StartDate:
                        property = Localization.Model.ElectronicComponent.PropertyNames.StartDate;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_StartDateActive:
                        property = Localization.Model.ElectronicComponent.PropertyNames.StartDateActive;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_EndDate:
                        property = Localization.Model.ElectronicComponent.PropertyNames.EndDate;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_EndDateActive:
                        property = Localization.Model.ElectronicComponent.PropertyNames.EndDateActive;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_Calendar:
                        property = Localization.Model.ElectronicComponent.PropertyNames.Calendar;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_FullRewriteBlocking:
                    case ChangeType.Component_FullRewrite:
                        // As for media, the full rewrite pair returns the bare property name, not
                        // the ChangeOf form.
                        changedProperty = Localization.Model.ElectronicComponent.PropertyNames.FullRewrite;
                        break;
                    case ChangeType.Component_WriteTransactionsToMedia:
                        property = Localization.Model.ElectronicComponent.PropertyNames.WriteTransactionOnMedium;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_WriteEnabledScToMedia:
                        property = Localization.Model.ElectronicComponent.PropertyNames.CylinderCodeListOnMedium;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_OperationModeLed:
                        property = Localization.Model.ElectronicComponent.PropertyNames.OperationModeLED;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_BatteryOffStatus:
                        property = Localization.Model.ElectronicComponent.PropertyNames.CloseOnLowBattery;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_ValidationMode:
                        property = Localization.Model.ElectronicComponent.PropertyNames.ValidationMode;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SeaNet_RecordBatteryWarnings:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SeaNet_RecordBatteryWarnings;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SeaNet_TransmitWarningsCount:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SeaNet_TransmitWarningsCount;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SeaNet_RecordTransactions:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SeaNet_RecordTransactions;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SeaNet_TransmitTransactionsCount:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SeaNet_TransmitTransactionsCount;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    case ChangeType.Component_SeaNet_AllowAccessOnError:
                        property = Localization.Model.ElectronicComponent.PropertyNames.SeaNet_AllowAccessOnError;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    default:
                        // Change types with no dedicated resource still get the ChangeOf wrapper,
                        // with the raw path as property text.
                        property = changePath.Item2.ToString(CultureInfo.InvariantCulture);
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                }
            }
            else if (changePath.Item1 == ModifiedEntityType.DoorGroup)
            {
                // Only the door group code change names the door group itself, looked up by the
                // change's entity id in the door group cache; other door group changes show just
                // the path.
                if (changeType == ChangeType.DoorGroup_DoorGroupCode)
                {
                    var property = Localization.Model.DoorGroup.PropertyNames.DoorGroupCode;
                    string name = SafeGetName(this.doorGroupsCache, change.EntityId);
                    changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName_OnDoorGroup_Name, property, name);
                }
                else
                {
                    changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, changePath.Item2.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (changePath.Item1 == ModifiedEntityType.ComponentTimeProfile)
            {
                // For a time zone change, LocalizeTimeZones both returns the label and replaces
                // the two values with readable time zone text; other component time profile
                // changes show just the path.
                if (changeType == ChangeType.ComponentTimeProfile_TimeZones)
                {
                    changedProperty = this.LocalizeTimeZones(change, this.componentTimeProfileCache, ref originalValue, ref newValue);
                }
                else
                {
                    changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, changePath.Item2.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (changePath.Item1 == ModifiedEntityType.MediumTimeProfile)
            {
                // Same handling as for component time profiles, but the profile name comes from
                // the medium time profile cache.
                if (changeType == ChangeType.MediumTimeProfile_TimeZones)
                {
                    changedProperty = this.LocalizeTimeZones(change, this.mediumTimeProfileCache, ref originalValue, ref newValue);
                }
                else
                {
                    changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, changePath.Item2.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (changePath.Item1 == ModifiedEntityType.AccessProfile)
            {
                string property;
                // Each case only picks the property text; the access profile name is added after
                // the switch unless the case already set changedProperty.
                switch (changeType)
                {
                    case ChangeType.AccessProfile_MediumTimeProfile:
                        property = Localization.Model.AccessProfile.PropertyNames.MediumTimeProfile;
                        break;
                    case ChangeType.AccessProfile_StartDate:
                        property = Localization.Model.AccessProfile.PropertyNames.APStartDate;
                        break;
                    case ChangeType.AccessProfile_StartDateActive:
                        property = Localization.Model.AccessProfile.PropertyNames.APStartDateActive;
                        break;
                    case ChangeType.AccessProfile_EndDate:
                        property = Localization.Model.AccessProfile.PropertyNames.APEndDate;
                        break;
                    case ChangeType.AccessProfile_EndDateActive:
                        property = Localization.Model.AccessProfile.PropertyNames.APEndDateActive;
                        break;
                    case ChangeType.AccessProfile_AllowedDoorGroups:
                        property = Localization.Model.AccessProfile.PropertyNames.AllowedDoorGroups;
                        break;
                    case ChangeType.AccessProfile_AllowedComponents:
                        property = Localization.Model.AccessProfile.PropertyNames.AllowedComponents;
                        break;
                    case ChangeType.AccessProfile_DeniedComponents:
                        property = Localization.Model.AccessProfile.PropertyNames.DeniedComponents;
                        break;
                    // This component case sets changedProperty directly, so the access-profile-name
                    // form below is skipped for it.
                    case ChangeType.Component_AllowedMedia:
                        // The label uses the plain ChangeOf form with the component property name,
                        // so no access profile name appears in it.
                        property = Localization.Model.ElectronicComponent.PropertyNames.AllowedMedia;
                        changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, property);
                        break;
                    default:
                        property = changePath.Item2.ToString(CultureInfo.InvariantCulture);
                        break;
                }

                // True for every case except Component_AllowedMedia, since changedProperty was
                // still null when the switch started.
                if (changedProperty == null)
                {
                    // Example: AllowedDoorGroups with entity id 7 gives the label for that
                    // property on the access profile cached under id 7, or on the NotAvailable
                    // text if id 7 is absent.
                    changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName_OnAccessProfile_Name, property, SafeGetName(this.accessProfilesCache, change.EntityId));
                }
            }
            else if (changePath.Item1 == ModifiedEntityType.Calendar)
            {
                string property;
                if (changeType == ChangeType.Calendar_Details)
                {
                    // Calendar_Details has no case in SetOriginalAndNewValue, so both values
                    // arrive raw; each is replaced only when CalendarDetail.TryParse succeeds,
                    // otherwise the raw string is shown.
                    property = Localization.Model.Calendars.PropertyNames.Day;
                    CalendarDetail detail;
                    // The same detail variable serves both parses; each TryParse assigns it afresh
                    // before its value is read.
                    if (CalendarDetail.TryParse(change.OriginalValue, out detail))
                    {
                        originalValue = ToChangeTranslation(detail, this.holidayTypesCache);
                    }

                    if (CalendarDetail.TryParse(change.NewValue, out detail))
                    {
                        newValue = ToChangeTranslation(detail, this.holidayTypesCache);
                    }
                }
                else
                {
                    property = changePath.Item2.ToString(CultureInfo.InvariantCulture);
                }

                // Every calendar change, detail or not, names the calendar found by entity id in
                // the calendar cache.
                changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName_OnCalendar_Name, property, SafeGetName(this.calendarsCache, change.EntityId));
            }
            else if (changePath.Item1 == ModifiedEntityType.UiuDevice)
            {
                // UIU labels are built from the raw change value; the displayed values stay as
                // SetOriginalAndNewValue split them.
                changedProperty = this.TranslateUiuDeviceChange(changePath.Item2, change);
            }
            else if (changePath.Item1 == ModifiedEntityType.VntDevice)
            {
                // Only the VNT helper gets newValue by ref, because a job deletion moves its
                // content into the label and clears the value.
                changedProperty = this.TranslateVntDeviceChange(changePath.Item2, change, ref newValue);
            }
            else
            {
                // Entity types without a branch above get the generic ChangeOf label with the raw
                // path.
                changedProperty = string.Format(ChangeStrings.ChangeOf_PropertyName, changePath.Item2.ToString(CultureInfo.InvariantCulture));
            }

            // Both value strings are always assigned by this point, since SetOriginalAndNewValue
            // sets them as out parameters on every path.
            return new Tuple<string, string, string>(changedProperty, originalValue, newValue);
        }

        /// <summary>
        /// Builds the label for a VNT device change and names the device by its number from the VNT
        /// device cache. changePath only appears in the fallback text, and newValue is rewritten
        /// only for a job deletion whose value parses.
        /// </summary>
        private string TranslateVntDeviceChange(string changePath, IChange change, ref string newValue)
        {
            // The device number is looked up before the full rewrite check, so the VNT cache loads
            // even when the fixed full rewrite text is returned.
            string deviceName = SafeGetName(this.vntDeviceCache, change.EntityId);
            var changeType = (ChangeType)change.ChangeTypeId;
            if (changeType == ChangeType.VntDevice_FullRewriteBlocking)
            {
                // A blocking full rewrite returns one fixed text that carries neither a device
                // number nor a property.
                return ChangeStrings.VntDevice_FullRewrite;
            }

            // The delegate captures deviceName, so every property label below names the same
            // device.
            Func<string, string> GetPropertyName = delegate(string propertyName)
            {
                return string.Format(ChangeStrings.ChangeOf_PropertyName_OnVntDevice, propertyName, deviceName);
            };

            switch (changeType)
            {
                case ChangeType.VntDevice_CollectsEvents:
                    return GetPropertyName(Localization.Model.SeaNet.PropertyNames.CollectEvents);
                case ChangeType.VntDevice_EventsCount:
                    return GetPropertyName(Localization.Model.SeaNet.PropertyNames.EventsCount);
                case ChangeType.VntDevice_ValidationActive:
                    return GetPropertyName(Localization.Model.SeaNet.PropertyNames.Validation);
                case ChangeType.VntDevice_ValidationDays:
                    return GetPropertyName(Localization.Model.SeaNet.PropertyNames.ValidationDays);
                case ChangeType.VntDevice_Language:
                    return GetPropertyName(Localization.Model.SeaNet.PropertyNames.Language);
                case ChangeType.VntDevice_DeleteJob:
                    // Example: "MC1234|JN56" yields medium code 1234 and job number 56. The
                    // pattern is not anchored, so it may match anywhere in the value. The digit
                    // limits of six and five keep both int.Parse calls within int range.
                    var r = new Regex(@"MC(?<mediumCode>\d{1,6})\|JN(?<jobNumber>\d{1,5})");
                    // Regex.Match throws ArgumentNullException if the new value is null.
                    var m = r.Match(change.NewValue);
                    if (m.Success)
                    {
                        var mediumCode = int.Parse(m.Groups["mediumCode"].Value);
                        var jobNumber = int.Parse(m.Groups["jobNumber"].Value);
                        // Both numbers now appear in the label, so the new value is cleared and
                        // the raw token is not shown a second time.
                        newValue = string.Empty;
                        return string.Format(ChangeStrings.ChangeVntDeleteJob, mediumCode, jobNumber);
                    }

                    // A value that does not match leaves the switch and gets the unknown text
                    // below, with newValue left as it was.
                    break;
                default:
                    // Unlisted VNT change types show the raw path behind a fixed English prefix
                    // rather than a localized text.
                    return "Unknown translation for: " + changePath.ToString(CultureInfo.InvariantCulture);
            }

            return "Unknown translation for: " + changePath.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds the label for a UIU device change and names the device by its number from the UIU
        /// device cache. The six numbered component variants of each setting share one label form.
        /// </summary>
        private string TranslateUiuDeviceChange(string changePath, IChange change)
        {
            string deviceName = SafeGetName(this.uiuDeviceCache, change.EntityId);
            var changeType = (ChangeType)change.ChangeTypeId;
            if (changeType == ChangeType.UiuDevice_FullRewriteBlocking)
            {
                // A blocking full rewrite returns one fixed text without a device number.
                return ChangeStrings.UiuDevice_FullRewrite;
            }

            switch (changeType)
            {
                case ChangeType.UiuDevice_Component1_Status:
                case ChangeType.UiuDevice_Component2_Status:
                case ChangeType.UiuDevice_Component3_Status:
                case ChangeType.UiuDevice_Component4_Status:
                case ChangeType.UiuDevice_Component5_Status:
                case ChangeType.UiuDevice_Component6_Status:
                    // Raw values of these types hold parts split by '|'. The part before the first
                    // '|' goes into the label here, while SetOriginalAndNewValue shows the part
                    // after it as the value. Example: new value "A|B" puts A in the label and B in
                    // the value column.
                    var status = change.NewValue.Split('|')[0];
                    return string.Format(ChangeStrings.ChangeOf_Status_OnUiuDevice, status, deviceName);
                case ChangeType.UiuDevice_Component1_CylinderCode:
                case ChangeType.UiuDevice_Component2_CylinderCode:
                case ChangeType.UiuDevice_Component3_CylinderCode:
                case ChangeType.UiuDevice_Component4_CylinderCode:
                case ChangeType.UiuDevice_Component5_CylinderCode:
                case ChangeType.UiuDevice_Component6_CylinderCode:
                    // Same split as for status: the first part of the new value becomes the
                    // cylinder code text in the label.
                    var cyclinderCoe = change.NewValue.Split('|')[0];
                    return string.Format(ChangeStrings.ChangeOf_CylinderCode_OnUiuDevice, cyclinderCoe, deviceName);
                case ChangeType.UiuDevice_Component1_OpenTimeout:
                case ChangeType.UiuDevice_Component2_OpenTimeout:
                case ChangeType.UiuDevice_Component3_OpenTimeout:
                case ChangeType.UiuDevice_Component4_OpenTimeout:
                case ChangeType.UiuDevice_Component5_OpenTimeout:
                case ChangeType.UiuDevice_Component6_OpenTimeout:
                    var timeout = change.NewValue.Split('|')[0];
                    return string.Format(ChangeStrings.ChangeOf_OpenTimeout_OnUiuDevice, timeout, deviceName);
                case ChangeType.UiuDevice_Component1_LockTimeout:
                case ChangeType.UiuDevice_Component2_LockTimeout:
                case ChangeType.UiuDevice_Component3_LockTimeout:
                case ChangeType.UiuDevice_Component4_LockTimeout:
                case ChangeType.UiuDevice_Component5_LockTimeout:
                case ChangeType.UiuDevice_Component6_LockTimeout:
                    var locktimeout = change.NewValue.Split('|')[0];
                    return string.Format(ChangeStrings.ChangeOf_LockTimeout_OnUiuDevice, locktimeout, deviceName);
                default:
                    return "Unknown translation for: " + changePath.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Converts the raw stored values into display values by change type. Every branch assigns
        /// both out parameters, and types without a case pass the raw strings through unchanged.
        /// </summary>
        private void SetOriginalAndNewValue(IChange change, out string originalValue, out string newValue)
        {
            var changeType = (ChangeType)change.ChangeTypeId;
            switch (changeType)
            {
                case ChangeType.Medium_StartDate:
                case ChangeType.Medium_EndDate:
                case ChangeType.Component_StartDate:
                case ChangeType.Component_EndDate:
                case ChangeType.AccessProfile_StartDate:
                case ChangeType.AccessProfile_EndDate:
                    // Dates are parsed with the invariant culture and shown in the current
                    // culture; text that does not parse is passed through as it is.
                    originalValue = DateStringToChangeTranslation(change.OriginalValue);
                    newValue = DateStringToChangeTranslation(change.NewValue);
                    break;
                case ChangeType.Component_FreepassMode:
                    // int.Parse throws FormatException on empty or non-numeric values here, unlike
                    // the TryParse cases below.
                    originalValue = this.changeHandlerManager.GetFreepassModeLocalization(int.Parse(change.OriginalValue), Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager);
                    newValue = this.changeHandlerManager.GetFreepassModeLocalization(int.Parse(change.NewValue), Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager);
                    break;
                case ChangeType.Component_TimeProfile:
                    int timeProfileId;
                    // Three outcomes: a non-numeric value gives an empty string, a numeric id
                    // missing from the cache gives NotAvailable, and a known id gives the profile
                    // name. Example: "12", with 12 in the cache, shows that profile's name.
                    originalValue = int.TryParse(change.OriginalValue, out timeProfileId) ? SafeGetName(this.componentTimeProfileCache, timeProfileId) : string.Empty;
                    newValue = int.TryParse(change.NewValue, out timeProfileId) ? SafeGetName(this.componentTimeProfileCache, timeProfileId) : string.Empty;
                    break;
                case ChangeType.AccessProfile_MediumTimeProfile:
                    int mediumTimeProfileId;
                    originalValue = int.TryParse(change.OriginalValue, out mediumTimeProfileId) ? SafeGetName(this.mediumTimeProfileCache, mediumTimeProfileId) : string.Empty;
                    newValue = int.TryParse(change.NewValue, out mediumTimeProfileId) ? SafeGetName(this.mediumTimeProfileCache, mediumTimeProfileId) : string.Empty;
                    break;
                case ChangeType.Component_DoorGroups:
                // Component door groups and access profile allowed door groups share the door
                // group cache, so both show door group names.
                case ChangeType.AccessProfile_AllowedDoorGroups:
                    int doorGroupId;
                    originalValue = int.TryParse(change.OriginalValue, out doorGroupId) ? SafeGetName(this.doorGroupsCache, doorGroupId) : string.Empty;
                    newValue = int.TryParse(change.NewValue, out doorGroupId) ? SafeGetName(this.doorGroupsCache, doorGroupId) : string.Empty;
                    break;
                case ChangeType.Component_Calendar:
                    int calendarId;
                    originalValue = int.TryParse(change.OriginalValue, out calendarId) ? SafeGetName(this.calendarsCache, calendarId) : string.Empty;
                    newValue = int.TryParse(change.NewValue, out calendarId) ? SafeGetName(this.calendarsCache, calendarId) : string.Empty;
                    break;
                case ChangeType.AccessProfile_AllowedComponents:
                case ChangeType.AccessProfile_DeniedComponents:
                    // Component ids become "SC" plus the component's code; ids without a code stay
                    // as given.
                    originalValue = this.TransformComponentId(change.OriginalValue);
                    newValue = this.TransformComponentId(change.NewValue);
                    break;
                case ChangeType.Component_DeniedMedia:
                case ChangeType.Component_AllowedMedia:
                    // Medium ids become "MC" plus the medium's code in the same way.
                    originalValue = this.TransformMediumId(change.OriginalValue);
                    newValue = this.TransformMediumId(change.NewValue);
                    break;
                case ChangeType.Medium_AccessProfiles:
                    int accessProfileId;
                    originalValue = int.TryParse(change.OriginalValue, out accessProfileId) ? SafeGetName(this.accessProfilesCache, accessProfileId) : string.Empty;
                    newValue = int.TryParse(change.NewValue, out accessProfileId) ? SafeGetName(this.accessProfilesCache, accessProfileId) : string.Empty;
                    break;
                // Battery-off status and validation mode ids become localized enum names through
                // the handler manager's id-to-name maps.
                case ChangeType.Component_BatteryOffStatus:
                    originalValue = this.TransformBatteryOffStatus(change.OriginalValue);
                    newValue = this.TransformBatteryOffStatus(change.NewValue);
                    break;
                case ChangeType.Component_ValidationMode:
                    originalValue = this.TransformValidationMode(change.OriginalValue);
                    newValue = this.TransformValidationMode(change.NewValue);
                    break;
                case ChangeType.VntDevice_Language:
                    // Keys one to five select the localized language name; the dictionary is
                    // rebuilt each time this case runs.
                    var lang = new Dictionary<int, string>
                        {
                            { 1, VntLanguage.EnumNames.German },     // De
                            { 2, VntLanguage.EnumNames.French },     // Fr
                            { 3, VntLanguage.EnumNames.English },    // En
                            { 4, VntLanguage.EnumNames.Dutch },      // Nl
                            { 5, VntLanguage.EnumNames.Italian }     // It
                        };

                    // Blank values show as empty. A non-blank value must parse as an integer from
                    // one to five, otherwise int.Parse or the dictionary indexer throws.
                    originalValue = string.IsNullOrWhiteSpace(change.OriginalValue) ? string.Empty : lang[int.Parse(change.OriginalValue)];
                    newValue = string.IsNullOrWhiteSpace(change.NewValue) ? string.Empty : lang[int.Parse(change.NewValue)];
                    break;
                case ChangeType.UiuDevice_Component1_Status:
                case ChangeType.UiuDevice_Component2_Status:
                case ChangeType.UiuDevice_Component3_Status:
                case ChangeType.UiuDevice_Component4_Status:
                case ChangeType.UiuDevice_Component5_Status:
                case ChangeType.UiuDevice_Component6_Status:
                case ChangeType.UiuDevice_Component1_OpenTimeout:
                case ChangeType.UiuDevice_Component2_OpenTimeout:
                case ChangeType.UiuDevice_Component3_OpenTimeout:
                case ChangeType.UiuDevice_Component4_OpenTimeout:
                case ChangeType.UiuDevice_Component5_OpenTimeout:
                case ChangeType.UiuDevice_Component6_OpenTimeout:
                case ChangeType.UiuDevice_Component1_LockTimeout:
                case ChangeType.UiuDevice_Component2_LockTimeout:
                case ChangeType.UiuDevice_Component3_LockTimeout:
                case ChangeType.UiuDevice_Component4_LockTimeout:
                case ChangeType.UiuDevice_Component5_LockTimeout:
                case ChangeType.UiuDevice_Component6_LockTimeout:
                case ChangeType.UiuDevice_Component1_CylinderCode:
                case ChangeType.UiuDevice_Component2_CylinderCode:
                case ChangeType.UiuDevice_Component3_CylinderCode:
                case ChangeType.UiuDevice_Component4_CylinderCode:
                case ChangeType.UiuDevice_Component5_CylinderCode:
                case ChangeType.UiuDevice_Component6_CylinderCode:
                    // Each value must contain at least one '|', and the part after the first one
                    // is shown. A value without '|' makes the index throw
                    // IndexOutOfRangeException, and a value with more pipes shows only the second
                    // part.
                    originalValue = change.OriginalValue.Split('|')[1];
                    newValue = change.NewValue.Split('|')[1];
                    break;
                default:
                    originalValue = change.OriginalValue;
                    newValue = change.NewValue;
                    break;
            }
        }

        /// <summary>
        /// Maps a battery-off status id to its localized name through the handler manager's
        /// id-to-name dictionary, fetched on each call because it has no cache here.
        /// </summary>
        private string TransformBatteryOffStatus(string value)
        {
            int id;
            // The TryParse result is ignored; a non-numeric value leaves id at zero, so the lookup
            // uses key 0 and shows whatever name, if any, is stored under 0.
            int.TryParse(value, out id);
            string name;
            if (this.changeHandlerManager.GetBatteryOffStatusIdsAndNames().TryGetValue(id, out name))
            {
                return Localization.Model.ElectronicComponent.BatteryOffStatus.EnumNames.ResourceManager.LocalizeKeyCode(name);
            }

            return CommonStrings.NotAvailable;
        }

        private string TransformValidationMode(string value)
        {
            int id;
            int.TryParse(value, out id);
            string name;
            if (this.changeHandlerManager.GetValidationModeIdsAndNames().TryGetValue(id, out name))
            {
                // The name from the handler manager serves as a key into the validation mode
                // resource manager via LocalizeKeyCode; ids without a name give NotAvailable.
                return Localization.Model.ElectronicComponent.ValidationMode.EnumNames.ResourceManager.LocalizeKeyCode(name);
            }

            return CommonStrings.NotAvailable;
        }

        /// <summary>
        /// Example: id "12" whose medium code is 345 becomes "MC345"; a non-numeric value or an id
        /// without a code comes back unchanged.
        /// </summary>
        private string TransformMediumId(string value)
        {
            int id;
            int code;
            if (int.TryParse(value, out id) && this.mediumCodesCache.Value.TryGetValue(id, out code))
            {
                return "MC" + code;
            }

            return value;
        }

        private string TransformComponentId(string value)
        {
            int id;
            int code;
            if (int.TryParse(value, out id) && this.cylinderCodesCache.Value.TryGetValue(id, out code))
            {
                // Same pattern as for media, with the SC prefix and the cylinder code cache.
                return "SC" + code;
            }

            return value;
        }

        /// <summary>
        /// Looks up a name by id, which forces the cache to load on first use; a missing id gives
        /// the NotAvailable text rather than an exception.
        /// </summary>
        private static string SafeGetName(Lazy<IDictionary<int, string>> nameDictionary, int index)
        {
            string name;
            if (nameDictionary.Value.TryGetValue(index, out name))
            {
                return name;
            }

            return CommonStrings.NotAvailable;
        }

        /// <summary>
        /// For number maps the number is formatted with the invariant culture, so id 3 mapped to
        /// 1205 returns "1205".
        /// </summary>
        private static string SafeGetName(Lazy<IDictionary<int, int>> numberDictionary, int index)
        {
            int number;
            if (numberDictionary.Value.TryGetValue(index, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }

            return CommonStrings.NotAvailable;
        }

        private static string SafeGetName(Lazy<IReadOnlyDictionary<int, int>> numberDictionary, int index)
        {
            int number;
            if (numberDictionary.Value.TryGetValue(index, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }

            return CommonStrings.NotAvailable;
        }

        /// <summary>
        /// Reads the localization arrays by position rather than by key.
        /// </summary>
        private static string SafeGetName(string[] nameList, int index)
        {
            // Guards against a null array and against indexes out of range, including the negative
            // index that a zero id minus one produces.
            if ((nameList != null) && index >= 0 && nameList.Length > index)
            {
                return nameList[index];
            }

            return CommonStrings.NotAvailable;
        }

        /// <summary>
        /// Builds the label for a time zone change on a time profile and replaces both values with
        /// readable time zone text. A value that TimeZone.TryParse rejects keeps what
        /// SetOriginalAndNewValue set, which for these types is the raw string.
        /// </summary>
        private string LocalizeTimeZones(IChange change, Lazy<IDictionary<int, string>> timeProfileNames, ref string originalValue, ref string newValue)
        {
            // The state texts are built once per instance on first use. Their order matters,
            // because state id n reads entry n-1, so 1 gives Inactive and 5 gives Unlimited.
            this.timeZoneStateLocalizations = this.timeZoneStateLocalizations ??
                new[]
                    {
                        Localization.Model.TimeProfiles.TimeZoneState.EnumNames.Inactive,
                        Localization.Model.TimeProfiles.TimeZoneState.EnumNames.ToBeDefined,
                        Localization.Model.TimeProfiles.TimeZoneState.EnumNames.Forbidden,
                        Localization.Model.TimeProfiles.TimeZoneState.EnumNames.Limited,
                        Localization.Model.TimeProfiles.TimeZoneState.EnumNames.Unlimited
                    };

            // Day texts likewise go by day value minus one: 1 gives Monday, 7 gives Sunday, and 8
            // to 11 give the four free days.
            this.dayLocalizations = this.dayLocalizations ??
                new[]
                    {
                        DayStrings.Monday,
                        DayStrings.Tuesday,
                        DayStrings.Wednesday,
                        DayStrings.Thursday,
                        DayStrings.Friday,
                        DayStrings.Saturday,
                        DayStrings.Sunday,
                        DayStrings.Free1,
                        DayStrings.Free2,
                        DayStrings.Free3,
                        DayStrings.Free4
                    };

            TimeZone timeZone;
            // The same timeZone variable serves both parses; each TryParse assigns it before it is
            // read.
            if (TimeZone.TryParse(change.OriginalValue, out timeZone))
            {
                originalValue = ToChangeTranslation(timeZone, this.timeZoneStateLocalizations, this.dayLocalizations);
            }

            if (TimeZone.TryParse(change.NewValue, out timeZone))
            {
                newValue = ToChangeTranslation(timeZone, this.timeZoneStateLocalizations, this.dayLocalizations);
            }

            // The profile is found by the change's entity id in the cache passed in, so the caller
            // decides between component and medium profiles.
            return string.Format(ChangeStrings.ChangeOfTimeZoneOnTimeProfile_Name, SafeGetName(timeProfileNames, change.EntityId));
        }

        private static string DateStringToChangeTranslation(string value)
        {
            DateTime dateTime;

            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                return value;
            }

            // Because formatting uses the current culture, the same stored date reads differently
            // under different user locales.
            return dateTime.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Output has parts separated by "; ": the state, three time ranges, then the active days
        /// joined by ", ". Example: state 4, ranges 08:00–12:00, 13:00–17:00 and 00:00–00:00, with
        /// only Monday active, gives "Limited; 08:00, 12:00; 13:00, 17:00; 00:00, 00:00; Monday". A
        /// null time zone gives empty text.
        /// </summary>
        private static string ToChangeTranslation(TimeZone timeZone, string[] timeZoneStateTranslations, string[] dayTranslations)
        {
            if (timeZone == null)
            {
                return string.Empty;
            }

            // ResetState runs on the parsed object before the state id, times and days are read,
            // so the printed text reflects the object after that call.
            TimeZoneHelper.ResetState(timeZone);
            var builder = new StringBuilder();
            builder.Append(SafeGetName(timeZoneStateTranslations, timeZone.TimeZoneStateId - 1));
            builder.Append("; ");
            builder.Append(ToChangeTranslation(timeZone.Time1, ", "));
            builder.Append("; ");
            builder.Append(ToChangeTranslation(timeZone.Time2, ", "));
            builder.Append("; ");
            builder.Append(ToChangeTranslation(timeZone.Time3, ", "));
            builder.Append("; ");

            // Days are visited in the order TimeZoneHelper.Days yields them, and only active ones
            // are appended.
            foreach (var day in TimeZoneHelper.Days)
            {
                if (TimeZoneHelper.IsActive(timeZone, day))
                {
                    builder.Append(SafeGetName(dayTranslations, (int)day - 1));
                    builder.Append(", ");
                }
            }

            // Drops the last two characters: the trailing ", " after the last day, or the "; "
            // after the third range when no day is active, so the text never ends in a separator.
            builder.Remove(builder.Length - 2, 2);
            return builder.ToString();
        }

        /// <summary>
        /// Start and end are joined by the delimiter; for example, 08:00 and 17:30 with ", " give
        /// "08:00, 17:30".
        /// </summary>
        private static string ToChangeTranslation(TimeRange timeRange, string delimiter)
        {
            return ToChangeTranslation(timeRange.StartTime) + delimiter + ToChangeTranslation(timeRange.EndTime);
        }

        private static string ToChangeTranslation(TimeSpan timeSpan)
        {
            // Times at or above the range maximum print as "24:00", which the hh:mm format below
            // cannot produce because its hours stop at 23.
            if (timeSpan >= TimeRange.MaximumTime)
            {
                return "24:00";
            }

            if (timeSpan < TimeRange.MinimumTime)
            {
                // Times below the minimum are clamped to it before formatting.
                timeSpan = TimeRange.MinimumTime;
            }

            // Example: 7 hours 5 minutes prints "07:05".
            return timeSpan.ToString("hh\\:mm");
        }

        /// <summary>
        /// Output is the short date in the current culture, a literal English word pair for yearly
        /// repetition, then the holiday type name or NotAvailable; a null detail gives empty text.
        /// </summary>
        private static string ToChangeTranslation(CalendarDetail calendarDetail, Lazy<IDictionary<int, string>> holidayTypeNames)
        {
            if (calendarDetail == null)
            {
                return string.Empty;
            }

            var repeatsYearly = calendarDetail.RepeatYearly ? "repeating" : "no repeating";
            return string.Format("{0}; {1}; {2}", calendarDetail.Date.ToShortDateString(), repeatsYearly, SafeGetName(holidayTypeNames, calendarDetail.HolidayTypeId));
        }
    }
}
