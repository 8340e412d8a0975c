/*
 * Checks the job commands' byte and text encodings by round-tripping them: each test builds a
 * command, reads its binary or text data back through the matching response or decoder, and
 * compares the fields. JobResult.AddCommandResult is the shared router: given an op code and data,
 * it picks the response type, which the tests confirm through the types in CommandResults. Other
 * tests write raw bit fields with CommandWriter to feed parsers directly. One follows an error
 * response into the job error report and its logger.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using GalleTec.Protocols.Utility;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.Helpers;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using Utility.Logging;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.Jobs
{
    public class JobCommandTests
    {
        /// <summary>
        /// Appends two zero bytes before the payload reaches a read-side parser; the lock-data
        /// responses are fed this way, the lock-interface configuration is not.
        /// </summary>
        private static byte[] WithTrailer(byte[] payload) => payload.Concat(new byte[2]).ToArray();

        [Fact]
        public void ComponentCommand_StoredForAMutationMediumDecodesToTheSameCommand()
        {
            // The medium code is stored low byte first in three bytes: 0x123456 becomes 56 34 12.
            var command = new EnableMedium(0x123456, Philosophy.Standard);
            Assert.Equal(0x10, command.OpCode);
            Assert.Equal(new byte[] { 0x56, 0x34, 0x12 }, command.BinaryData);

            // Encoding to XML and decoding back must keep op code and data; the decoded command
            // reports its size as those 3 data bytes.
            var stored = ComponentCommand.DecodeCommand(XElement.Parse(command.EncodeCommand()));
            Assert.Equal(command.OpCode, stored.OpCode);
            Assert.Equal(command.Data, stored.Data);
            Assert.Equal(3, stored.BinarySize);
            // MediumCompatible separates the two commands: true for EnableMedium, false for
            // WriteTimeDate.
            Assert.True(stored.MediumCompatible);
            Assert.False(new WriteTimeDate().MediumCompatible);
        }

        [Fact]
        public void FocusProMediumCommands_AreAnsweredByTheResponsesOfTheirSubCommand()
        {
            var block = new WriteBlock();
            block.SetBlockData(24, new byte[] { 1, 2, 3 });
            // Each FocusPro medium command is paired with the response type expected back. All
            // share the MediumExtensionCommands op code, so the router has to tell them apart from
            // their data.
            var expected = new (MediumCommand Command, Type Response)[]
            {
                (new ConnectSegment(SegmentType.FocusProMutationSegment), typeof(ConnectSegmentResponse)),
                (block, typeof(WriteBlockResponse)),
                (new ReadBlock(300, 16), typeof(ReadBlockResponse)),
                (new WriteSegmentStatus(true), typeof(WriteSegmentStatusResponse)),
                (new WriteEventStatus(null, true, false), typeof(WriteEventStatusResponse)),
                (new WriteStartEndDate(new ActivableDate(), new ActivableDate()), typeof(WriteStartEndDateResponse)),
                (new WriteValidation(new DateTime(2024, 5, 1), 30), typeof(WriteValidationResponse)),
                (new WriteMediumStatus(false, 0, true, false, false, true), typeof(WriteMediumStatusResponse)),
                (new WriteMutationSegmentInfo(40, 16, 40), typeof(WriteMutationSegmentInfoResponse)),
            };

            var result = new JobResult(0, 0, string.Empty, 0, DateTime.Now, true);
            foreach (var pair in expected)
            {
                Assert.Equal((byte)ComponentCommandCodes.MediumExtensionCommands, pair.Command.OpCode);
                // Each command's own data is fed back as its answer, so whatever identifies the
                // sub-command inside the data selects the response.
                result.AddCommandResult(pair.Command.OpCode, pair.Command.Data);
            }

            Assert.Equal(expected.Select(p => p.Response), result.CommandResults.Select(r => r.GetType()));
            // After the leading byte, the address 300 = 0x012C appears low byte first (2C 01),
            // followed by the length 16.
            Assert.Equal(new byte[] { 0x01, 0x2C, 0x01, 16 }, new ReadBlock(300, 16).BinaryData);
        }

        [Fact]
        public void WriteMediumStatus_ReadsBackAsTheMediumStatus()
        {
            var data = new WriteMediumStatus(true, 5, false, true, false, true).BinaryData;
            // Overwriting the first byte with the ReadMediumStatus code turns the write's payload
            // into a read answer with the same bit layout.
            data[0] = (byte)FocusProMediumCommandCode.ReadMediumStatus;

            // The router and responses take data as Base64 text, so the raw bytes are encoded
            // first.
            var status = new ReadMediumStatusResponse((byte)ComponentCommandCodes.MediumExtensionCommands, Convert.ToBase64String(data));
            status.Parse();

            // Each flag reads back from the constructor argument in the same position: true, 5 as
            // segment version, false, true, false, true.
            Assert.True(status.FreepassOff);
            Assert.Equal(5, status.SegmentVersion);
            Assert.False(status.CommunicationFunction);
            Assert.True(status.BatteryExchangeFunction);
            Assert.False(status.RemovalFunction);
            Assert.True(status.ValidationFunction);
        }

        [Fact]
        public void SearchCommands_CarryTheirCodeAndTheAnswersAreRoutedByIt()
        {
            var searchMedium = new SearchMedium(false, true);
            Assert.Equal(new byte[] { 0x01, 0x00, 0x01 }, searchMedium.BinaryData);
            var searchComponent = new SearchComponent("AC1234", 0xBEEF, 0, 1, false, true);
            Assert.Equal(13, searchComponent.BinarySize);
            // From index 7 on: company code 0xBEEF low byte first (EF BE), then the arguments 0,
            // 1, false and true as one byte each; 13 bytes in all leave 7 before them.
            Assert.Equal(new byte[] { 0xEF, 0xBE, 0x00, 0x01, 0x00, 0x01 }, searchComponent.BinaryData.Skip(7).ToArray());

            // The answer is written as bit fields: the SearchMedium code in 8 bits, a 2 in 8, the
            // company code in 16, a 7 in 8, the medium code in 24 and type 9 in 8.
            var answer = new CommandWriter();
            answer.Write((int)SepCommandCode.SearchMedium, 8);
            answer.Write(2, 8);
            answer.Write(0xBEEF, 16);
            answer.Write(7, 8);
            answer.Write(0x123456, 24);
            answer.Write(9, 8);
            var result = new JobResult(0, 0, string.Empty, 0, DateTime.Now, true);
            // Keyed by the search command's op code, the written answer must come back as a single
            // SearchMediumResponse with the company, medium and type fields.
            result.AddCommandResult(searchMedium.OpCode, answer.ToString());

            var found = Assert.IsType<SearchMediumResponse>(Assert.Single(result.CommandResults));
            Assert.Equal(0xBEEF, found.CompanyCode);
            Assert.Equal(0x123456, found.MediumCode);
            Assert.Equal(9, found.TypeCode);
        }

        [Fact]
        public void UiuContainerFrame_ReadsBackThroughTheContainerResponse()
        {
            var command = new UiuContainerCommand(new DeleteTransactionsCommand(4711), 0x5A);
            Assert.StartsWith("UIC ", command.Data);
            Assert.EndsWith("#", command.Data);

            // The reply reuses the command's text after its four-character "UIC " prefix and
            // inserts "0,", which the parser reads as error code Ok.
            string reply = "UIC 0," + command.Data.Substring(4);
            var response = Assert.IsType<UiuContainerCommandResponse>(VntCommandResponse.Parse(reply));
            Assert.Equal(VntErrorCode.Ok, response.ErrorCode);
            // ParseUiuResponse yields the response type of the wrapped delete-transactions
            // command.
            Assert.IsType<DeleteTransactionsResponse>(response.ParseUiuResponse());
            Assert.Equal(0, response.DeviceCode);
        }

        [Fact]
        public void UiuLockCommands_ReadBackAsTheirReadResponses()
        {
            // Only the first of the six interface slots is filled; the null slots still read back
            // as components, with Status false.
            var first = new UiuComponent { InterfaceNumber = 1, Status = true, CylinderCode = 4711, OpenTimeout = 5, LockTimeout = 9 };
            var configuration = new ReadLockInterfaceConfigurationResponse(0, new CommandReader(
                new WriteLockInterfaceConfigurationCommand(new[] { first, null, null, null, null, null }).BinaryData));
            configuration.Parse();
            Assert.Equal(6, configuration.UiuComponents.Length);
            Assert.Equal(4711, configuration.UiuComponents[0].CylinderCode);
            Assert.Equal(9, configuration.UiuComponents[0].LockTimeout);
            Assert.False(configuration.UiuComponents[1].Status);

            var component = new ElectronicComponent
            {
                CylinderCode = 4711, ModelId = 4, SwVersion = "AC1234", KeyCodeMax = 65000, TransactionLimit = 500,
                SummerTime = true, SummerTimeStart = new DateTime(2024, 3, 31), SummerTimeEnd = new DateTime(2024, 10, 27),
                CalendarId = 1, Calendar = new Calendar { Details = new[] { new CalendarDetail { Date = new DateTime(2024, 12, 25) } } },
                FreepassModeId = FreepassMode.Time,
                TimeProfile = new StandardAndFocusComponentTimeProfile { TimeZones = new[]
                {
                    new TimeZone { TimeZoneStateId = TimeZoneState.Limited, Time1 = new TimeRange { StartTime = new TimeSpan(7, 30, 0), EndTime = new TimeSpan(12, 0, 0) } }
                } },
                StartDate = new ActivableDate { IsActive = true, Date = new DateTime(2024, 6, 1) },
                EndDate = new ActivableDate(),
                LogTransactions = true, LogTransactionsCount = 20,
            };
            var now = new DateTime(2024, 2, 4, 13, 14, 15);

            // Written with company 0xBEEF and the fixed now, then parsed after the two-byte
            // trailer.
            var lockData = new ReadLockDataResponse(0, new CommandReader(WithTrailer(
                new WriteLockDataCommand(component, 0xBEEF, 0, Philosophy.Standard, now).BinaryData)));
            lockData.Parse();
            Assert.Equal(0xBEEF, lockData.CompanyCode);
            Assert.Equal(4711, lockData.CylinderCode);
            Assert.Equal("AC1234", lockData.SoftwareVersion.TrimEnd('\0'));
            Assert.Equal(65000, lockData.MediaListSize);
            Assert.True(lockData.TransactionsEnabled);
            Assert.Equal(500, lockData.TransactionsLimit);
            Assert.Equal(now, lockData.DateTime);
            // The weekday is derived from now, which falls on a Sunday.
            Assert.Equal(DayOfWeek.Sunday, lockData.Day);
            // The list is addressed as four bytes per month; index 11 * 4 + 3 is the last byte of
            // the twelfth month, where the calendar's only date lies.
            Assert.Equal(0xFE, lockData.HolidayList[11 * 4 + 3]);
            Assert.True(lockData.SummerTimeOn);
            // The end of summer time comes back in the current year, not the year stored on the
            // component, so the expectation is built from DateTime.Now.Year.
            Assert.Equal(new DateTime(DateTime.Now.Year, 10, 27), lockData.SummerTimeEnd);

            var extended = new ReadExtendedLockDataResponse(0, new CommandReader(WithTrailer(
                new WriteExtendedLockDataCommand(component, 0xBEEF).BinaryData)));
            extended.Parse();
            Assert.Equal(4711, extended.CylinderCode);
            Assert.Equal((byte)FreepassModeEnum.Time, extended.FreepassMode);
            Assert.Equal(new TimeSpan(7, 30, 0), extended.TimeZones[0].Time1.StartTime);
            // The written Limited zone is expected back as Unlimited, and the second, never-set
            // zone as Forbidden.
            Assert.Equal(TimeZoneState.Unlimited, extended.TimeZones[0].TimeZoneStateId);
            Assert.Equal(TimeZoneState.Forbidden, extended.TimeZones[1].TimeZoneStateId);
            // The freepass start comes from the active StartDate; the empty EndDate reads back as
            // inactive.
            Assert.True(extended.FreepassStartActive);
            Assert.Equal(new DateTime(2024, 6, 1), extended.FreepassStart);
            Assert.False(extended.FreepassEndActive);
            Assert.True(extended.CollectEventTransactions);
            Assert.Equal(20, extended.TransactionCountPerMedium);
        }

        [Fact]
        public void VntCommandText_ReadsBackThroughTheResponseParser()
        {
            var time = new DateTime(2024, 2, 1, 12, 34, 56);
            var command = new SetVntTime(time);
            // The time is written as hours:minutes:seconds,day.month.year between "ATD " and "#".
            Assert.Equal("ATD 12:34:56,01.02.2024#", command.Data);

            // Prefixing "ATD? 0," to the command's text after "ATD " makes a GetVntTime reply with
            // error code 0 whose time equals the one sent.
            var reply = Assert.IsType<GetVntTimeResponse>(VntCommandResponse.Parse("ATD? 0," + command.Data.Substring(4)));
            Assert.Equal(VntErrorCode.Success, reply.ErrorCode);
            Assert.Equal(time, reply.VntTime);

            var medium = new FocusPlusElectronicMedium { MediumCode = 123, EndDate = new ActivableDate { IsActive = true, Date = new DateTime(2025, 1, 31) } };
            // The active end date appears as day.month.year after the address, medium code 123 and
            // three further fields.
            Assert.Equal("MSP 10.0.0.5,123,0,0,1,31.01.2025#", new SetMediumParameters(medium, "10.0.0.5").Data);
            // A 5 in the error-code position parses as ObjectDoesNotExist.
            Assert.Equal(VntErrorCode.ObjectDoesNotExist, VntCommandResponse.Parse("MSP 5#").ErrorCode);
        }

        [Fact]
        public void ErrorResponse_BecomesAnErrorOfTheJobReport()
        {
            var result = new JobResult(0, 0, string.Empty, 0, DateTime.Now, false);
            // Two bytes: the failed command's code 0x10, then the error code 144.
            result.AddCommandResult((byte)ComponentCommandCodes.ErrorResponse, Convert.ToBase64String(new byte[] { 0x10, 144 }));
            var error = Assert.IsType<ErrorResponse>(Assert.Single(result.CommandResults));
            Assert.Equal(0x10, error.FailedCommandCode);
            Assert.Equal(ErrorCodes.NoComponentError, error.ErrorCode);

            var user = new Mock<ICurrentUserManager>();
            user.Setup(u => u.GetCurrentLockingPlanNumber()).Returns("P-1");
            var logger = new Mock<ILogger>();
            var report = new JobErrorReport(user.Object, new JobLogger(logger.Object));
            report.StartJobReport(7, new ElectronicComponent { CylinderCode = 4711 });
            report.AddJobResult(result);

            // The report writes the error code in hex: 144 is 0x90.
            Assert.Contains("0x90", report.GetLogMessage());
            report.WriteToFile();
            // WriteToFile must pass the message to the logger as exactly one Error call.
            logger.Verify(l => l.Error(It.Is<string>(s => s.Contains("0x90")), It.IsAny<object[]>()), Times.Once());
        }

        [Fact]
        public void JobResultRecords_FromAMediumNeedTheirChecksum()
        {
            // Fields in bit order: job number and entity code in 16 bits each, then the timestamp
            // as day 24 in 5 bits, month 12 in 4, year 23 after 2000 in 7, minute 30 in 6 and hour
            // 17 in 5, then a 1-bit result and a 2-bit battery warning.
            var record = new CommandWriter();
            record.Write(321, 16);
            record.Write(4711, 16);
            record.Write(24, 5);
            record.Write(12, 4);
            record.Write(23, 7);
            record.Write(30, 6);
            record.Write(17, 5);
            record.Write(false, 1);
            record.Write(2, 2);
            // The fields fill 62 bits; the checksum is written from bit 64 on.
            record.Position = 64;
            record.WriteCheckSum();
            byte[] data = record.GetBinaryData();

            var job = Assert.Single(JobResult.ParseResults(data));
            Assert.Equal(321, job.JobNumber);
            Assert.Equal(4711, job.EntityCode);
            Assert.Equal(new DateTime(2023, 12, 24, 17, 30, 0), job.TimeStamp);
            Assert.False(job.Result);
            Assert.Equal(2, job.BatteryWarning);

            // data[8] is the first checksum byte, at bit 64; changing it makes the checksum fail,
            // and ParseResults throws ArgumentException.
            data[8]++;
            Assert.Throws<ArgumentException>(() => JobResult.ParseResults(data));
        }
    }
}
