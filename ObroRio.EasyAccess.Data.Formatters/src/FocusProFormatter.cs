/*
 * Turns stored FocusPro medium and component data into ordered job commands. For media, it builds
 * segment write commands or a single transfer command, both carrying the access-profile data
 * blocks that GenerateBlocks produces. For components, it builds a full reconfiguration whose
 * optional steps depend on firmware capability checks by type and software version. It can also
 * pack component jobs into the mutation segment of a medium. Job responses are read back in two
 * steps: the commands from ReadJobResponsesFromMediumInit produce a segment-info response, and
 * that response drives ReadJobResponsesFromMedium.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using GalleTec.Protocols.Seams.Core.Command;

namespace ObroRio.EasyAccess.Data.Formatters {
  internal partial class FocusProFormatter : FormatterBase, IFormatter, IElmFormatter {
    /// <summary>
    /// Used to reload full component and medium records before commands are built, and to ask which
    /// features a component type and software version support.
    /// </summary>
    private readonly IComponentsManager componentsManager;
    private readonly IComponentsFirmware componentFirmware;
    private readonly IMediaManager mediaManager;

    public FocusProFormatter(IComponentsManager componentsManager, IComponentsFirmware componentFirmware, IMediaManager mediaManager) {
      this.componentsManager = componentsManager;
      this.componentFirmware = componentFirmware;
      this.mediaManager = mediaManager;
    }

    /// <summary>
    /// Wraps the segment writes in a search, a connect to the access-profile segment and an opening
    /// segment status of true, then closes that status before the segment changes.
    /// </summary>
    public IList<IJobCommand> GenerateMediumCommandsLive(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges) {
      var commands = new List<IJobCommand> {
        new SearchMedium(false, true),
        new ConnectSegment(SegmentType.FocusProAccessProfileSegment),
        new WriteSegmentStatus(true)
      };
      
      commands.AddRange(GenerateMediumCommands(medium));

      // The last ConnectSegment is the switch to the event segment that GenerateMediumCommands
      // appends, so WriteSegmentStatus(false) lands just before it and the access-profile segment
      // is closed while still connected.
      int lastConnect = commands.FindLastIndex(mc => mc is ConnectSegment);
      commands.Insert(lastConnect, new WriteSegmentStatus(false));
      
      return commands;
    }

    /// <summary>
    /// Reloads the full medium and emits, in order: optional validation, medium status, optional
    /// job number, start and end date, one WriteBlock per generated block, then the event-segment
    /// connect and event status. Both the passed medium and the reloaded one must be FocusPlus
    /// media, or ArgumentException is thrown.
    /// </summary>
    public IEnumerable<MediumCommand> GenerateMediumCommands(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges = null) {
      if (!(medium is FocusPlusElectronicMedium)) {
        throw new ArgumentException("Medium is not FocusPlus Electronic Medium");
      }

      var focusPlusMedium = mediaManager
        .GetElectronicMediumForMutationFull(medium.Id, Philosophy.FocusPro)
        .Item1 as FocusPlusElectronicMedium;

      if (focusPlusMedium == null) {
        throw new ArgumentException("Medium is not FocusPlus Electronic Medium");
      }

      var result = new List<MediumCommand>();
      // The last status argument repeats the condition under which WriteValidation is added below,
      // so the status flag and the validation command always agree.
      var mediumStatus = new WriteMediumStatus(
        false, 0, focusPlusMedium.HasCommunicationFunction, false, false,
        focusPlusMedium.ValidationActive && focusPlusMedium.AutoUpdateDistance.HasValue);

      if (focusPlusMedium.ValidationActive && focusPlusMedium.AutoUpdateDistance.HasValue) {
        // The validation date is the current time plus AutoUpdateDistance days; with a distance of
        // 30, it is 30 days from now.
        result.Add(new WriteValidation(DateTime.Now.AddDays(focusPlusMedium.AutoUpdateDistance.Value),
          focusPlusMedium.AutoUpdateDistance.Value));
      }

      result.Add(mediumStatus);

      // The job number is written to the medium only when the medium is set to ignore mutation
      // numbers.
      if (medium.IgnoreMutationNumber) {
        var jobNumberCommand = new WriteJobNumber();
        jobNumberCommand.SetMutationNumber(medium.MutationNumber);
        result.Add(jobNumberCommand);
      }

      result.Add(new WriteStartEndDate(focusPlusMedium.StartDate, focusPlusMedium.EndDate));

      var blocks = GenerateBlocks(focusPlusMedium);
      // Block data starts at offset 24 in the segment, and each SetBlockData returns the amount
      // the offset advances. If the first block reports 16, the second starts at 40.
      int blockDataStart = 24;

      foreach (var block in blocks) {
        var blockCommand = new WriteBlock();
        result.Add(blockCommand);
        blockDataStart += blockCommand.SetBlockData(blockDataStart, block);
      }

      result.Add(new ConnectSegment (SegmentType.FocusProEventSegment));
      result.Add(new WriteEventStatus(null, medium.DoesCollectEvents, medium.DoesCollectBatteryStatus));

      return result;
    }

    /// <summary>
    /// Builds one transfer command that carries the same settings as the segment writes. The block
    /// data is packed into a single byte array instead of separate WriteBlock commands.
    /// </summary>
    public JobTransferCommand GenerateJobTransferCommand(FocusPlusElectronicMedium medium) {
      var focusPlusMedium = mediaManager
        .GetElectronicMediumForMutationFull(medium.Id, Philosophy.FocusPro)
        .Item1 as FocusPlusElectronicMedium;

      if (focusPlusMedium == null) {
        throw new ArgumentException("Medium is not FocusPlus Electronic Medium");
      }

      var command = new JobTransferCommand();
      // The medium code and mutation number are narrowed to uint and ushort by unchecked casts, so
      // they must fit these ranges.
      command.JobIdentifier.MediumCode = (uint)medium.MediumCode;
      command.JobIdentifier.JobNumber = (ushort)medium.MutationNumber;
      command.IgnoreJobNumber = medium.IgnoreMutationNumber;
      command.HasCommunication = medium.HasCommunicationFunction;
      command.CollectEvents = medium.DoesCollectEvents;
      command.CollectBatteryStatus = medium.DoesCollectBatteryStatus;

      if (focusPlusMedium.ValidationActive && focusPlusMedium.AutoUpdateDistance != null) {
        command.ValidationDistance = (ushort)focusPlusMedium.AutoUpdateDistance.Value;
      }

      // A date is copied only when it exists and is active; otherwise the command keeps its own
      // default.
      if (medium.StartDate != null && medium.StartDate.IsActive == true) {
        command.StartDate.Value = medium.StartDate.Date;
      }
      if (medium.EndDate != null && medium.EndDate.IsActive == true) {
        command.EndDate.Value = medium.EndDate.Date;
      }

      var blocks = GenerateBlocks(focusPlusMedium);
      // Headers and blocks are concatenated in the order GenerateBlocks yields them, so the header
      // layout is preserved in the flat array.
      command.BlockData = blocks.SelectMany(b => b.GetData()).ToArray();

      return command;
    }

    /// <summary>
    /// Builds the blocks for every access profile, each tagged with its 1-based profile number,
    /// then emits them in groups of seven, each group preceded by a header. Blocks for one profile
    /// are the base block, then time-zone, door-group and special-permission blocks. Because it is
    /// an iterator, the work runs each time the result is enumerated.
    /// </summary>
    internal static IEnumerable<IBlock> GenerateBlocks(FocusPlusElectronicMedium medium)
    {
      List<Tuple<int, IBlock>> jobList = new List<Tuple<int, IBlock>>();
      int kommAlloweds = 1;

      // special access profile blocks first (so that the components know about which priority the profile has when receiving profile 1)
      foreach (var accessProfile in medium.AccessProfiles) {
        var accessProfileBlock = new BaseAccessProfileBlock();
        jobList.Add(new Tuple<int, IBlock>(kommAlloweds, accessProfileBlock));
        
        var flags = BaseProfileBlockFlags.GeneralReleaseOfProfile;
        // The time-zone flag is set only when the profile has a time profile, which matches the
        // time-zone records added below.
        flags |= accessProfile.MediumTimeProfile != null ? BaseProfileBlockFlags.TimeZoneFunction : 0;
        accessProfileBlock.SetBlockFlags((int)flags);

        accessProfileBlock.SetStartAndEndDate(accessProfile.StartDate, accessProfile.EndDate);

        // Only the first three door groups fit into the base block; the rest go into
        // DoorGroupsBlock entries via Skip(3) further down.
        foreach (var doorGroup in accessProfile.AllowedDoorGroups.Take(3)) {
          accessProfileBlock.AddDoorGroup(doorGroup.DoorGroupCode);
        }

        //time zones

        if (accessProfile.MediumTimeProfile != null) {
          List<TimeZoneRecord> allowedRanges = new List<TimeZoneRecord>();
          foreach (var timeZone in accessProfile.MediumTimeProfile.TimeZones) {
            // Only time zones in states 4 or 5 become records. Time1 and Time2 share one record,
            // and a Time3 with different start and end gets its own record, so a zone with all
            // three ranges yields two records.
            if (timeZone.TimeZoneStateId == 4 || timeZone.TimeZoneStateId == 5) {
              TimeZoneRecord timeZoneRecord = new TimeZoneRecord(timeZone);
              timeZoneRecord.AddAllowedRange(timeZone.Time1);
              if (timeZone.Time2 != null) {
                timeZoneRecord.AddAllowedRange(timeZone.Time2);
              }
              allowedRanges.Add(timeZoneRecord);


              if (timeZone.Time3 != null && timeZone.Time3.StartTime != timeZone.Time3.EndTime) {
                timeZoneRecord = new TimeZoneRecord(timeZone);
                timeZoneRecord.AddAllowedRange(timeZone.Time3);
                allowedRanges.Add(timeZoneRecord);
              }
            }
          }

          // The first record goes into the base block and the rest are batched three per
          // TimeZonesBlock; with 5 records, the base block takes 1 and two blocks hold 3 and 1.
          if (allowedRanges.Count > 0) {
            accessProfileBlock.SetTimeZoneRecord(allowedRanges[0]);
          }

          foreach (IList <TimeZoneRecord> allowedRange  in allowedRanges.Skip(1).GenerateBatches(3)) {
            var timeZonesBlock = new TimeZonesBlock();
            allowedRange.ForEach2(timeZonesBlock.AddTimeZoneRecord);
            jobList.Add(new Tuple<int, IBlock>(kommAlloweds, timeZonesBlock));
          }

        }

        //door groups

        foreach (IList <DoorGroup> doorGroups in accessProfile.AllowedDoorGroups.Skip(3).GenerateBatches(12)) {
          DoorGroupsBlock doorGroupsBlock = new DoorGroupsBlock();
          doorGroups.ForEach2(dg => { doorGroupsBlock.AddDoorGroup(dg.DoorGroupCode); });
          jobList.Add(new Tuple<int, IBlock>(kommAlloweds, doorGroupsBlock));
        }

        //special permissions


        var specialAllowedEnumList = accessProfile.AllowedComponents.Select(ec => {
          Action<SpecialPermissionsBlock> x = block => {
            block.AddAllowedComponent(ec.CylinderCode);
          };
          return x;
        });

        var specialDeniedEnumList = accessProfile.DeniedComponents.Select(ec => {
          Action<SpecialPermissionsBlock> x = block => {
            block.AddDeniedComponent(ec.CylinderCode);
          };
          return x;
        });

        foreach (var special in specialAllowedEnumList.Concat(specialDeniedEnumList).GenerateBatches(7)) {
          SpecialPermissionsBlock specialPermissionsBlock = new SpecialPermissionsBlock();
          special.ForEach2(add => {
            add(specialPermissionsBlock);
          });
          jobList.Add(new Tuple<int, IBlock>(kommAlloweds, specialPermissionsBlock));
        }

        // Advances the profile number so that the next profile's blocks are tagged with it.
        kommAlloweds++;
      }
      
      // The list is empty only when there are no access profiles, since each profile adds a base
      // block; a header numbered 0 and an empty base block are emitted instead.
      if (jobList.Count == 0) {
        yield return new BlockHeader(0);
        yield return new BaseAccessProfileBlock();
        yield break;
      }

      // Headers are numbered downward so the last group always gets 0; with 10 blocks, the first
      // header is 1 with seven entries and the second is 0 with three entries and four null slots.
      var lists = jobList.GenerateBatches(7).ToList();
      int counter = lists.Count;
      
      foreach (var list in lists) {
        var header = new BlockHeader(--counter);
        // Every header describes exactly seven slots, and unused slots are filled with null
        // entries.
        for (int i = 0; i < 7; i++) {
          if (i >= list.Count) {
            header.AddNullBlock();
          }
          else {
            header.AddBlock(list[i].Item1, list[i].Item2.BlockType);
          }
        }
        yield return header;

        foreach (var block in list) {
          yield return block.Item2;
        }
      }
    }

    /// <summary>
    /// Reloads the component and rebuilds its whole configuration: identification read,
    /// signalization, optional battery and validation parameters, blacklist, free pass, door
    /// groups, transaction list, calendar, summer time and end of construction time. A SetJobNumber
    /// is added only when mutation numbers are ignored. A null component throws ArgumentException.
    /// </summary>
    private IEnumerable<ComponentCommand> GenerateComponentCommandsFull(ElectronicComponent component, int mutationNumber) {
      if (component == null) {
        throw new ArgumentException("component");
      }

      component = componentsManager.GetElectronicComponentForMutationFull(component.Id, Philosophy.FocusPro).Item1 as ElectronicComponent;

      List<ComponentCommand> commands = new List<ComponentCommand> { new ReadIdentification() };

      var paramValue = ParameterValue.SignalizationDisabled;

      // Both signals map to SignalizationAll, one signal to its own value, and neither to
      // SignalizationDisabled.
      if (component.VisualSignaling && component.SoundSignaling) {
        paramValue = ParameterValue.SignalizationAll;
      }
      else if (component.SoundSignaling) {
        paramValue = ParameterValue.SignalizationTone;
      }
      else if (component.VisualSignaling) {
        paramValue = ParameterValue.SignalizationVisual;
      }
      
      commands.Add(new WriteParameter(ParameterKind.SignalizationSchema, paramValue));
      
      if (componentFirmware.HasBatteryOffStatusFunction(component.TypeId, component.SwVersion)) {
        paramValue = ParameterValue.CylinderBehaviorUndefined;

        // Status 1 maps to open and 2 to closed; any other value is sent as undefined.
        switch (component.BatteryOffStatusId) {
          case 1:
            paramValue = ParameterValue.CylinderBehaviorOpen;
            break;
          case 2:
            paramValue = ParameterValue.CylinderBehaviorClosed;
            break;
        }

        commands.Add(new WriteParameter(ParameterKind.LowBatteryBehavior, paramValue));
      }

      if (componentFirmware.SupportsValidationMode(component.TypeId)) {
        // Any mode other than Offline or Ignore is written as regular validation.
        if (component.ValidationModeId == ValidationMode.Offline) {
          paramValue = ParameterValue.ValidationOffline;
        }
        else if (component.ValidationModeId == ValidationMode.Ignore) {
          paramValue = ParameterValue.ValidationIgnore;
        }
        else {
          paramValue = ParameterValue.ValidationRegular;
        }

        commands.Add(new WriteParameter(ParameterKind.ValidationMode, paramValue));
      }

      // The blacklist is erased before each denied medium's code is written, so the component ends
      // up with exactly the stored denied list.
      var eraseBlacklistCommand = new EraseBlacklist();
      commands.Add(eraseBlacklistCommand);

      foreach (var medium in component.DeniedMedia) {
        var enableMediumCommand = new EnableMedium(medium.MediumCode, Philosophy.FocusPro);
        commands.Add(enableMediumCommand);
      }


      if (componentFirmware.FreepassModeEnabled(component.SwVersion)) {
        var writeFreepassModeCommand = new WriteFreepassMode(component.FreepassModeId);
        commands.Add(writeFreepassModeCommand);
      }

      // Free-pass time zones need a real-time clock and one of the two free-pass time options.
      // Without a time profile, only the clearing command is written, and the start and end dates
      // are written in both cases.
      if (componentFirmware.RealTimeClockEnabled(component.TypeId)) {
        if (componentFirmware.FreepassModeMediumTimeOptionEnabled(component.TypeId, component.SwVersion)
          || componentFirmware.FreepassModeTimeOptionEnabled(component.TypeId, component.SwVersion)) {
          if (component.ComponentTimeProfileId != null) {
            GenerateFreePassTimeZoneCommands(component.TimeProfile, commands);
          }
          else {
            RemoveFreePassTimeProfileCommands(commands);
          }

          commands.Add(new WriteFreepassTimeZone(true, component.StartDate, Philosophy.FocusPro));
          commands.Add(new WriteFreepassTimeZone(false, component.EndDate, Philosophy.FocusPro));
        }
      }

      // The door-group list is erased and rebuilt the same way, with every group sent as
      // Category3.
      commands.Add(new EraseDoorGroupList());


      foreach (var doorGroup in component.DoorGroups) {
        commands.Add(new EnableDoorGroup(doorGroup.DoorGroupCode, DoorGroupCategory.Category3));
      }

      // Transactionliste (KME1)
      
      bool transactionListSetup = component.TransactionLimit > 0;
      // A null or non-positive limit is not greater than 0, so the list is disabled and 1 is sent
      // as a placeholder count.
      commands.Add(new WriteTransactionListSetup(transactionListSetup, true, transactionListSetup ? component.TransactionLimit.Value : 1));

      if (componentFirmware.CalendarEnabled(component.TypeId)) {
        GenerateCalendarCommands(component.Calendar, commands);
      }

      if (componentFirmware.SummertimeAvailable(component.TypeId)) {
        // Summer-time status is written for both the current and the next calendar year.
        commands.Add(new WriteSummerTimeStatus(component.SummerTime, DateTime.Now.Year));
        commands.Add(new WriteSummerTimeStatus(component.SummerTime, DateTime.Now.Year + 1));
      }

      commands.Add(new EndConstructionTime());

      if (component.IgnoreMutationNumber) {
        SetJobNumber jobNumber = new SetJobNumber(mutationNumber);
        commands.Add(jobNumber);
      }

      return commands;
    }

    /// <summary>
    /// The component is rewritten in full from its stored data, whatever changed.
    /// </summary>
    public IEnumerable<ComponentCommand> GenerateComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges) {
      return GenerateComponentCommandsFull(component, component.MutationNumber);
    }

    /// <summary>
    /// Prefixes a component search and guarantees that a SetJobNumber with the component's mutation
    /// number is present, then sets the clock last.
    /// </summary>
    public IEnumerable<IJobCommand> GenerateComponentCommandsLive(ElectronicComponent component, IEnumerable<EntityChange> changes, int companyCode) {
      var commands = new List<IJobCommand> {
        new SearchComponent(component.SwVersion, companyCode, 0, 1, false, true)
      };

      commands.AddRange(GenerateComponentCommands(component, changes));

      if (!commands.Any(cmd => cmd is SetJobNumber)) {
        commands.Add(new SetJobNumber(component.MutationNumber));
      }

      commands.Add(new WriteTimeDate());

      return commands;
    }

    /// <summary>
    /// Each tuple holds a component, its commands and an int passed to its ComponentJobBlock. Each
    /// component's job block is serialized and split across WriteBlock commands in the mutation
    /// segment, starting at offset 16.
    /// </summary>
    public IEnumerable<MediumCommand> GenerateComponentCommandsForMutationMedium(
      IEnumerable<Tuple<ElectronicComponent, IEnumerable<ComponentCommand>, int>> components) {
      var commands = new List<MediumCommand> {
        new ConnectSegment(SegmentType.FocusProMutationSegment)
      };

      int curPos = 16;

      foreach (var component in components) {
        var componentCommands = component.Item2;
        var componentJobBlock = new ComponentJobBlock(component.Item1.CylinderCode, component.Item3);

        foreach (var command in componentCommands) {
          // The whole generation fails if any command cannot be carried by a mutation medium.
          if (!command.MediumCompatible) {
            throw new InvalidOperationException("command unsupported by mutation medium");
          }   
          componentJobBlock.AddComponentCommand(command);
        }

        var blockData = componentJobBlock.GetData();
        int end = curPos + blockData.Length;
        int blockDataStart = 0;
        // Each WriteBlock takes as much of the block data as SetBlockData reports, and both the
        // segment offset and the source offset advance by it until the block is fully written.
        while (end > curPos) {
          var writeCommand = new WriteBlock();   
          int diff = writeCommand.SetBlockData(curPos, blockData, blockDataStart);
          blockDataStart += diff;
          curPos += diff;
          commands.Add(writeCommand);
        }
      }

      // All three values written to the segment info are the final offset after the last
      // component.
      commands.Add(new WriteMutationSegmentInfo(curPos, curPos, curPos));

      return commands;
    }

    public IEnumerable<IJobCommand> ReadJobResponsesFromMediumInit() {
      return new List<IJobCommand> {
        new SearchMedium(false, true),
        new ConnectSegment(SegmentType.FocusProMutationSegment),
        new ReadMutationSegmentInfo()
      };
    }

    /// <summary>
    /// Parses the segment info and reads the result area between its start and end in chunks of at
    /// most 255 bytes. For start 16 and end 600, it reads 255 at 16, 255 at 271 and 74 at 526.
    /// </summary>
    public IEnumerable<IJobCommand> ReadJobResponsesFromMedium(ReadMutationSegmentInfoResponse segmentInfo) {
      var newCommands = new List<IJobCommand> {
        new SearchMedium(false, true),
        new ConnectSegment(SegmentType.FocusProMutationSegment)
      };

      segmentInfo.Parse();

      int length = segmentInfo.ResultSegmentEnd - segmentInfo.ResultSegmentStart;
      while (length > 0) {
        var count = length > byte.MaxValue ? byte.MaxValue : length;
        newCommands.Add(new ReadBlock(segmentInfo.ResultSegmentEnd - length, count));
        length -= count;
      }

      return newCommands;
    }

    /// <summary>
    /// Uses the same state filter and Time3 split as GenerateBlocks, writes a clearing command
    /// first, then writes each record with its index starting at 0.
    /// </summary>
    private void GenerateFreePassTimeZoneCommands(Model.TimeProfiles.TimeProfile timeProfile, IList<ComponentCommand> commands) {
      var timeZones = new List<TimeZoneRecord>();

      foreach (var timeZone in timeProfile.TimeZones) {
        if (timeZone.TimeZoneStateId == 4 || timeZone.TimeZoneStateId == 5) {
          var record = new TimeZoneRecord(timeZone);
          timeZones.Add(record);
          record.AddAllowedRange(timeZone.Time1);
          if (timeZone.Time2 != null) {
            record.AddAllowedRange(timeZone.Time2);
          }
          if (timeZone.Time3 != null && timeZone.Time3.StartTime != timeZone.Time3.EndTime) {
            record = new TimeZoneRecord(timeZone);
            timeZones.Add(record);
            record.AddAllowedRange(timeZone.Time3);
          }
        }
      }

      RemoveFreePassTimeProfileCommands(commands);

      for (int i = 0; i < timeZones.Count; i++) {
        commands.Add(new WriteFreepassTimeZone(i, timeZones[i]));
      }
    }

    /// <summary>
    /// Adds the parameterless WriteFreepassTimeZone command to the list; commands already in the
    /// list stay in place.
    /// </summary>
    private void RemoveFreePassTimeProfileCommands(IList<ComponentCommand> commands) {
      commands.Add(new WriteFreepassTimeZone());
    }

    /// <summary>
    /// A missing or empty calendar erases the holiday list. Otherwise holidays are sent in batches
    /// of MaxHolidayCount: the first batch in WriteHolidayList, batches two to four in
    /// WriteHolidayListContinue with indexes 0 to 2. A fifth batch throws, so at most four times
    /// MaxHolidayCount holidays fit.
    /// </summary>
    private void GenerateCalendarCommands(Calendar calendar, IList<ComponentCommand> commands) {
      if (calendar == null || calendar.Details.Count == 0) {
        commands.Add(new EraseHolidayList());
        return;
      }

      int counter = 1;
      foreach (var batch in calendar.Details.GenerateBatches(WriteHolidayList.MaxHolidayCount)) {
        if (counter == 1) {
          var command = new WriteHolidayList();
          batch.ForEach2(command.AddHoliday);
          commands.Add(command);
        }
        else if (counter <= 4) {
          var command = new WriteHolidayListContinue(counter - 2);
          batch.ForEach2(command.AddHoliday);
          commands.Add(command);
        }
        else if (counter > 4) {
          throw new Exception("Too many commands were generated!");
        }

        counter++;
      }
    }
  }
}
