/*
 * Works out which features and option values an electronic component supports from its cylinder
 * type, media philosophy id and firmware version string, and writes the results onto an
 * ElectronicComponent. Version strings are split into a prefix, a number parsed from the fourth
 * character on, and a three-character suffix. Most checks switch on the prefix and sometimes also
 * require a minimum number. SetElectronicComponentFunctions runs every capability check.
 * SetElectronicComponentDefaults calls it and then resets settings the firmware cannot support.
 * ReplaceFocusProComponent copies hardware data from a replacement and reapplies defaults when the
 * prefix changes. The class holds no state beyond constants.
 */
namespace ObroRio.EasyAccess.Common.Core.Firmware
{
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Media;
    using System.Collections.Generic;
    using System.Linq;

    public class ComponentsFirmware : IComponentsFirmware
    {
        public const string Ac = "AC";
        public const string Act = "ACT";
        public const string Am = "AM";
        public const string At = "AT";
        public const string Bv = "BV";
        public const string Dh = "DH";
        public const string Dl = "DL";
        public const string Dk = "DK";
        public const string Dz = "DZ";
        public const string Dg = "DG";
        public const string Eg = "EG";
        public const string Ek = "EK";
        public const string Elk = "ELK";
        public const string Els = "ELS";
        public const string Nk = "NK";
        public const string Nkt = "NKT";
        public const string On = "ON";
        public const string Rn = "RN";
        public const string Sk = "SK";
        public const string Sl = "SL";

        public static readonly int MaxBatteryLog = 255;

        public static readonly int MinBatteryLog = 1;

        public static readonly int MaxTransactionLog = 5;

        public static readonly int MinTransactionLog = 1;

