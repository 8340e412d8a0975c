/*
 * Abstract base shared by the Vision formatters: it turns model changes into device command lists,
 * leaving component and SeaNet medium commands to subclasses. Subclasses call the protected
 * helpers to append holiday and freepass time-zone commands to a list they own, and they pick a
 * medium job sequence with SelectSequence. GenerateComponentCommandsLive wraps the subclass output
 * with a search command before it and an optional clock write after it. VNT device changes map to
 * VNT commands in a fixed order, a UIU device gets one configuration command, and every
 * mutation-medium operation throws NotSupportedException. The only state is the firmware lookup
 * and two fixed change-type lists, all read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Data.Formatters
{
    internal abstract class VisionFormatter : FormatterBase, ISeaNetFormatter
    {
        /// <summary>
        /// Firmware capability lookup; in this class it only decides whether a live component run
        /// ends with a clock write.
        /// </summary>
        protected readonly IComponentsFirmware ComponentFirmware;

        /// <summary>
        /// Change-type ids for subclasses to match against; 215, 233 and 231 also appear in the
        /// extended list, so a single change can qualify for both.
        /// </summary>
        protected readonly int[] WriteLockDataCommandChangeTypes = {
                                                                             215,
                                                                             212,
                                                                             214,
                                                                             401,
                                                                             233,
                                                                             231
                                                                         };

        protected readonly int[] WriteExtendedLockDataCommandChangeTypes = {
                                                                                               215,
                                                                                               207,
                                                                                               203,
                                                                                               204,
                                                                                               205,
                                                                                               206,
                                                                                               209,
                                                                                               601,
                                                                                               219,
                                                                                               217,
                                                                                               218,
                                                                                               234,
                                                                                               232,
                                                                                               230,
                                                                                               233,
                                                                                               231
                                                                                           };

        protected VisionFormatter(IComponentsFirmware componentFirmware) {
            ComponentFirmware = componentFirmware;
        }

        /// <summary>
        /// Builds a live run in a fixed order: SearchComponent first, then the subclass commands,
        /// then WriteTimeDate, which is added only for component types whose firmware reports a
        /// real-time clock.
        /// </summary>
        public IEnumerable<IJobCommand> GenerateComponentCommandsLive(ElectronicComponent component, IEnumerable<EntityChange> changes, int companyCode) {
            var commands = new List<IJobCommand>();
            commands.Add(new SearchComponent(component.SwVersion, companyCode, 0, 1, false, true));
            commands.AddRange(GenerateComponentCommands(component, changes));
            if(ComponentFirmware.RealTimeClockEnabled(component.TypeId)) {
                commands.Add(new WriteTimeDate());
            }
            return commands;
        }

        /// <summary>
        /// Only key media are inspected. A Dallas key with Leer gives VisionKey, and a Dallas key
        /// with Symbio gives VisionSymbioKey. Every other case, including non-key media, falls back
        /// to PureLegicMedium, so UiuMedium and Initial are never returned here.
        /// </summary>
        protected VisionMediumJobSequence SelectSequence(ElectronicMediumBase medium) {
            if(medium.MediumTypeId == MediumType.Key) {
                // vision key
                if(medium.Article.MultiApplicationId == MultiApplication.Leer && medium.Article.ContactTechnologyId == ContactTechnology.Dallas) {
                    return VisionMediumJobSequence.VisionKey;
                }

                // vision symbio key
                if(medium.Article.MultiApplicationId == MultiApplication.Symbio && medium.Article.ContactTechnologyId == ContactTechnology.Dallas) {
                    return VisionMediumJobSequence.VisionSymbioKey;
                }

                // pure legic medium (Multi-App but contactless)
                if(medium.Article.MultiApplicationId == MultiApplication.Symbio || medium.Article.MultiApplicationId == MultiApplication.Easy) {
                    return VisionMediumJobSequence.PureLegicMedium;
                }
            }

            return VisionMediumJobSequence.PureLegicMedium;
        }

        /// <summary>
        /// Subclasses produce the per-component commands that GenerateComponentCommandsLive wraps.
        /// </summary>
        public abstract IEnumerable<ComponentCommand> GenerateComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges);

        /// <summary>
        /// There is no default for forceFullMutation here, but calls made through ISeaNetFormatter
        /// still get that interface's default of false, since C# takes defaults from the static
        /// type of the call.
        /// </summary>
        public abstract IEnumerable<VntCommand> GenerateSeaNetMediumCommands(JobTransfer mediumJobTransfer, string vntAddress, bool forceFullMutation);

        /// <summary>
        /// Mutation media belong to FocusPro plans; a Vision plan has none to write or read.
        /// </summary>
        public IEnumerable<MediumCommand> GenerateComponentCommandsForMutationMedium(IEnumerable<Tuple<ElectronicComponent, IEnumerable<ComponentCommand>, int>> components) {
            throw new NotSupportedException("Vision plans have no mutation media.");
        }

        /// <summary>
        /// Same refusal as the method above, because a Vision plan has no mutation medium to start
        /// reading.
        /// </summary>
        public IEnumerable<IJobCommand> ReadJobResponsesFromMediumInit() {
            throw new NotSupportedException("Vision plans have no mutation media.");
        }

        public IEnumerable<IJobCommand> ReadJobResponsesFromMedium(ReadMutationSegmentInfoResponse segmentInfo) {
            throw new NotSupportedException("Vision plans have no mutation media.");
        }

        /// <summary>
        /// EraseHolidayList is emitted first in every case, even when the component has no calendar
        /// or the calendar is empty. The details are then sorted by date, and runs of consecutive
        /// days are merged into ranges.
        /// </summary>
        protected void GenerateCalendarCommands(ElectronicComponent component, IEnumerable<CalendarDetail> calendar, IList<ComponentCommand> commands) {
            commands.Add(new EraseHolidayList());

            if(component.CalendarId.HasValue) {
                var details = calendar.OrderBy(cd => cd.Date).ToList();
                if(details.Count > 0) {
                    int index = 0;
                    do {
                        var fromDate = details[index].Date;
                        // Extends the run while the next date's DayOfYear is exactly one more.
                        // Example: Mar 3, 4, 5 and Mar 9 give WriteHolidayList(Mar 3, Mar 5) and
                        // then WriteSingleHoliday(Mar 9). Dec 31 and Jan 1 stay separate because
                        // DayOfYear restarts at 1, and a repeated date breaks the run and is
                        // written again.
                        while(index + 1 < details.Count && details[index].Date.DayOfYear + 1 == details[index + 1].Date.DayOfYear) {
                            ++index;
                        }

                        if(fromDate == details[index].Date) {
                            commands.Add(new WriteSingleHoliday(fromDate));
                        } else {
                            commands.Add(new WriteHolidayList(fromDate, details[index].Date));
                        }

                        // Steps past the run's last date, where the inner loop left the index.
                        ++index;
                    } while(index < details.Count);
                }
            }
        }

        /// <summary>
        /// With a non-empty profile, only zones whose state id is 3, 4 or 5 produce records, one
        /// per active day that TimeZoneHelper returns. A profile with no zone in those states
        /// yields no commands at all, not the forbidden zone. A null or empty profile gets a single
        /// forbidden zone instead.
        /// </summary>
        protected void GenerateFrepassTimeZoneCommands(IEnumerable<TimeZone> timeProfile, IList<ComponentCommand> commands) {
            var records = new List<VisionTimeZoneRecord>();

            // if we have a tp - we always get at least a 24/7
            if(timeProfile != null && timeProfile.Any()) {
                foreach(var timeZone in timeProfile) {
                    if (timeZone.TimeZoneStateId == 4 || timeZone.TimeZoneStateId == 5 || timeZone.TimeZoneStateId == 3) {
                        records.AddRange(TimeZoneHelper.CreateActiveDaysList(timeZone).Select(dayId => new VisionTimeZoneRecord(dayId, timeZone)));
                    }
                }
            } else {
                // no timeprofile assigned -- create forbidden zone
                var forbiddenZone = TimeZoneHelper.CreateNewForbiddenTimeZone(true);
                records.AddRange(TimeZoneHelper.CreateActiveDaysList(forbiddenZone).Select(dayId => new VisionTimeZoneRecord(dayId, forbiddenZone)));
            }

            // Each record becomes one WriteFreepassTimeZone, in the order the records were built.
            records.ForEach(zr => commands.Add(new WriteFreepassTimeZone(zr)));
        }

        /// <summary>
        /// The change list is not consulted: any change list, or none, yields the same single
        /// command carrying all UIU components of the device.
        /// </summary>
        public IEnumerable<UiuCommand> GenerateSeaNetUiuCommands(UiuDevice uiuDevice, IEnumerable<EntityChange> uiuChanges) {
            return new List<UiuCommand> {
                                    new WriteLockInterfaceConfigurationCommand(uiuDevice.GetUiuComponents())
                                };
        }

        public abstract IEnumerable<UiuCommand> GenerateSeaNetComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges);

        /// <summary>
        /// Output order is fixed: per-medium parameters first, then events, validation, language
        /// and mutation deletions, with SaveAllProfiles last.
        /// </summary>
        public IEnumerable<VntCommand> GenerateSeaNetVntCommands(VntDevice vntDevice, IMediaManager mediaManager, IEnumerable<EntityChange> vntChanges) {
            var changes = FilterChanges(vntChanges);
            var commands = new List<VntCommand>();

            bool hasEventChange, hasValidationChange, hasLanguageChange;

            // Change type 807 sets all three flags and queues a SetMediumParameters, addressed to
            // the device IP, for every StandardUseElectronicMedium the media manager returns for
            // the device's plan.
            if(changes.Any(ch => ch.ChangeTypeId == 807)) {
                hasEventChange = hasValidationChange = hasLanguageChange = true;
                mediaManager.GetAllMedia(vntDevice.LockingplanId, true, false, false, false, false, false).OfType<StandardUseElectronicMedium>()
                    .ForEach2(medium => commands.Add(new SetMediumParameters(medium, vntDevice.IpAddress.Ip)));
            } else {
                // evnt and sdu
                hasEventChange = changes.Any(ch => ch.ChangeTypeId == 803 || ch.ChangeTypeId == 804);

                // val
                hasValidationChange = changes.Any(ch => ch.ChangeTypeId == 801 || ch.ChangeTypeId == 802);

                // sln
                hasLanguageChange = changes.Any(ch => ch.ChangeTypeId == 805);
            }

            if(hasEventChange) {
                // A device that does not collect events is sent 0 instead of its stored count;
                // validation below does the same with its days.
                commands.Add(new SetVntEventsReading(vntDevice.CollectsEvents ? vntDevice.EventsCount : 0));
            }

            if(hasValidationChange) {
                commands.Add(new SetVntValidation(vntDevice.ValidationActive ? vntDevice.ValidationDays : 0));
            }

            if(hasLanguageChange) {
                commands.Add(new SetVntLanguage(vntDevice.LanguageId));
            }

            // Each change of type 806 carries its target in NewValue: for example, "MC1234|JN56"
            // gives DeleteMutationsOfMedium(1234, 56). The pattern is unanchored, so surrounding
            // text is ignored. A value that does not match leaves the groups empty, so int.Parse
            // throws FormatException and no command list is returned.
            var rx = new Regex(@"MC(?<mediumCode>\d{1,6})\|JN(?<jobNumber>\d{1,5})");
            changes.Where(ch => ch.ChangeTypeId == 806).ForEach2(ch => {
                var m = rx.Match(ch.NewValue);
                int mediumCode = int.Parse(m.Groups["mediumCode"].Value);
                int jobNumber = int.Parse(m.Groups["jobNumber"].Value);

                commands.Add(new DeleteMutationsOfMedium(mediumCode, jobNumber));
            });

            // after all medium commands -- block side issue - save all configs
            if(commands.OfType<SetMediumParameters>().Any()) {
                commands.Add(new SaveAllProfiles(vntDevice.IpAddress.Ip));
            }

            return commands;
        }
    }
}
