/*
 * Turns changes to electronic media and components into ordered command lists for the Standard
 * philosophy. It builds device-level MediumCommand and ComponentCommand lists, plus VntCommand and
 * UiuCommand lists for the network path. For media, a full-rewrite change (or forceFullMutation on
 * the network path) rebuilds everything from stored mutation data. Otherwise each filtered change
 * sets a group flag, and the flags are turned into commands in a fixed order, so repeated changes
 * of one group yield one set of commands. Component commands on the device path are always a full
 * rewrite, gated step by step by firmware capability checks on ComponentFirmware.
 * GenerateMediumCommandsLive reuses the full medium path and wraps it with a search and
 * mutation-number writes.
 */
namespace ObroRio.EasyAccess.Data.Formatters
{
    using GalleTec.Utility.Core;
    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Firmware;
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Communication.Job;
    using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
    using ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision;
    using ObroRio.EasyAccess.Communication.Job.MediumCommands;
    using ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision;
    using ObroRio.EasyAccess.Communication.Job.SepCommands;
    using ObroRio.EasyAccess.Communication.Job.UiuCommands;
    using ObroRio.EasyAccess.Communication.Job.VntCommands;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Jobs;
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Combines the managers injected here with the firmware object handed to the base constructor;
    /// it holds no other state, so the results of each call depend only on its arguments and what
    /// the managers return.
    /// </summary>
    internal class StandardFormatter : VisionFormatter, IFormatter
    {
        /// <summary>
        /// The components manager.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// The media manager.
        /// </summary>
        private readonly IMediaManager mediaManager;

        /// <summary>
        /// The current user manager.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardFormatter"/> class. 
        /// </summary>
        /// <param name="componentsManager">
        /// The components manager.
        /// </param>
        /// <param name="componentFirmware">
        /// The component firmware.
        /// </param>
        /// <param name="mediaManager">
        /// The media manager.
        /// </param>
        /// <param name="currentUserManager">
        /// The current user manager.
        /// </param>
        public StandardFormatter(
            IComponentsManager componentsManager, 
            IComponentsFirmware componentFirmware, 
            IMediaManager mediaManager, 
            ICurrentUserManager currentUserManager)
            : base(componentFirmware)
        {
            // The managers are stored without null checks, so a null manager only fails when a
            // method that uses it runs.
            this.componentsManager = componentsManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
        }

        #endregion

        #region IFormatter Members

