using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;

using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision;

using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;

using System.Diagnostics.CodeAnalysis;
using GalleTec.Utility.Core;
using GalleTec.Utility.Core.Collections;
using GalleTec.Protocols.Seams.Core;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.SepCommands;


namespace ObroRio.EasyAccess.Data.Formatters
{
    /// <summary>
    /// Formatter for InternalSymbio sites.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class FocusFormatter : VisionFormatter, IFormatter
    {
        private readonly IComponentsManager componentsManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="FocusFormatter"/> class.
        /// </summary>
        public FocusFormatter(
            IComponentsManager componentsManager,
            IComponentsFirmware componentFirmware,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager)
            : base(componentFirmware)
        {
            this.componentsManager = componentsManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
        }

        /// <summary>
        /// Generates the complete set of commands to be used when writing to a Medium.
        /// </summary>
        private List<MediumCommand> GenerateMediumCommandsFull(StandardUseElectronicMedium medium)
        {
            List<MediumCommand> commands = new List<MediumCommand>();

            var data = this.mediaManager.GetElectronicMediumForMutationFull(medium.Id, Philosophy.Focus);
            var accessProfile = data.Item2;
            var timeZones = data.Item3;
            var cylinderList = data.Item4;

            // select the Medium
            // still needs to be executed for the initial sequence
            var VisionSequence = this.SelectSequence(medium);
            // Sequences other than Initial, PureLegicMedium and VisionSymbioKey add no
            // SelectMedium here.
            if (VisionSequence == VisionMediumJobSequence.Initial)
            {
                commands.Add(new SelectMedium(false));
            }
            else if (VisionSequence == VisionMediumJobSequence.PureLegicMedium ||
                VisionSequence == VisionMediumJobSequence.VisionSymbioKey)
            {
                commands.Add(new SelectMedium(true));
            }

            // create new cylinder list on the Medium
            commands.Add(new EraseComponentList());

            // enable all Components in the new cylinder list
            cylinderList.ForEach2(compomentToAdd => {
                commands.Add(new EnableComponent(compomentToAdd.CylinderCode));
            });

            // add interlocking update
            commands.Add(new WriteCommunicationStatus(medium.HasCommunicationFunction));

            // write MediumStatus2
            commands.Add(new WriteMediumStatus2(medium.ValidationActive, medium.Article.ServiceFunctionId == ServiceFunction.BatteryChange, medium.Article.ServiceFunctionId == ServiceFunction.Removal));

            // write start date
            commands.Add(new WriteTimeZone(true, medium.StartDate));

            // write end date
            commands.Add(new WriteTimeZone(false, medium.EndDate));

            #region Write TimeZoneStatus

            {
                // The status is true only when the access profile has a medium time profile.
                // Without one, the forbidden zone below is written instead.
                commands.Add(new WriteTimeZoneStatus(accessProfile.MediumTimeProfileId != null ? true : false));
            }

            #endregion

            #region Write the time zones

            var unprocessedTimeZones = new List<VisionTimeZoneRecord>();
            if (accessProfile.MediumTimeProfileId != null)
            {
                foreach (var zone in timeZones)
                {
                    // Zones in any other state are skipped. Each accepted zone is expanded into
                    // one record per active day.
                    if (zone.TimeZoneStateId == TimeZoneState.Limited ||
                        zone.TimeZoneStateId == TimeZoneState.Unlimited ||
                        zone.TimeZoneStateId == TimeZoneState.Forbidden)
                    {
                        unprocessedTimeZones.AddRange(TimeZoneHelper.CreateActiveDaysList(zone).Select(dayId => { return new VisionTimeZoneRecord(dayId, zone); }));
                    }
                }
            }
            else
            {
                // Without a medium time profile, a generated forbidden zone is written for its
                // active days.
                var forbiddenZone = TimeZoneHelper.CreateNewForbiddenTimeZone(true);
                unprocessedTimeZones.AddRange(TimeZoneHelper.CreateActiveDaysList(forbiddenZone).Select(dayId => { return new VisionTimeZoneRecord(dayId, forbiddenZone); }));
            }

            foreach (var tzr in unprocessedTimeZones)
            {
                commands.Add(new WriteTimeZone(tzr));
            }

            #endregion
          
            #region Re-send normal Medium commands if VisionSymbioKey was used
            //Workaround, since GenerateMediumCommands supports complex cards, which contain a VisionSymbioKey.
            if (VisionSequence == VisionMediumJobSequence.VisionSymbioKey)
            {
                //Get all command except the first (since this is already written to the medium)
                var derivativeCommands = commands.Skip(1).ToList();

                //Write the rest necessary commands again
                commands.Add(new SelectMedium(false));
                commands.AddRange(derivativeCommands);
            }
            #endregion

            return commands;
        }


        /// <summary>
        /// Generates the commands to write a medium; the medium is rewritten in full.
        /// </summary>
        public IEnumerable<MediumCommand> GenerateMediumCommands(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges)
        {
            return this.GenerateMediumCommandsFull(medium);
        }

        /// <summary>
        /// Generates the live job commands for a given medium.
        /// </summary>
        /// <param name="medium">The medium for which to generate the commands.</param>
        /// <param name="mediumChanges">The <see cref="MediumChange"/> instances to be used when generating the medium commands.</param>
        /// <returns>The generated commands to be managed by a medium job manager.</returns>
        public IList<IJobCommand> GenerateMediumCommandsLive(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges)
        {
            List<IJobCommand> commands = new List<IJobCommand>();
            // SearchMedium is always the first command, ahead of everything GenerateMediumCommands
            // returns.
            commands.Add(new SearchMedium(true, false));
            commands.AddRange(this.GenerateMediumCommands(medium, mediumChanges));

            // A mutation number is added only when GenerateMediumCommands produced none itself.
            if (!commands.Any(cmd => cmd is WriteMutationNumber))
            {
                //if there are more than one SelectMedium's (the usual case)
                //insert mutation counter right before the last select medium
                if (commands.Count(cmd => cmd is SelectMedium) > 1)
                {
                    // With two or more SelectMedium commands, the number goes just before the last
                    // one, so it lands on the medium that was selected before it. It is then also
                    // appended at the end, which means it is written twice in that case.
                    int insertIndex = commands.FindLastIndex(cmd => cmd is SelectMedium);
                    commands.Insert(insertIndex, new WriteMutationNumber(medium.MutationNumber));
                }
                //in any case add it after all commands
                commands.Add(new WriteMutationNumber(medium.MutationNumber));
            }

            return commands;
        }

        /// <summary>
        /// Generates the complete set of commands to be used when writing to a Component.
        /// </summary>
        /// <exception cref="System.ArgumentException">If the given <see cref="IComponent"/> is null.</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]

        private IEnumerable<ComponentCommand> GenerateComponentCommandsFull(ElectronicComponent component)
        {
            // The check runs before the fetch, so a null argument never reaches the manager.
            if (component == null)
            {
                throw new ArgumentException("component");
            }

            var data = this.componentsManager.GetElectronicComponentForMutationFull(component.Id, Philosophy.Focus);
            // The parameter is replaced by the freshly fetched component, so every later check
            // uses the fetched values rather than the caller's.
            component = data.Item1;
            var mediaFromBothProfiles = data.Item2;
            var mediaFromSingleMediumProfiles = data.Item3;
            var timeZonesAndHolidays = data.Item4;
            var calendarDetails = data.Item5;

            List<ComponentCommand> commands = new List<ComponentCommand>();

            commands.Add(new ReadIdentification());

            if (ComponentFirmware.HasOperationModeLed((int)Philosophy.Focus, component.SwVersion))
            {
                var entity = new WriteLedConfig(component.OperationModeLed);
                commands.Add(entity);
            }

            // The blacklist is erased before the EnableMedium commands are added, so only the
            // current media are enabled.
            var entityEraseBlacklist = new EraseBlacklist();
            commands.Add(entityEraseBlacklist);

            // add whitelist for medium profiles
            mediaFromBothProfiles.ForEach2(medium =>
            {
                commands.Add(new EnableMedium(medium.MediumCode, Philosophy.Focus));
            });

            // The whitelist is erased before the InsertMedium commands are added. Keep this order,
            // because adding before erasing would wipe the new entries.
            var entityEraseVisionWhitelist = new EraseWhitelist();
            commands.Add(entityEraseVisionWhitelist);

            // add whitelist for single medum profiles
            mediaFromSingleMediumProfiles.ForEach2(medium =>
            {
                commands.Add(new InsertMedium(medium.MediumCode));
            });

            // vision specific commands
            if (ComponentFirmware.CylinderCodeListSyncOnMediumCmdSupport(component.SwVersion))
            {
                // Sent only when the firmware supports cylinder code list sync on medium commands.
                commands.Add(new WriteKeyScListSetup(false));
            }

            #region Write Freepass Mode

            // freepass mode / start, end dates
            if (ComponentFirmware.FreepassModeEnabled(component.SwVersion))
            {
                // Write the freepass mode
                {
                    var entity = new WriteFreepassMode(component.FreepassModeId);
                    commands.Add(entity);
                }
            }

            #endregion
            #region Write Freepass Start / End

            // Freepass times are written only for types with a real-time clock and one of the
            // freepass time options.
            if (ComponentFirmware.RealTimeClockEnabled(component.TypeId))
            {
                if (ComponentFirmware.FreepassModeMediumTimeOptionEnabled(component.TypeId, component.SwVersion) ||
                    ComponentFirmware.FreepassModeTimeOptionEnabled(component.TypeId, component.SwVersion))
                {
                    // FREEPASS TIME
                    // write the time profile
                    if (component.ComponentTimeProfileId.HasValue)
                    {
                        this.GenerateFrepassTimeZoneCommands(timeZonesAndHolidays, commands);
                    }
                    else
                    {
                        // Null is passed when the component has no time profile.
                        this.GenerateFrepassTimeZoneCommands(null, commands);
                    }

                    // write the start date
                    commands.Add(new WriteFreepassTimeZone(true, component.StartDate, Philosophy.Focus));

                    // write the end date
                    commands.Add(new WriteFreepassTimeZone(false, component.EndDate, Philosophy.Focus));
                }
            }

            #endregion
            // transaction configuration
            bool limitTransactions = (component.TransactionLimit != null && component.TransactionLimit.Value > 0) ? true : false;
            // A null or non-positive limit means no limit. In that case 1 is passed as the count.
            // For example, a limit of 50 sends (true, true, 50), while a limit of 0 sends (false,
            // true, 1).
            commands.Add(new WriteTransactionListSetup(limitTransactions, true, (limitTransactions) ? component.TransactionLimit.Value : 1));

            #region Write EventSegmentConfiguration
            // event segment configuration
            // write the values only if the component supports it
            if (component.HasLogTransactionsFunction)
            {
                // Written only for components that have the log transactions function.
                commands.Add(new WriteEventSegmentConfiguration(
                    component.LogTransactions,
                    component.LogBatteryStatus,
                    component.AllowAccessOnError,
                    component.LogTransactionsCount,
                    component.LogBatteryStatusCount));
            }
            #endregion
            #region Write Calendar
            // Write calendar
            if (ComponentFirmware.CalendarEnabled(component.TypeId))
            {
                this.GenerateCalendarCommands(component, calendarDetails, commands);
            }
            #endregion
            // Write Summertime
            if (ComponentFirmware.SummertimeAvailable(component.TypeId))
            {
                commands.Add(new WriteSummerTimeStatus(component.SummerTime));
            }

            return commands;
        }

        /// <summary>
        /// Generates the commands to write a component; the component is rewritten in full.
        /// </summary>
        public override IEnumerable<ComponentCommand> GenerateComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges)
        {
            return this.GenerateComponentCommandsFull(component);
        }