        /// <summary>
        /// Returns 2000 for standard and advanced cylinders, 50 for easy, dynamic and focus
        /// cylinders, and 0 for any other type id.
        /// </summary>
        public int MaximumTransactionCount(int cylinderType)
        {
            switch (cylinderType)
            {
                case (int)ComponentType.CylinderStandard:
                case (int)ComponentType.CylinderAdvanced:
                    return 2000;

                case (int)ComponentType.CylinderEasy:
                case (int)ComponentType.CylinderDynamic:
                case (int)ComponentType.CylinderFocus:
                    return 50;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// True only for standard, focus and advanced cylinders. Unknown type ids give false.
        /// </summary>
        public bool RealTimeClockEnabled(int cylinderType)
        {
            switch (cylinderType)
            {
                case (int)ComponentType.CylinderStandard:
                case (int)ComponentType.CylinderFocus:
                case (int)ComponentType.CylinderAdvanced:
                    return true;

                case (int)ComponentType.CylinderEasy:
                case (int)ComponentType.CylinderDynamic:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Summertime support follows the real-time clock check exactly.
        /// </summary>
        public bool SummertimeAvailable(int cylinderType)
        {
            return RealTimeClockEnabled(cylinderType);
        }

        public bool CalendarEnabled(int cylinderType)
        {
            return this.GetCylinderTypesAllowingCalendar().Contains(cylinderType);
        }

        /// <summary>
        /// Returns a new array on every call, so callers can modify it without affecting later
        /// calls.
        /// </summary>
        public int[] GetCylinderTypesAllowingCalendar()
        {
            return new[] { (int)ComponentType.CylinderFocus, (int)ComponentType.CylinderAdvanced, (int)ComponentType.CylinderStandard };
        }

        /// <summary>
        /// True only for the Html and Mifare philosophies. Every other philosophy id gives false.
        /// </summary>
        public bool CalendarStoreType(int mediaPhilosophy)
        {
            switch (mediaPhilosophy)
            {
                case (int)MediaPhilosophy.Html:
                case (int)MediaPhilosophy.Mifare:
                    return true;

                case (int)MediaPhilosophy.Desfire:
                case (int)MediaPhilosophy.SmartCard:
                case (int)MediaPhilosophy.EasyClix:
                case (int)MediaPhilosophy.EasySigns:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Depends only on the version prefix. An empty prefix, from a null, blank or too-short
        /// version, falls to the default case and gives false.
        /// </summary>
        public bool FreepassModeEnabled(string softwareVersion)
        {
            switch (this.GetSoftwareVersionPrefix(softwareVersion))
            {
                case Ac:
                case Am:
                case Act:
                case Bv:
                case Dh:
                case Dg:
                case Dl:
                case Dk:
                case Dz:
                case Eg:
                case Ek:
                case Elk:
                case Els:
                    return true;

                case Sk:
                case Sl:
                    // For example, "SK 600" gives prefix "SK" and number 600, which qualifies. "SK
                    // 512" does not.
                    return this.GetSoftwareVersionNumber(softwareVersion) >= 600;

                case At:
                case Nk:
                case Nkt:
                case On:
                case Rn:
                default:
                    return false;
            }
        }

        /// <summary>
        /// The cylinder type is not consulted, so this matches FreepassModeEnabled.
        /// </summary>
        public bool FreepassModeMediumOptionEnabled(int cylinderType, string softwareVersion)
        {
            return this.FreepassModeEnabled(softwareVersion);
        }

        /// <summary>
        /// Requires freepass support first, and then a standard or advanced cylinder.
        /// </summary>
        public bool FreepassModeTimeOptionEnabled(int cylinderType, string softwareVersion)
        {
            if (!this.FreepassModeEnabled(softwareVersion))
            {
                return false;
            }

            switch (cylinderType)
            {
                case (int)ComponentType.CylinderStandard:
                case (int)ComponentType.CylinderAdvanced:
                    return true;

                case (int)ComponentType.CylinderEasy:
                case (int)ComponentType.CylinderDynamic:
                case (int)ComponentType.CylinderFocus:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the same result as the time option for every input.
        /// </summary>
        public bool FreepassModeMediumTimeOptionEnabled(int cylinderType, string softwareVersion)
        {
            return this.FreepassModeTimeOptionEnabled(cylinderType, softwareVersion);
        }

        /// <summary>
        /// Permanent is always listed first. For an advanced cylinder with version "DK_0600" the
        /// result is Permanent, Medium, Time, MediumTime. A focus cylinder with the same version
        /// gets Permanent, Medium. An unknown prefix leaves only Permanent.
        /// </summary>
        public int[] AvailableFreepassModeValues(int cylinderType, string softwareVersion)
        {
            List<int> availableModes = new List<int>()
                                           {
                                               FreepassMode.Permanent
                                           };

            if (this.FreepassModeMediumOptionEnabled(cylinderType, softwareVersion))
            {
                availableModes.Add(FreepassMode.Medium);
            }

            if (this.FreepassModeTimeOptionEnabled(cylinderType, softwareVersion))
            {
                availableModes.Add(FreepassMode.Time);
            }

            if (this.FreepassModeMediumTimeOptionEnabled(cylinderType, softwareVersion))
            {
                availableModes.Add(FreepassMode.MediumTime);
            }

            return availableModes.ToArray();
        }

        /// <summary>
        /// Only advanced cylinders qualify, and only with the AC, AM, ELK or ELS prefixes.
        /// </summary>
        public bool HasVisualSignalingFunction(int cylinderType, string softwareVersion)
        {
            if (cylinderType != (int)ComponentType.CylinderAdvanced)
            {
                return false;
            }

            string swVersionPrefix = this.GetSoftwareVersionPrefix(softwareVersion);
            if (swVersionPrefix == Ac
                || swVersionPrefix == Am
                || swVersionPrefix == Elk
                || swVersionPrefix == Els)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the visual check, this is limited to advanced cylinders, but it accepts a wider set
        /// of prefixes.
        /// </summary>
        public bool HasSoundSignalingFunction(int cylinderType, string softwareVersion)
        {
            if (cylinderType != (int)ComponentType.CylinderAdvanced)
            {
                return false;
            }

            string swVersionPrefix = this.GetSoftwareVersionPrefix(softwareVersion);
            switch (swVersionPrefix)
            {
                case Ac:
                case Am:
                case Dh:
                case Dg:
                case Dk:
                case Dl:
                case Eg:
                case Ek:
                case Elk:
                case Els:
                case Nk:
                case Sk:
                case Sl:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Advanced cylinders only. Prefixes without an explicit case give false.
        /// </summary>
        public bool HasBatteryOffStatusFunction(int cylinderType, string softwareVersion)
        {
            if (cylinderType != (int)ComponentType.CylinderAdvanced)
            {
                return false;
            }

            string swVersionPrefix = this.GetSoftwareVersionPrefix(softwareVersion);
            switch (swVersionPrefix)
            {
                case Dl:
                case Dk:
                case Dg:
                case Dh:
                case Eg:
                case Ek:
                case Sk:
                case Sl:
                case Nk:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Disabled is always offered. Closed and Open are added in that order, and only when
        /// battery-off status is supported.
        /// </summary>
        public int[] AvailableBatteryOffValues(int cylinderType, string softwareVersion)
        {
            List<int> availableValues = new List<int>()
                {
                    BatteryOffStatus.Disabled
                };

            if (this.HasBatteryOffStatusFunction(cylinderType, softwareVersion))
            {
                availableValues.Add(BatteryOffStatus.Closed);
                availableValues.Add(BatteryOffStatus.Open);
            }

            return availableValues.ToArray();
        }

        /// <summary>
        /// The media philosophy is checked first: anything other than SmartCard or Desfire gives
        /// false whatever the version.
        /// </summary>
        public bool CanWriteTransactionLogOnMedium(int mediaPhilosophy, string softwareVersion)
        {
            if (mediaPhilosophy != (int)MediaPhilosophy.SmartCard && mediaPhilosophy != (int)MediaPhilosophy.Desfire)
            {
                return false;
            }

            switch (this.GetSoftwareVersionPrefix(softwareVersion))
            {
                case Ac:
                case Act:
                case At:
                case Bv:
                case Dl:
                case Dh:
                case Dg:
                case Dk:
                case Dz:
                case Eg:
                case Ek:
                case Elk:
                case Els:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false for every input. Neither argument is read.
        /// </summary>
        public bool CylinderCodeListOnMedium(int mediaPhilosophy, int softwareConfiguration)
        {
            return false;
        }

        /// <summary>
        /// An exclusion list, so any prefix not named here, including the empty prefix from a
        /// missing version, gives true.
        /// </summary>
        public bool CylinderCodeListSyncOnMediumCmdSupport(string softwareVersion)
        {
            string swVersionPrefix = this.GetSoftwareVersionPrefix(softwareVersion);
            if (swVersionPrefix == Nk
                || swVersionPrefix == Nkt
                || swVersionPrefix == On
                || swVersionPrefix == Rn
                || swVersionPrefix == Sl
                || swVersionPrefix == Sk)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs one of the four listed philosophies and the AC, ACT, ELK or ELS prefix. The
        /// version is parsed only inside that branch.
        /// </summary>
        public bool HasOperationModeLed(int mediaPhilosophy, string softwareVersion)
        {
            switch (mediaPhilosophy)
            {
                case (int)MediaPhilosophy.SmartCard:
                case (int)MediaPhilosophy.Desfire:
                case (int)MediaPhilosophy.EasyClix:
                case (int)MediaPhilosophy.EasySigns:
                    string swVersionPrefix = this.GetSoftwareVersionPrefix(softwareVersion);
                    if (swVersionPrefix == Ac || swVersionPrefix == Act || swVersionPrefix == Elk
                        || swVersionPrefix == Els)
                    {
                        return true;
                    }

                    return false;

                default:
                    return false;
            }
        }

        public bool CanCollectBatteryLog(int mediaPhilosophy, string softwareVersion)
        {
            switch (mediaPhilosophy)
            {
                case (int)MediaPhilosophy.SmartCard:
                case (int)MediaPhilosophy.Desfire:
                case (int)MediaPhilosophy.EasyClix:
                case (int)MediaPhilosophy.EasySigns:
                    switch (this.GetSoftwareVersionPrefix(softwareVersion))
                    {
                        case Ac:
                            // The suffix is the last three characters as given. It is not
                            // uppercased, so "AC 60x" does not match "60X".
                            return this.GetSoftwareVersionSuffix(softwareVersion) == "60X";
                        case Bv:
                            // BV firmware needs number 200 or higher. For example, "BV_0210"
                            // parses to 210.
                            return this.GetSoftwareVersionNumber(softwareVersion) >= 200;
                        case Dz:
                        case Dl:
                        case Dk:
                        case Dh:
                        case Dg:
                        case Eg:
                        case Ek:
                        case Nk:
                            return true;

                        default:
                            return false;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the HasLogBatteryStatusFunction flag instead of recomputing it, so
        /// SetElectronicComponentFunctions must have run for the result to reflect the current
        /// version.
        /// </summary>
        public int MaxBatteryLogCount(ElectronicComponent component)
        {
            if (!component.HasLogBatteryStatusFunction)
            {
                return 0;
            }

            return 30;
        }

        public bool CanCollectTransactionLog(int mediaPhilosophy, int cylinderModel, string softwareVersion, int softwareConfigId)
        {
            switch (mediaPhilosophy)
            {
                case (int)MediaPhilosophy.SmartCard:
                case (int)MediaPhilosophy.Desfire:
                case (int)MediaPhilosophy.EasyClix:
                case (int)MediaPhilosophy.EasySigns:
                    // Any configuration id other than 1 disables transaction logging, even for
                    // prefixes listed below.
                    if (softwareConfigId != 1)
                    {
                        return false;
                    }

                    switch (this.GetSoftwareVersionPrefix(softwareVersion))
                    {
                        case Dh:
                        case Dg:
                        case Dk:
                        case Dl:
                        case Dz:
                        case Eg:
                        case Ek:
                        case Elk:
                        case Els:
                            return true;
                        case Ac:
                            return this.GetSoftwareVersionNumber(softwareVersion) >= 200;
                        case Act:
                            return this.GetSoftwareVersionNumber(softwareVersion) >= 200;
                        case Bv:
                            return this.GetSoftwareVersionNumber(softwareVersion) >= 200;
                        case Nk:
                            return this.GetSoftwareVersionNumber(softwareVersion) >= 600;
                        default:
                            return false;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Depends on HasLogTransactionsFunction being set by SetElectronicComponentFunctions. It
        /// returns 0 until that flag is true.
        /// </summary>
        public int MaxTransactionLogCount(ElectronicComponent component)
        {
            if (!component.HasLogTransactionsFunction)
            {
                return 0;
            }

            return 30;
        }

        /// <summary>
        /// Configuration id 1 is required first. NK, SK and SL then also need version number 600 or
        /// higher.
        /// </summary>
        public bool AllowAccessOnError(string softwareVersion, int softwareConfigId)
        {
            if (softwareConfigId != 1)
            {
                return false;
            }

            switch (this.GetSoftwareVersionPrefix(softwareVersion))
            {
                case Ac:
                case Act:
                case Bv:
                case Dz:
                case Dl:
                case Dk:
                case Dg:
                case Dh:
                case Eg:
                case Ek:
                case Elk:
                case Els:
                    return true;
                case Nk:
                case Sk:
                case Sl:
                    return this.GetSoftwareVersionNumber(softwareVersion) >= 600;

                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for advanced cylinders.
        /// </summary>
        public bool SupportsValidationMode(int cylinderTypeId)
        {
            return cylinderTypeId == (int)ComponentType.CylinderAdvanced;
        }

        /// <summary>
        /// Each flag is computed straight from the component's TypeId, SwVersion, SwConfigId and
        /// ModelId and the given philosophy, never from flags set earlier in this method, so the
        /// assignments can be reordered.
        /// </summary>
        public void SetElectronicComponentFunctions(ElectronicComponent electronicComponent, int mediaPhilosophy)
        {
            electronicComponent.HasRealTimeClock = this.RealTimeClockEnabled(electronicComponent.TypeId);
            electronicComponent.MaxTransactionLimit = this.MaximumTransactionCount(electronicComponent.TypeId);
            electronicComponent.CalendarEnabled = this.CalendarEnabled(electronicComponent.TypeId);
            electronicComponent.CalendarType = this.CalendarStoreType(mediaPhilosophy);
            electronicComponent.FreepassEnabled = this.FreepassModeEnabled(electronicComponent.SwVersion);
            // Enabled if either the time option or the medium-time option is available for this
            // type and version.
            electronicComponent.FreepassTimeProfileEnabled = this.FreepassModeTimeOptionEnabled(electronicComponent.TypeId, electronicComponent.SwVersion) || this.FreepassModeMediumTimeOptionEnabled(electronicComponent.TypeId, electronicComponent.SwVersion);
            electronicComponent.HasSoundSignalingFunction = this.HasSoundSignalingFunction(electronicComponent.TypeId, electronicComponent.SwVersion);
            electronicComponent.HasVisualSignalingFunction = this.HasVisualSignalingFunction(electronicComponent.TypeId, electronicComponent.SwVersion);
            electronicComponent.BatteryOffStatusEnabled = this.HasBatteryOffStatusFunction(electronicComponent.TypeId, electronicComponent.SwVersion);
            electronicComponent.HasOperationModelLedFunction = this.HasOperationModeLed(mediaPhilosophy, electronicComponent.SwVersion);
            electronicComponent.HasWriteTransactionOnMediumFunction = this.CanWriteTransactionLogOnMedium(mediaPhilosophy, electronicComponent.SwVersion);
            electronicComponent.HasCylinderCodeListOnMediumFunction = this.CylinderCodeListOnMedium(mediaPhilosophy, electronicComponent.SwConfigId);
            electronicComponent.HasLogTransactionsFunction = this.CanCollectTransactionLog(mediaPhilosophy, electronicComponent.ModelId, electronicComponent.SwVersion, electronicComponent.SwConfigId);
            electronicComponent.HasLogBatteryStatusFunction = this.CanCollectBatteryLog(mediaPhilosophy, electronicComponent.SwVersion);
        }

        /// <summary>
        /// Refreshes the capability flags first, because the checks below read FreepassEnabled,
        /// BatteryOffStatusEnabled and the signaling flags.
        /// </summary>
        public void SetElectronicComponentDefaults(ElectronicComponent electronicComponent, int mediaPhilosophy)
        {
            this.SetElectronicComponentFunctions(electronicComponent, mediaPhilosophy);
            // A missing mode id (0) is treated like unsupported freepass. Both cases reset to
            // permanent mode, with no time profile and fresh start and end dates.
            if (!electronicComponent.FreepassEnabled || electronicComponent.FreepassModeId == default(int))
            {
                electronicComponent.FreepassModeId = FreepassMode.Permanent;
                electronicComponent.ComponentTimeProfileId = null;
                electronicComponent.StartDate = new ActivableDate();
                electronicComponent.EndDate = new ActivableDate();
            }

            if (!electronicComponent.BatteryOffStatusEnabled)
            {
                electronicComponent.BatteryOffStatusId = BatteryOffStatus.Disabled;
            }
            else
            {
                // An existing Closed or Open choice is kept. Only 0 or Disabled is changed to
                // Open.
                if (electronicComponent.BatteryOffStatusId == default(int)
                    || electronicComponent.BatteryOffStatusId == BatteryOffStatus.Disabled)
                {
                    electronicComponent.BatteryOffStatusId = BatteryOffStatus.Open;
                }
            }

            // Signaling is switched on for every function the firmware has and off for the rest,
            // overwriting earlier values.
            electronicComponent.SoundSignaling = electronicComponent.HasSoundSignalingFunction;
            electronicComponent.VisualSignaling = electronicComponent.HasVisualSignalingFunction;
        }

        /// <summary>
        /// DG and DZ prefixes map to Euro profile mounting. Everything else, including an empty
        /// prefix, maps to half cylinder.
        /// </summary>
        public int GetComponentCylinderMountingType(string softwareVersion)
        {
            string prefix = this.GetSoftwareVersionPrefix(softwareVersion);
            if (prefix == Dg || prefix == Dz)
            {
                return (int)ComponentMountingType.EuroProfile;
            }

            return (int)ComponentMountingType.HalfCylinder;
        }

        /// <summary>
        /// Returns the advanced cylinder type for every input. The version is not read.
        /// </summary>
        public int GetComponentCylinderModel(string softwareVersion)
        {
            return (int)ComponentType.CylinderAdvanced;
        }

        /// <summary>
        /// Marks the original as replaced and copies the replacement's hardware, version, status
        /// and battery data onto it. Identity and settings not listed here stay on the original.
        /// </summary>
        public void ReplaceFocusProComponent(ElectronicComponent original, ElectronicComponent replacement)
        {
            // Computed before SwVersion is overwritten below. Computing it afterwards would always
            // compare equal prefixes.
            bool isSwChange = this.GetSoftwareVersionPrefix(original.SwVersion)
                              != this.GetSoftwareVersionPrefix(replacement.SwVersion);

            original.FunctionalStatusId = FunctionalStatus.Replaced;
            original.SwVersion = replacement.SwVersion;
            original.SwConfigId = replacement.SwConfigId;
            original.MountingTypeId = replacement.MountingTypeId;
            original.ArticleNumber = replacement.ArticleNumber;
            original.Description1 = replacement.Description1;
            original.Description2 = replacement.Description2;
            original.BatchNumber = replacement.BatchNumber;
            original.KeyCodeMax = replacement.KeyCodeMax;
            original.ModelId = replacement.ModelId;
            original.TypeId = replacement.TypeId;
            original.Count = replacement.Count;
            original.Status = replacement.Status;
            original.SummerTimeStart = replacement.SummerTimeStart;
            original.SummerTimeEnd = replacement.SummerTimeEnd;
            original.BatteryStatusId = replacement.BatteryStatusId;
            original.BatteryStatusDate = replacement.BatteryStatusDate;
            // Defaults, and with them all function flags, are recalculated with the Mifare
            // philosophy only when the prefix changes. For example, "DK_0600" replaced by
            // "DK_0700" keeps the existing flags.
            if (isSwChange)
            {
                this.SetElectronicComponentDefaults(original, (int)MediaPhilosophy.Mifare);
            }
        }

        /// <summary>
        /// Returns an empty string for null, blank, or fewer than three characters.
        /// </summary>
        private string GetSoftwareVersionPrefix(string softwareVersion)
        {
            if (string.IsNullOrWhiteSpace(softwareVersion) || softwareVersion.Length < 3)
            {
                return string.Empty;
            }

            // Cuts at the first space or underscore anywhere in the string, or after three
            // characters if there is none. "DK_0600" gives "DK", "ACT612" gives "ACT", and "DK600"
            // gives "DK6", which matches no case.
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[ _]");
            System.Text.RegularExpressions.Match match = rgx.Match(softwareVersion);
            int index = 3;
            if (match.Success)
            {
                index = match.Index;
            }

            // The result is uppercased and trimmed, so "elk 12" gives "ELK". A separator at
            // position 0 gives an empty prefix.
            var prefix = softwareVersion.Substring(0, index).ToUpper();
            return prefix.Trim();
        }

        /// <summary>
        /// Parses everything after the first three characters, whatever the prefix length. Anything
        /// shorter than four characters gives 0.
        /// </summary>
        private int GetSoftwareVersionNumber(string softwareVersion)
        {
            if (string.IsNullOrWhiteSpace(softwareVersion) || softwareVersion.Length < 4)
            {
                return 0;
            }

            int number;
            // The parse result is not checked. A failed parse leaves number at 0, so "AC_6.0"
            // counts as version 0.
            int.TryParse(softwareVersion.Substring(3), out number);
            return number;
        }

        /// <summary>
        /// Returns the last three characters unchanged, or an empty string when the version is
        /// null, blank or too short.
        /// </summary>
        private string GetSoftwareVersionSuffix(string softwareVersion)
        {
            if (string.IsNullOrWhiteSpace(softwareVersion) || softwareVersion.Length < 3)
            {
                return string.Empty;
            }

            return softwareVersion.Substring(softwareVersion.Length - 3);
        }
    }
}