        /// <summary>
        /// The generate medium commands.
        /// </summary>
        /// <param name="medium">
        /// The medium.
        /// </param>
        /// <param name="mediumChanges">
        /// The medium changes.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{MediumCommand}"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when changes are null or empty.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown when an unsupported change is detected.
        /// </exception>
        public IEnumerable<MediumCommand> GenerateMediumCommands(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges)
        {
            // Null and empty input both throw ArgumentNullException; the sequence is enumerated
            // again below by Any and FilterChanges, so a lazy source is evaluated more than once.
            if (mediumChanges == null || !mediumChanges.Any())
            {
                throw new ArgumentNullException("mediumChanges");
            }

            // A full rewrite change, plain or blocking, forces a full rewrite of the medium.
            // Every other change on the list is ignored in that case.
            if (mediumChanges.Any(ch => ch.ChangeTypeId == (int)ChangeType.Medium_FullRewrite || ch.ChangeTypeId == (int)ChangeType.Medium_FullRewriteBlocking))
            {
                return this.GenerateMediumCommandsFull(medium);
            }

            // These flags group the changes so each group produces its commands once, however many
            // matching changes arrive; for example, StartDate plus StartDateActive still gives a
            // single start WriteTimeZone.
            bool hasMinorChanges = false;
            bool hasStartDateChange = false;
            bool hasEndDateChange = false;

            var commands = new List<MediumCommand>();

            // Only the filtered changes drive the switch below, and any type in them that the
            // switch does not list makes the whole call throw.
            var filteredChanges = this.FilterChanges(mediumChanges);

            // UiuMedium opens with SelectMedium(false), while PureLegicMedium and VisionSymbioKey
            // open with SelectMedium(true); any other sequence adds no select, so the list then
            // starts directly with the writes.
            var sequence = this.SelectSequence(medium);
            switch (sequence)
            {
                case VisionMediumJobSequence.UiuMedium:
                    commands.Add(new SelectMedium(false));
                    break;
                case VisionMediumJobSequence.PureLegicMedium:
                case VisionMediumJobSequence.VisionSymbioKey:
                    commands.Add(new SelectMedium(true));
                    break;
            }


            // Communication-function changes add their command at once, in change order, so they
            // come before any date or time-zone commands; two such changes give two
            // WriteCommunicationStatus commands.
            foreach (var change in filteredChanges)
            {
                switch ((ChangeType)change.ChangeTypeId)
                {
                    case ChangeType.Medium_StartDate:
                    case ChangeType.Medium_StartDateActive:
                        hasStartDateChange = true;
                        break;
                    case ChangeType.Medium_EndDate:
                    case ChangeType.Medium_EndDateActive:
                        hasEndDateChange = true;
                        break;
                    case ChangeType.Medium_CommunicationFunction:
                        // Boolean.Parse accepts only "True" or "False" (case-insensitive,
                        // surrounding whitespace allowed); any other text throws FormatException
                        // and a null value throws ArgumentNullException.
                        bool newValue = Boolean.Parse(change.NewValue);
                        commands.Add(new WriteCommunicationStatus(newValue));
                        break;
                    case ChangeType.AccessProfile_MediumTimeProfile:
                    case ChangeType.MediumTimeProfile_TimeZones:
                        hasMinorChanges = true;
                        break;
                    // Throwing here discards the commands built so far, so no partial list is ever
                    // returned.
                    default:
                        throw new InvalidOperationException("unsupported change detected.");
                }
            }

            // The true argument marks the start date and false the end date, as in the full path,
            // and the start is always written before the end.
            if (hasStartDateChange)
            {
                commands.Add(new WriteTimeZone(true, medium.StartDate));
            }

            if (hasEndDateChange)
            {
                commands.Add(new WriteTimeZone(false, medium.EndDate));
            }

            if (hasMinorChanges)
            {
                // Item2 carries the medium time profile id and Item3 the time zones; when no
                // profile is assigned, only a false time-zone status is written and no zone
                // records follow.
                var mutationsData = this.mediaManager.GetElectronicMediumForMutation(medium.Id, Philosophy.Standard);
                commands.Add(new WriteTimeZoneStatus(mutationsData.Item2.MediumTimeProfileId.HasValue));
                if (mutationsData.Item2.MediumTimeProfileId.HasValue)
                {
                    var tzrs = new List<VisionTimeZoneRecord>();
                    foreach (var zone in mutationsData.Item3)
                    {
                        // Zones in any state other than Limited, Unlimited or Forbidden are
                        // skipped. Each kept zone expands into one record per day from
                        // CreateActiveDaysList, so a zone active on three days yields three
                        // WriteTimeZone commands.
                        if (zone.TimeZoneStateId == TimeZoneState.Limited
                            || zone.TimeZoneStateId == TimeZoneState.Unlimited
                            || zone.TimeZoneStateId == TimeZoneState.Forbidden)
                        {
                            tzrs.AddRange(TimeZoneHelper.CreateActiveDaysList(zone).Select(dayId => new VisionTimeZoneRecord(dayId, zone)));
                        }
                    }

                    tzrs.ForEach(tzr => commands.Add(new WriteTimeZone(tzr)));
                }
            }

            // For a VisionSymbioKey every command after the leading SelectMedium(true) is repeated
            // under SelectMedium(false); for example, [Select(true), A, B] becomes [Select(true),
            // A, B, Select(false), A, B]. Skip(1) relies on the select being first, and ToList
            // takes the copy before the list grows.
            if (sequence == VisionMediumJobSequence.VisionSymbioKey)
            {
                var commandsToExecuteAfterReselect = commands.Skip(1).ToList();
                commands.Add(new SelectMedium(false));
                commands.AddRange(commandsToExecuteAfterReselect);
            }

            return commands;
        }