        /// <summary>
        /// Generates the network unit commands for a medium job: the medium parameters, a full
        /// mutation of the medium and the save of the profiles.
        /// </summary>
        public override IEnumerable<VntCommand> GenerateSeaNetMediumCommands(JobTransfer mediumJobTransfer, string vntAddress, bool forceFullMutation)
        {
            var medium = mediumJobTransfer.Medium;
            var mutationsData = this.mediaManager.GetElectronicMediumForMutationFull(medium.Id, Philosophy.Focus);

            return new List<VntCommand>
            {
                new SetMediumParameters(medium, vntAddress),
                new MediumFullMutation(mutationsData, mediumJobTransfer.JobNumber),
                new SaveAllProfiles(vntAddress)
            };
        }

        #region IProtocolCommandFormatter<...> Members

        /// <summary>
        /// Generates the job commands to upload a <see cref="IElectronicComponent"/>'s configuration live, i.e. through the SEAnet protocol.
        /// </summary>
        /// <param name="component">The Component to be written.</param>
        /// <param name="componentChanges">The component changes collection.</param>
        public override IEnumerable<UiuCommand> GenerateSeaNetComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges)
        {
            // The company code is read once and shared by both lock data commands.
            int lockingPlanCompanyCode = this.currentUserManager.GetCurrentLockingPlanCompanyCode();

            var commands = new List<UiuCommand>();

            // Each change group is tested on its own, so several commands can result from one
            // call. A full rewrite triggers both the allowed and the denied lists.
            if (componentChanges.Any(c => WriteLockDataCommandChangeTypes.Contains(c.ChangeTypeId)))
            {
                commands.Add(new WriteLockDataCommand(component, lockingPlanCompanyCode, 0, Philosophy.Focus));
            }

            if (componentChanges.Any(c => WriteExtendedLockDataCommandChangeTypes.Contains(c.ChangeTypeId)))
            {
                commands.Add(new WriteExtendedLockDataCommand(component, lockingPlanCompanyCode));
            }

            if (componentChanges.Any(c => c.ChangeTypeId == (int)ChangeType.Component_AllowedMedia || c.ChangeTypeId == (int)ChangeType.Component_FullRewrite))
            {
                // Only the cylinder's own whitelist is read; the whole list is resent on every
                // change.
                var whiteListCommands = this.GenerateAllowedMediaCommands(component.Id, component.CylinderCode);
                commands.AddRange(whiteListCommands);
            }

            if (componentChanges.Any(c => c.ChangeTypeId == (int)ChangeType.Component_DeniedMedia || c.ChangeTypeId == (int)ChangeType.Component_FullRewrite))
            {
                // Only the cylinder's own blacklist is read; the whole list is resent on every
                // change.
                var blackListCommands = this.GenerateDeniedMediaCommands(component.Id, component.CylinderCode);
                commands.AddRange(blackListCommands);
            }

            return commands;
        }
        #endregion

        /// <summary>
        /// Generates the commands for allowed media, in case a filter list exists in the target date.
        /// </summary>
        /// <param name="cylinderId">Cylinder source ID.</param>
        /// <param name="cylinderCode">Cylinder code.</param>
        /// <returns>An enumerable of UIU commands.</returns>
        private IEnumerable<WriteAuthorizationMediaListCommand> GenerateAllowedMediaCommands(int cylinderId, int cylinderCode)
        {
            var commands = new List<WriteAuthorizationMediaListCommand>();

            var whiteListMediaCodes = this.componentsManager
                .GetWhiteListedMediaCodesForElectronicComponent(cylinderId)
                .ToArray();

            // An empty list still sends one command with both first and last set and no codes, so
            // the cylinder receives an empty allowed list instead of no command at all.
            if (whiteListMediaCodes.Length == 0)
            {
                var lastWriteFilterListCommmand = new WriteAuthorizationMediaListCommand(
                    cylinderCode,
                    new int[] { },
                    true,
                    true);

                commands.Add(lastWriteFilterListCommmand);

                return commands;
            }

            // Ceiling division into chunks of at most 330 codes. For example, 700 codes give 700 /
            // 330 = 2 with a remainder of 40, so 3 commands carrying 330, 330 and 40 codes.
            var remainingMediaAmount = whiteListMediaCodes.Length % 330;
            int commandAmount = whiteListMediaCodes.Length / 330;
            if (remainingMediaAmount > 0)
            {
                commandAmount++;
            }

            for (int i = 0; i < commandAmount; i++)
            {
                var mediaList = new List<int>();
                // The last chunk is capped at the array length, so it only holds the leftover
                // codes. For 700 codes the third chunk covers indexes 660 to 699.
                var count = Math.Min(whiteListMediaCodes.Length, (i + 1) * 330);
                for (int j = i * 330; j < count; j++)
                {
                    mediaList.Add(whiteListMediaCodes[j]);
                }

                // Only the first chunk sets the first flag and only the final chunk sets the last
                // flag. A single chunk sets both.
                var writeFilterListCommmand = new WriteAuthorizationMediaListCommand(
                    cylinderCode,
                    mediaList,
                    i == 0,
                    i == commandAmount - 1);

                commands.Add(writeFilterListCommmand);
            }

            return commands.ToArray();
        }

        /// <summary>
        /// Generates the commands for denied media, in case a filter list exists in the target date.
        /// </summary>
        /// <param name="cylinderId">Cylinder source ID.</param>
        /// <param name="cylinderCode">Cylinder code.</param>
        /// <returns>An enumerable of UIU commands.</returns>
        private IEnumerable<WriteMediaListCommand> GenerateDeniedMediaCommands(int cylinderId, int cylinderCode)
        {
            var commands = new List<WriteMediaListCommand>();

            var blackListMediaCodes = this.componentsManager
                .GetBlackListMediaCodesForElectronicComponent(cylinderId)
                .ToArray();

            // An empty list still sends one command with both first and last set and no codes, so
            // the cylinder receives an empty denied list instead of no command at all.
            if (blackListMediaCodes.Length == 0)
            {
                var lastWriteFilterListCommmand = new WriteMediaListCommand(
                    cylinderCode,
                    new int[] { },
                    true,
                    true);

                commands.Add(lastWriteFilterListCommmand);

                return commands;
            }

            // Same chunking as the allowed list. For example, 331 codes give 2 commands carrying
            // 330 and 1 codes.
            var remainingMediaAmount = blackListMediaCodes.Length % 330;
            int commandAmount = blackListMediaCodes.Length / 330;
            if (remainingMediaAmount > 0)
            {
                commandAmount++;
            }

            for (int i = 0; i < commandAmount; i++)
            {
                var mediaList = new List<int>();
                var count = Math.Min(blackListMediaCodes.Length, (i + 1) * 330);
                for (int j = i * 330; j < count; j++)
                {
                    mediaList.Add(blackListMediaCodes[j]);
                }

                var writeFilterListCommmand = new WriteMediaListCommand(
                    cylinderCode,
                    mediaList,
                    i == 0,
                    i == commandAmount - 1);

                commands.Add(writeFilterListCommmand);
            }

            return commands.ToArray();
        }
    }
}
