/*
 * Drives the formatter registered by FormattersModule for the Standard, Focus and FocusPro
 * philosophies, turning media, components, SeaNet devices and their EntityChange lists into device
 * commands. Build seeds the Media and AccessProfiles sets of a ServicesContainer context from the
 * entities passed, then registers the module. Each test resolves the formatter from
 * IFormattersManager and casts it to ISeaNetFormatter or IElmFormatter when it needs those calls.
 * Assertions compare opcodes, command types and exact payload bytes. Several tests also check the
 * InvalidOperationException raised for a change type or command that a target refuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.Jobs
{
    public class FormatterTests
    {
        /// <summary>
        /// Entities are split by type: Medium instances go to Media and AccessProfile instances to
        /// AccessProfiles. Anything else is ignored, and a set is empty when nothing matches.
        /// </summary>
        private static IContainer Build(Philosophy philosophy, params object[] entities)
        {
            var context = ServicesContainer.Context();
            context.Media = new InMemoryDbSet<Medium>(entities.OfType<Medium>().ToArray());
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(entities.OfType<AccessProfile>().ToArray());
            return ServicesContainer.Build(context, philosophy, b => b.RegisterModule<FormattersModule>());
        }

        private static IFormatter Formatter(IContainer container) => container.Resolve<IFormattersManager>().GetFormatter();

        /// <summary>
        /// ChangeType is stored as its int value, and NewValue stays null unless it is given.
        /// </summary>
        private static EntityChange Change(int id, ChangeType type, string newValue = null)
        {
            return new EntityChange { Id = id, ChangeTypeId = (int)type, NewValue = newValue };
        }

        /// <summary>
        /// Active on Monday and Tuesday from 7:00 to 12:00, with Time2 left as an empty range.
        /// </summary>
        private static TimeZone MondayAndTuesday()
        {
            return new TimeZone
            {
                TimeZoneStateId = TimeZoneState.Limited, MondayActive = true, TuesdayActive = true,
                Time1 = new TimeRange { StartTime = new TimeSpan(7, 0, 0), EndTime = new TimeSpan(12, 0, 0) },
                Time2 = new TimeRange(),
            };
        }

        /// <summary>
        /// A medium-owned profile in the container's locking plan, with time profile 3 holding the
        /// single Monday-and-Tuesday zone; denied components and door groups start as empty lists.
        /// </summary>
        private static AccessProfile MediumProfile(params ElectronicComponent[] allowed)
        {
            return new AccessProfile
            {
                LockingplanId = ServicesContainer.LockingPlanId, OwnerTypeId = AccessProfileOwnerType.Medium,
                MediumTimeProfileId = 3, MediumTimeProfile = new StandardAndFocusMediumTimeProfile { TimeZones = new[] { MondayAndTuesday() } },
                AllowedComponents = allowed, DeniedComponents = new List<ElectronicComponent>(), AllowedDoorGroups = new List<DoorGroup>(),
            };
        }

        [Fact]
        public void StandardMedium_LatestChangesAreWrittenToBothPartsOfASymbioKey()
        {
            var medium = new StandardFocusElectronicMedium
            {
                MediumTypeId = 1, MutationNumber = 12,
                Article = new ManufacturedArticle { MultiApplicationId = 2, ContactTechnologyId = 1, KeyTypeId = KeyType.Standard },
                StartDate = new ActivableDate { IsActive = true, Date = new DateTime(2024, 6, 1) },
            };
            // Changes 1 and 3 both set the communication function, first to True and then to
            // False, with a start-date change between them.
            var changes = new[] { Change(1, ChangeType.Medium_CommunicationFunction, "True"), Change(2, ChangeType.Medium_StartDate), Change(3, ChangeType.Medium_CommunicationFunction, "False") };

            using (var container = Build(Philosophy.Standard))
            {
                var formatter = Formatter(container);
                var commands = formatter.GenerateMediumCommands(medium, changes).ToList();

                // The same three opcodes appear twice, one run for each part of the key.
                Assert.Equal(new byte[] { 0x7B, 0x6C, 0x64, 0x7B, 0x6C, 0x64 }, commands.Select(c => c.OpCode));
                Assert.Equal(new byte[] { 1 }, commands[0].BinaryData);
                Assert.Equal(new byte[] { 0 }, commands[1].BinaryData);
                Assert.Equal(new byte[] { 9, 1, 1, 6, 24 }, commands[2].BinaryData);
                Assert.Equal(new byte[] { 0 }, commands[3].BinaryData);

                var live = formatter.GenerateMediumCommandsLive(medium, changes);
                // The live variant starts with 0xF3 and ends each run with 0x7D instead of 0x64;
                // its last command carries the bytes 12, 0, matching MutationNumber 12.
                Assert.Equal(new byte[] { 0xF3, 0x7B, 0x6C, 0x7D, 0x7B, 0x6C, 0x7D }, live.Select(c => c.OpCode));
                Assert.Equal(Convert.ToBase64String(new byte[] { 12, 0 }), live.Last().Data);

                // A Medium_AccessProfiles change is refused for this medium with
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => formatter.GenerateMediumCommands(medium, new[] { Change(4, ChangeType.Medium_AccessProfiles) }));
            }
        }

        [Fact]
        public void FocusMedium_IsRewrittenWithItsCylinderListAndTimeZones()
        {
            // The profile allows two cylinders, with codes 11 and 12.
            var profile = MediumProfile(new ElectronicComponent { CylinderCode = 11 }, new ElectronicComponent { CylinderCode = 12 });
            var medium = new StandardFocusElectronicMedium
            {
                Id = 5, LockingplanId = ServicesContainer.LockingPlanId, MediumTypeId = 1, HasCommunicationFunction = true, ValidationActive = true,
                Article = new ManufacturedArticle { MultiApplicationId = 1, ContactTechnologyId = 1, ServiceFunctionId = ServiceFunction.BatteryChange },
                AccessProfiles = new[] { profile },
            };

            using (var container = Build(Philosophy.Focus, medium, profile))
            {
                // An empty change list still yields the full ten-command rewrite.
                var commands = Formatter(container).GenerateMediumCommands(medium, new EntityChange[0]).ToList();

                // The two 0x73 commands match the two allowed cylinders, and the second one,
                // commands[2], carries cylinder code 12 as the bytes 12, 0.
                Assert.Equal(new byte[] { 0x75, 0x73, 0x73, 0x6C, 0x7F, 0x64, 0x64, 0x6E, 0x64, 0x64 }, commands.Select(c => c.OpCode));
                Assert.Equal(new byte[] { 12, 0 }, commands[2].BinaryData);
                Assert.Equal(new byte[] { 1, 1, 0 }, commands[4].BinaryData);
                Assert.Equal(new byte[] { 1 }, commands[7].BinaryData);
                Assert.Equal(new byte[] { 2, 1, 0, 7, 0, 12, 0, 0, 0, 0, 0 }, commands[9].BinaryData);
            }
        }

        [Fact]
        public void FocusProMedium_ProfilesAreWrittenAsBlocksAfterTheirHeader()
        {
            // Door groups with codes 1 to 4 are added to a profile that allows cylinder 4711.
            var doorGroups = Enumerable.Range(1, 4).Select(code => new DoorGroup { DoorGroupCode = code }).ToList();
            var profile = MediumProfile(new ElectronicComponent { CylinderCode = 4711 });
            profile.AllowedDoorGroups = doorGroups;
            var medium = new FocusPlusElectronicMedium
            {
                Id = 7, LockingplanId = ServicesContainer.LockingPlanId, DoesCollectEvents = true, AccessProfiles = new[] { profile },
            };

            using (var container = Build(Philosophy.FocusPro, medium, profile))
            {
                var formatter = Formatter(container);
                // A null change list is accepted and yields the full write sequence.
                var commands = formatter.GenerateMediumCommands(medium, null).ToList();

                Assert.Equal(
                    new[] { typeof(WriteMediumStatus), typeof(WriteStartEndDate), typeof(WriteBlock), typeof(WriteBlock), typeof(WriteBlock), typeof(WriteBlock), typeof(ConnectSegment), typeof(WriteEventStatus) },
                    commands.Select(c => c.GetType()));
                var blocks = commands.OfType<WriteBlock>().Select(b => b.BinaryData).ToList();
                // Bytes 1 and 2 of each block, read as a 16-bit value with the low byte first,
                // give 24, 32, 48 and 64.
                Assert.Equal(new[] { 24, 32, 48, 64 }, blocks.Select(b => b[1] | b[2] << 8));
                Assert.Equal(new byte[] { 0x02, 24, 0, 8, 0x21, 0x51, 0x61, 0, 0, 0, 0, 0xD3 }, blocks[0]);

                var elm = (IElmFormatter)formatter;
                // The ELM job transfer's BlockData equals the four blocks joined in order with
                // their first four bytes dropped, so both paths carry the same profile data.
                Assert.Equal(blocks.SelectMany(b => b.Skip(4)), elm.GenerateJobTransferCommand(medium).BlockData);
            }
        }

        [Fact]
        public void FocusProMedium_WithoutProfilesIsWrittenWithAnEmptyHeaderAndBlankProfileBlock()
        {
            // With no profiles, two WriteBlock commands are produced instead of the four above.
            var medium = new FocusPlusElectronicMedium { Id = 8, LockingplanId = ServicesContainer.LockingPlanId, AccessProfiles = new AccessProfile[0] };

            using (var container = Build(Philosophy.FocusPro, medium))
            {
                var commands = Formatter(container).GenerateMediumCommands(medium, null).ToList();

                Assert.Equal(
                    new[] { typeof(WriteMediumStatus), typeof(WriteStartEndDate), typeof(WriteBlock), typeof(WriteBlock), typeof(ConnectSegment), typeof(WriteEventStatus) },
                    commands.Select(c => c.GetType()));
            }
        }

        [Fact]
        public void FocusProMutationMedium_ComponentJobsAreWrittenAndReadBackIn255ByteBlocks()
        {
            var component = new ElectronicComponent { CylinderCode = 4711 };
            // One hundred EnableMedium commands, for codes 1 to 100, go into one job for cylinder
            // 4711, with 33 as the tuple's third item.
            var commands = Enumerable.Range(1, 100).Select(code => (ComponentCommand)new EnableMedium(code, Philosophy.FocusPro)).ToList();

            using (var container = Build(Philosophy.FocusPro))
            {
                var formatter = Formatter(container);
                var written = formatter.GenerateComponentCommandsForMutationMedium(new[] { Tuple.Create(component, (IEnumerable<ComponentCommand>)commands, 33) }).ToList();

                var blocks = written.OfType<WriteBlock>().Select(b => b.BinaryData).ToList();
                // The same little-endian reading of bytes 1 and 2 gives 16, 271 and 526, each 255
                // apart, and byte 3 gives 255, 255 and 97, so 607 bytes are written in all.
                Assert.Equal(new[] { 16, 271, 526 }, blocks.Select(b => b[1] | b[2] << 8));
                Assert.Equal(new[] { 255, 255, 97 }, blocks.Select(b => (int)b[3]));
                var job = new ComponentJobBlock(4711, 33);
                commands.ForEach(job.AddComponentCommand);
                // Joined without their four leading bytes, the blocks equal a ComponentJobBlock
                // built from the same commands.
                Assert.Equal(job.GetData(), blocks.SelectMany(b => b.Skip(4)));
                Assert.Equal(new byte[] { 0x13, 0x6F, 0x02, 0x6F, 0x02, 0x6F, 0x02 }, written.Last().BinaryData);

                // The response is built with CommandWriter: the read-info command code in 8 bits,
                // then three 16-bit values.
                var info = new CommandWriter();
                info.Write((int)FocusProMediumCommandCode.ReadMutationSegmentInfo, 8);
                info.Write(623, 16);
                info.Write(623, 16);
                info.Write(623 + 600, 16);
                var reads = formatter.ReadJobResponsesFromMedium(new ReadMutationSegmentInfoResponse(0xF2, info.ToString())).ToList();
                // Five read commands come back; this assert checks the first byte of each decoded
                // payload, and the next one checks the whole last payload.
                Assert.Equal(new[] { 0x01, 0x00, 0x01, 0x01, 0x01 }, reads.Select(r => (int)Convert.FromBase64String(r.Data)[0]));
                Assert.Equal(new byte[] { 0x01, 0x6D, 0x04, 90 }, Convert.FromBase64String(reads.Last().Data));

                // A WriteTimeDate command cannot go into a mutation-medium job; ToList runs the
                // sequence inside Assert.Throws even if it is produced lazily.
                Assert.Throws<InvalidOperationException>(() => formatter.GenerateComponentCommandsForMutationMedium(
                    new[] { Tuple.Create(component, (IEnumerable<ComponentCommand>)new ComponentCommand[] { new WriteTimeDate() }, 34) }).ToList());
            }
        }

        [Fact]
        public void SeaNetComponent_LockDataAndMediaListInPartsOf330()
        {
            var component = new ElectronicComponent { Id = 3, LockingplanId = ServicesContainer.LockingPlanId, CylinderCode = 4711, FreepassModeId = FreepassMode.None };
            // All 700 media are assigned to the component's access profile.
            var media = Enumerable.Range(1, 700).Select(code => new StandardFocusElectronicMedium { MediumCode = code }).ToList();
            var componentProfile = new AccessProfile
            {
                LockingplanId = ServicesContainer.LockingPlanId, OwnerTypeId = AccessProfileOwnerType.Component,
                AllowedComponents = new[] { component }, AssignedMedia = media.Cast<StandardUseElectronicMedium>().ToList(),
            };
            var changes = new[] { Change(1, ChangeType.Component_FullRewrite), Change(2, ChangeType.Component_AllowedMedia) };

            using (var container = Build(Philosophy.Standard, componentProfile))
            {
                var formatter = (ISeaNetFormatter)Formatter(container);
                var commands = formatter.GenerateSeaNetComponentCommands(component, changes).ToList();

                Assert.Equal(new[] { UiuCommandCodes.WriteLockData, UiuCommandCodes.WriteExtendedLockData, UiuCommandCodes.WriteMediaList, UiuCommandCodes.WriteMediaList, UiuCommandCodes.WriteMediaList },
                    commands.Select(c => c.CommandCode).ToArray());
                var lists = commands.Skip(2).Select(c => c.BinaryData).ToList();
                // Counting three bytes per medium after a six-byte head, the 700 media split into
                // parts of 330, 330 and 40.
                Assert.Equal(new[] { 330, 330, 40 }, lists.Select(l => (l.Length - 6) / 3));
                // Only the first part sets its fifth byte and only the last part sets its sixth;
                // the middle part sets neither.
                Assert.Equal(new[] { "1 0", "0 0", "0 1" }, lists.Select(l => l[4] + " " + l[5]));

                componentProfile.AssignedMedia.Clear();
                // Once the media list is cleared, an AllowedMedia change yields one six-byte
                // command with no media and both of those bytes set.
                var clear = Assert.Single(formatter.GenerateSeaNetComponentCommands(component, new[] { Change(3, ChangeType.Component_AllowedMedia) }));
                Assert.Equal(new byte[] { 0x67, 0x12, 0, 0, 1, 1 }, clear.BinaryData);
            }
        }

        [Fact]
        public void SeaNetMediumJob_SavesProfilesOnlyAfterNewParameters()
        {
            var medium = new StandardFocusElectronicMedium { MediumCode = 123, EndDate = new ActivableDate { IsActive = true, Date = new DateTime(2025, 1, 31) } };
            // IgnoreJobNumber is true, and the transfer has two changes: a job-number-reset
            // disable and an end date.
            var transfer = new JobTransfer { Medium = medium, JobNumber = 45, IgnoreJobNumber = true, Changes = new[] { Change(1, ChangeType.Medium_DisableJobNumberReset), Change(2, ChangeType.Medium_EndDate) } };

            using (var container = Build(Philosophy.Standard))
            {
                var formatter = (ISeaNetFormatter)Formatter(container);

                Assert.Equal(
                    new[] { "MJI 123,45,0#", "MJD 123,45#", "MED 123,45,1,31.01.2025#", "MSP 10.0.0.5,123,0,0,1,31.01.2025#", "MSA 10.0.0.5#" },
                    formatter.GenerateSeaNetMediumCommands(transfer, "10.0.0.5").Select(c => c.Data));

                transfer.IgnoreJobNumber = false;
                transfer.Changes = new[] { Change(3, ChangeType.Medium_CommunicationFunction, "True") };
                // With IgnoreJobNumber false and a single communication-function change, one
                // command results, its True value written as 1.
                Assert.Equal(new[] { "MCF 123,45,1#" }, formatter.GenerateSeaNetMediumCommands(transfer, "10.0.0.5").Select(c => c.Data));
            }
        }

        [Fact]
        public void SeaNetDeviceChanges_BecomeTerminalSettings()
        {
            var device = new VntDevice { CollectsEvents = false, EventsCount = 10, ValidationActive = true, ValidationDays = 30, LanguageId = 2, IpAddress = new IpAddress { Ip = "10.0.0.5" } };
            // Change types are given here as raw ids; the NewValue of change 806 shows up as
            // 123,45 in the last command.
            var changes = new[]
            {
                new EntityChange { Id = 1, ChangeTypeId = 803 }, new EntityChange { Id = 2, ChangeTypeId = 801 },
                new EntityChange { Id = 3, ChangeTypeId = 805 }, new EntityChange { Id = 4, ChangeTypeId = 806, NewValue = "MC123|JN45" },
            };

            using (var container = Build(Philosophy.Standard))
            {
                var formatter = (ISeaNetFormatter)Formatter(container);

                // One command comes out per change, in the order the changes were given, with
                // device values such as ValidationDays 30 and LanguageId 2 written into them.
                Assert.Equal(new[] { "AEV 0#", "AVA 30#", "ALG 2#", "MDM 123,45#" },
                    formatter.GenerateSeaNetVntCommands(device, null, changes).Select(c => c.Data));
            }
        }
    }
}