        #endregion

        #region private methods

        /// <summary>
        /// The generate medium commands full.
        /// </summary>
        /// <param name="medium">
        /// The medium.
        /// </param>
        /// <returns>
        /// The <see cref="IList{MediumCommand}"/>.
        /// </returns>
        private IList<MediumCommand> GenerateMediumCommandsFull(StandardUseElectronicMedium medium)
        {
            // Unlike the incremental path, this ignores which fields changed and writes the
            // medium's current state from its stored data.
            var commands = new List<MediumCommand>();

            // Uses the same opening select as GenerateMediumCommands, so the SymbioKey duplication
            // at the end again finds a select at index 0.
            var sequence = this.SelectSequence(medium);
            switch (sequence)
            {
                case VisionMediumJobSequence.UiuMedium:
                    commands.Add(new SelectMedium(false));
                    break;
                case VisionMediumJobSequence.PureLegicMedium:
                case VisionMediumJobSequence.VisionSymbioKey:
                    commands.Add(new SelectMedium(true));
                    break;
            }

            // The communication status is written for every key type, so a non-Comfort key ends up
            // with just the select and this one write (doubled for a SymbioKey).
            commands.Add(new WriteCommunicationStatus(medium.HasCommunicationFunction));

            // Only Comfort keys get validity dates and time zones. The full mutation query is used
            // here, while the incremental path uses GetElectronicMediumForMutation.
            if (medium.Article.KeyTypeId == KeyType.Comfort)
            {
                var mutationsData = this.mediaManager.GetElectronicMediumForMutationFull(medium.Id, Philosophy.Standard);
                commands.Add(new WriteTimeZone(true, medium.StartDate));
                commands.Add(new WriteTimeZone(false, medium.EndDate));
                commands.Add(new WriteTimeZoneStatus(mutationsData.Item2.MediumTimeProfileId.HasValue));
                if (mutationsData.Item2.MediumTimeProfileId.HasValue)
                {
                    var tzrs = new List<VisionTimeZoneRecord>();
                    foreach (var zone in mutationsData.Item3)
                    {
                        // Same zone filter and per-day expansion as in GenerateMediumCommands.
                        if (zone.TimeZoneStateId == TimeZoneState.Limited
                            || zone.TimeZoneStateId == TimeZoneState.Unlimited
                            || zone.TimeZoneStateId == TimeZoneState.Forbidden)
                        {
                            tzrs.AddRange(TimeZoneHelper.CreateActiveDaysList(zone).Select(dayId => new VisionTimeZoneRecord(dayId, zone)));
                        }
                    }

                    tzrs.ForEach(tzr => commands.Add(new WriteTimeZone(tzr)));
                }
            }

            // The duplication must stay last so that every write above is repeated after
            // SelectMedium(false).
            if (sequence == VisionMediumJobSequence.VisionSymbioKey)
            {
                var commandsToExecuteAfterReselect = commands.Skip(1).ToList();
                commands.Add(new SelectMedium(false));
                commands.AddRange(commandsToExecuteAfterReselect);
            }

            return commands;
        }

        #endregion

        /// <summary>
        /// The generate medium commands live.
        /// </summary>
        /// <param name="medium">
        /// The medium.
        /// </param>
        /// <param name="mediumChanges">
        /// The medium changes.
        /// </param>
        /// <returns>
        /// The <see cref="IList{IJobCommand}"/>.
        /// </returns>
        public IList<IJobCommand> GenerateMediumCommandsLive(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges)
        {
            // The live list starts with a SearchMedium and then takes the full rewrite unchanged;
            // the changes argument does not affect the result.
            var commands = new List<IJobCommand>();

            commands.Add(new SearchMedium(true, false));
            commands.AddRange(this.GenerateMediumCommandsFull(medium));

            // GenerateMediumCommandsFull adds no WriteMutationNumber itself, so for lists built
            // here this branch always runs.
            if (!commands.Any(cmd => cmd is WriteMutationNumber))
            {
                // Several selects mean the SymbioKey layout, so a mutation number is also inserted
                // just before the last select, closing the first pass. For example, [Search,
                // Select(true), C, Select(false), C] becomes [Search, Select(true), C, MN,
                // Select(false), C, MN].
                if (commands.Count(cmd => cmd is SelectMedium) > 1)
                {
                    int index = commands.FindLastIndex(cmd => cmd is SelectMedium);
                    commands.Insert(index, new WriteMutationNumber(medium.MutationNumber));
                }

                // The trailing mutation number is added in every layout, so a single-select list
                // ends with exactly one.
                commands.Add(new WriteMutationNumber(medium.MutationNumber));
            }

            return commands;
        }

        /// <summary>
        /// The generate component commands: the component is rewritten in full from its stored
        /// data, whatever changed.
        /// </summary>
        /// <param name="component">
        /// The component.
        /// </param>
        /// <param name="componentChanges">
        /// The component changes.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{ComponentCommand}"/>.
        /// </returns>
        public override IEnumerable<ComponentCommand> GenerateComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges)
        {
            return this.GenerateComponentCommandsFull(component);
        }

        /// <summary>
        /// The generate component commands full.
        /// </summary>
        /// <param name="component">
        /// The component.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{ComponentCommand}"/>.
        /// </returns>
        private IEnumerable<ComponentCommand> GenerateComponentCommandsFull(ElectronicComponent component)
        {
            // The passed component is replaced by the stored copy in Item1, so every field read
            // below comes from stored data and not from the caller's object. Item3 holds the
            // whitelisted media, Item4 the time zones and Item5 the calendar details.
            var data = this.componentsManager.GetElectronicComponentForMutationFull(component.Id, Philosophy.Standard);
            component = data.Item1;

            var whiteListedMedia = data.Item3;
            var timeZones = data.Item4;
            var calendarDetails = data.Item5;

            var commands = new List<ComponentCommand>();
            // ReadIdentification always comes first, ahead of every write command.
            commands.Add(new ReadIdentification());

            // The LED configuration is written only when the firmware version supports an
            // operation-mode LED.
            if (this.ComponentFirmware.HasOperationModeLed((int)Philosophy.Standard, component.SwVersion))
            {
                var writeLedConfig = new WriteLedConfig(component.OperationModeLed);
                commands.Add(writeLedConfig);
            }

            // The blacklist erase comes before the EnableMedium commands built through ForEach2,
            // in the stored order of the whitelisted media.
            var eraseBlacklist = new EraseBlacklist();
            commands.Add(eraseBlacklist);

            whiteListedMedia.ForEach2(m => commands.Add(new EnableMedium(m.MediumCode, Philosophy.Standard)));

            if (this.ComponentFirmware.FreepassModeEnabled(component.SwVersion))
            {
                var writeFreepassMode = new WriteFreepassMode(component.FreepassModeId);
                commands.Add(writeFreepassMode);
            }

            // Freepass time settings need a real-time clock for the component type and either
            // freepass option for its type and version. A component without a time profile still
            // gets the time-zone step, with null in place of the zones, followed by the start and
            // end freepass dates.
            if (this.ComponentFirmware.RealTimeClockEnabled(component.TypeId))
            {
                if (this.ComponentFirmware.FreepassModeMediumTimeOptionEnabled(component.TypeId, component.SwVersion)
                    || this.ComponentFirmware.FreepassModeTimeOptionEnabled(component.TypeId, component.SwVersion))
                {
                    if (component.ComponentTimeProfileId.HasValue)
                    {
                        this.GenerateFrepassTimeZoneCommands(timeZones, commands);
                    }
                    else
                    {
                        this.GenerateFrepassTimeZoneCommands(null, commands);
                    }

                    commands.Add(new WriteFreepassTimeZone(true, component.StartDate, Philosophy.Standard));
                    commands.Add(new WriteFreepassTimeZone(false, component.EndDate, Philosophy.Standard));
                }
            }

            // Only a positive limit counts: a limit of 50 gives (true, true, 50), while null, zero
            // or a negative limit gives (false, true, 1).
            var hasTranactionLimit = component.TransactionLimit.HasValue && component.TransactionLimit.Value > 0;
            var transactionListSetup = new WriteTransactionListSetup(hasTranactionLimit, true, hasTranactionLimit ? component.TransactionLimit.Value : 1);
            commands.Add(transactionListSetup);

            // The event-segment configuration is sent only for components with the
            // log-transactions function; the two counts are passed as stored.
            if (component.HasLogTransactionsFunction)
            {
                commands.Add(
                    new WriteEventSegmentConfiguration(
                        component.LogTransactions, 
                        component.LogBatteryStatus, 
                        component.AllowAccessOnError, 
                        component.LogTransactionsCount, 
                        component.LogBatteryStatusCount));
            }

            // This key transaction-log setup and the calendar and summertime steps below are each
            // gated separately by firmware checks, so any of them can be left out on its own.
            if (this.ComponentFirmware.CanWriteTransactionLogOnMedium((int)Philosophy.Standard, component.SwVersion))
            {
                commands.Add(new WriteKeyTransactionListSetup(component.WriteTransactionOnMedium));
            }

            if (this.ComponentFirmware.CalendarEnabled(component.TypeId))
            {
                // The calendar step receives the shared command list and appends its commands at
                // this point in the order.
                this.GenerateCalendarCommands(component, calendarDetails, commands);
            }

            if (this.ComponentFirmware.SummertimeAvailable(component.TypeId))
            {
                commands.Add(new WriteSummerTimeStatus(component.SummerTime));
            }

            return commands;
        }

        /// <summary>
        /// The generate sea net medium commands.
        /// </summary>
        /// <param name="mediumJobTransfer">
        /// The medium job transfer information.
        /// </param>
        /// <param name="vntAddress">
        /// The vntAddress.
        /// </param>
        /// <param name="forceFullMutation">
        /// The force Full Mutation.
        /// </param>
        /// <returns>
        /// The commands.
        /// </returns>
        public override IEnumerable<VntCommand> GenerateSeaNetMediumCommands(JobTransfer mediumJobTransfer, string vntAddress, bool forceFullMutation)
        {
            // The network path builds VntCommand objects addressed with vntAddress and tagged with
            // the transfer's job number.
            var medium = mediumJobTransfer.Medium;
            var changes = mediumJobTransfer.Changes;
            var commands = new List<VntCommand>();

            // forceFullMutation is checked inside the predicate, so it takes effect only when
            // changes contains at least one entry. A null changes sequence makes Any throw
            // ArgumentNullException.
            if (changes.Any(ch => ch.ChangeTypeId == (int)ChangeType.Medium_FullRewrite || ch.ChangeTypeId == (int)ChangeType.Medium_FullRewriteBlocking || forceFullMutation))
            {
                var mutationsData = this.mediaManager.GetElectronicMediumForMutationFull(medium.Id, Philosophy.Standard);

                // A full mutation always sends the medium parameters first and SaveAllProfiles
                // last. In between, a Comfort key gets a MediumFullMutation from the stored data,
                // and any other key gets only its communication function.
                commands.Add(new SetMediumParameters(medium, vntAddress));

                if (medium.Article.KeyTypeId == KeyType.Comfort)
                {
                    commands.Add(new MediumFullMutation(mutationsData, mediumJobTransfer.JobNumber));
                }
                else
                {
                    commands.Add(new SetCommunicationFunction(medium.MediumCode, mediumJobTransfer.JobNumber, medium.HasCommunicationFunction));
                }

                commands.Add(new SaveAllProfiles(vntAddress));

                return commands;
            }

            // Null means no communication change was seen; otherwise it holds the last parsed
            // value, so with several such changes the last one wins and only one
            // SetCommunicationFunction is sent.
            bool? hasCommunicationChange = null;
            bool hasMinorChanges = false;
            bool hasMatchcodeChanges = false;
            bool hasStartDateChanges = false;
            bool hasEndDateChanges = false;
            bool hasCancellationChanges = false;

            // There is no empty check here: with no changes the result holds at most the
            // JobNumberResetInit below.
            var filteredChanges = this.FilterChanges(changes);

            foreach (var change in filteredChanges)
            {
                switch ((ChangeType)change.ChangeTypeId)
                {
                    case ChangeType.Medium_DisableJobNumberReset:
                        hasCancellationChanges = true;
                        break;
                    case ChangeType.Medium_CommunicationFunction:
                        hasCommunicationChange = Boolean.Parse(change.NewValue);
                        break;
                    case ChangeType.Medium_AutoUpdateDateActive:
                        hasMatchcodeChanges = true;
                        break;
                    case ChangeType.AccessProfile_MediumTimeProfile:
                    case ChangeType.MediumTimeProfile_TimeZones:
                        hasMinorChanges = true;
                        break;
                    case ChangeType.Medium_StartDate:
                    case ChangeType.Medium_StartDateActive:
                        hasStartDateChanges = true;
                        break;
                    case ChangeType.Medium_EndDate:
                    case ChangeType.Medium_EndDateActive:
                        hasEndDateChanges = true;
                        break;
                    default:
                        throw new InvalidOperationException("unsupported change detected.");
                }
            }

            // The job-number reset init, when requested, always comes before every other
            // incremental command.
            if (mediumJobTransfer.IgnoreJobNumber)
            {
                commands.Add(new JobNumberResetInit(medium.MediumCode, mediumJobTransfer.JobNumber, false));
            }

            // Validity (matchcode) changes send both the parameters and the end date, which is why
            // the end-date branch below resends the parameters only when this branch did not run.
            if (hasMatchcodeChanges)
            {
                commands.Add(new SetMediumParameters(medium, vntAddress));
                // Validation changes resend the medium parameters and the end date.
                commands.Add(new WriteMediumEndDate(medium.MediumCode, mediumJobTransfer.JobNumber, medium.EndDate));
            }

            // The remaining blocks run in a fixed order: reset disable, start date, end date, time
            // profile, communication function. This order does not depend on the order of the
            // changes.
            if (hasCancellationChanges)
            {
                commands.Add(new JobNumberResetDisable(medium.MediumCode, mediumJobTransfer.JobNumber));
            }

            if (hasStartDateChanges)
            {
                commands.Add(new WriteMediumStartDate(medium.MediumCode, mediumJobTransfer.JobNumber, medium.StartDate));
            }

            // When both validity and end-date changes occur, WriteMediumEndDate appears twice but
            // SetMediumParameters only once.
            if (hasEndDateChanges)
            {
                commands.Add(new WriteMediumEndDate(medium.MediumCode, mediumJobTransfer.JobNumber, medium.EndDate));
                if (!hasMatchcodeChanges)
                {
                    commands.Add(new SetMediumParameters(medium, vntAddress));
                }
            }

            // The zones from Item3 are passed on as they are, without the state filter or per-day
            // expansion used on the device path.
            if (hasMinorChanges)
            {
                var mutationsData = this.mediaManager.GetElectronicMediumForMutation(medium.Id, Philosophy.Standard);
                commands.Add(new SetMediumTimeProfile(medium.MediumCode, mediumJobTransfer.JobNumber, mutationsData.Item3));
            }

            if (hasCommunicationChange != null)
            {
                commands.Add(new SetCommunicationFunction(medium.MediumCode, mediumJobTransfer.JobNumber, (bool)hasCommunicationChange));
            }

            // Profiles are saved only when medium parameters were sent, which happens only after
            // validity or end-date changes.
            if (commands.OfType<SetMediumParameters>().Any())
            {
                commands.Add(new SaveAllProfiles(vntAddress));
            }

            return commands;
        }

        /// <summary>
        /// The generate sea net component commands.
        /// </summary>
        /// <param name="component">
        /// The component.
        /// </param>
        /// <param name="componentChanges">
        /// The component changes.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{UiuCommand}"/>.
        /// </returns>
        public override IEnumerable<UiuCommand> GenerateSeaNetComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges)
        {
            // The company code is fetched on every call and passed into both lock-data commands.
            int configCode = this.currentUserManager.GetCurrentLockingPlanCompanyCode();
            var commands = new List<UiuCommand>();

            // Each lock-data command is added at most once, however many matching changes there
            // are. The order is lock data, then extended lock data, then the media list, and no
            // changes gives an empty list.
            if (componentChanges.Any(c => WriteLockDataCommandChangeTypes.Contains(c.ChangeTypeId)))
            {
                commands.Add(new WriteLockDataCommand(component, configCode, 0, Philosophy.Standard));
            }

            if (componentChanges.Any(c => WriteExtendedLockDataCommandChangeTypes.Contains(c.ChangeTypeId)))
            {
                commands.Add(new WriteExtendedLockDataCommand(component, configCode));
            }

            // Allowed-media changes resend the complete allowed-media list from stored data, not
            // just the difference.
            if (componentChanges.Any(c => c.ChangeTypeId == (int)ChangeType.Component_AllowedMedia))
            {
                // The component id is passed as the cylinder id used to look up the whitelisted
                // media codes.
                var writeMediaListCommands = this.GenerateAllowedMediaCommands(component.Id, component.CylinderCode);
                commands.AddRange(writeMediaListCommands);
            }

            return commands;
        }

        /// <summary>
        /// The generate allowed media commands.
        /// </summary>
        /// <param name="cylinderId">
        /// The cylinder id.
        /// </param>
        /// <param name="cylinderCode">
        /// The cylinder Code.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{WriteMediaListCommand}"/>.
        /// </returns>
        private IEnumerable<WriteMediaListCommand> GenerateAllowedMediaCommands(int cylinderId, int cylinderCode)
        {
            var commands = new List<WriteMediaListCommand>();
            var whiteListedMediaCodes = this.componentsManager.GetWhiteListedMediaCodesForElectronicComponent(cylinderId).ToArray();
            // An empty whitelist yields exactly one command with no codes and both flags true,
            // which clears the list in a single step.
            if (whiteListedMediaCodes.Length == 0)
            {
                var clearCommand = new WriteMediaListCommand(cylinderCode, new int[0], true, true);
                commands.Add(clearCommand);
                return commands;
            }

            // The code count is split into blocks of 330 by ceiling division; for example, 700
            // codes give quotient 2 and remainder 40, so three commands are built.
            var remainder = whiteListedMediaCodes.Length % 330;
            var quotient = whiteListedMediaCodes.Length / 330;
            if (remainder > 0)
            {
                quotient++;
            }

            for (int cmdCount = 0; cmdCount < quotient; cmdCount++)
            {
                var mediaCodes = new List<int>();
                // Block n covers indexes n*330 up to the smaller of the array length and
                // (n+1)*330; for 700 codes that is 0–329, 330–659 and 660–699.
                for (int i = cmdCount * 330; i < Math.Min(whiteListedMediaCodes.Length, (cmdCount + 1) * 330); i++)
                {
                    mediaCodes.Add(whiteListedMediaCodes[i]);
                }

                // The first flag is true only on the first block and the second only on the last,
                // so exactly 330 codes give one command with both flags set.
                var command = new WriteMediaListCommand(cylinderCode, mediaCodes, cmdCount == 0, cmdCount == quotient - 1);
                commands.Add(command);
            }

            return commands.ToArray();
        }
    }
}
