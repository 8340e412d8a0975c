/*
 * Holds the outcome of one job and the replies to the commands it ran. A result is built in one of
 * two ways: from fields already known, where the source string decides remote or local, or from a
 * 9-byte packed record that is checksum-checked and then bit-unpacked. ParseResults cuts a longer
 * buffer into such records. AddCommandResult picks a CommandResult subclass from the command code,
 * and for the medium and Sep extension codes also from the first byte of the base64 payload. It
 * then stores the result in CommandResults and parses it at once.
 */
using System;
using System.Collections.Generic;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Data;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Component;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro;
using ObroRio.EasyAccess.Communication.Job.SepCommands;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses
{
    /// <summary>
    /// Job Result
    /// </summary>
    public class JobResult
    {
        /// <summary>
        /// Source Name for local jobs
        /// </summary>
        private const string SepSource = "Local";

        /// <summary>
        /// Source Name for remote jobs
        /// </summary>
        private const string ApplicationSource = "Remote";


        /// <summary>
        /// Job Id
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Job Number
        /// </summary>
        public int JobNumber { get; private set; }

        /// <summary>
        /// Is Remote job
        /// </summary>
        public bool IsRemoteSource { get; private set; }

        /// <summary>
        /// Target Component Id
        /// </summary>
        public int EntityCode { get; private set; }

        /// <summary>
        /// Job finished time stamp
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Boolean result
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Battery Warning Flags
        /// </summary>
        public int? BatteryWarning { get; private set; }

        /// <summary>
        /// Command Results
        /// </summary>
        public IList<CommandResult> CommandResults { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public JobResult(int jobId, int jobNumber, string source, int targetId, DateTime timeStamp, bool result)
        {
            // In this path BatteryWarning is never set, so it stays null. That is how callers can
            // tell these results apart from ones decoded from bytes.
            Id = jobId;
            JobNumber = jobNumber;
            // This is an ordinal, case-sensitive match, so only the exact string "Remote" marks
            // the job as remote. "Local", "remote" or null all give false.
            IsRemoteSource = source == ApplicationSource;
            EntityCode = targetId;
            TimeStamp = timeStamp;
            Result = result;

            CommandResults = new List<CommandResult>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public JobResult(byte[] data)
        {
            // Each packed record is exactly 9 bytes. ParseResults relies on this when it slices
            // its buffer.
            if (data.Length != 9)
            {
                throw new ArgumentException("invalid data size");
            }

            var cmdReader = new CommandReader(data);
            // The checksum is validated before any field is read, so a corrupt record throws
            // instead of yielding wrong values.
            if (!cmdReader.ValidateCheckSum())
            {
                throw new ArgumentException("checksum validation failed");
            }

            // The fields are read in bit order with widths 16, 16, 5, 4, 7, 6 and 5, then 1 and 2,
            // which is 62 of the record's 72 bits. Reordering these reads shifts every later
            // field.
            JobNumber = cmdReader.ReadInt(16);
            EntityCode = cmdReader.ReadInt(16);

            var day = cmdReader.ReadInt(5);
            // The minute is read before the hour, so the order of reads here does not follow the
            // order of arguments in the Create call.
            var month = cmdReader.ReadInt(4);
            // The 7-bit year is an offset from 2000. A raw 0 gives 2000 and the largest value,
            // 127, gives 2127.
            var year = cmdReader.ReadInt(7) + 2000;
            var minute = cmdReader.ReadInt(6);
            var houre = cmdReader.ReadInt(5);
            // Seconds are always 0 because the record carries no seconds field.
            TimeStamp = DateTimeFactory.Create(year, month, day, houre, minute, 0);

            Result = cmdReader.ReadBool(1);
            // A 2-bit field, so the value is 0–3. Unlike the other constructor, this one always
            // leaves a non-null value.
            BatteryWarning = cmdReader.ReadInt(2);

            // Records decoded from bytes are always marked remote, whatever job produced them.
            IsRemoteSource = true;
        }


        /// <summary>
        /// Adds a command resultt
        /// </summary>
        public void AddCommandResult(byte commandCode, string data64)
        {
            // It stays null for command codes, or extension sub-codes, that have no case below.
            // Such replies are silently dropped.
            CommandResult commandResult = null;

            switch ((ComponentCommandCodes) commandCode)
            {
                case ComponentCommandCodes.InitCmd:
                    commandResult = new InitCmdResponse(commandCode, data64);
                    break;

                case ComponentCommandCodes.ReadIdentification:
                    commandResult = new ReadIdentificationResponse(commandCode, data64);
                    break;

                case ComponentCommandCodes.MediumExtensionCommands:

                    // For extension commands, the first decoded byte is the sub-command code, and
                    // it picks the response type. The whole payload, including that byte, is still
                    // passed on, which is why the Sep responses' ParseData skips its first 8 bits.
                    // An empty payload throws IndexOutOfRangeException, and invalid base64 throws
                    // FormatException.
                    var mediumCommandCode = Convert.FromBase64String(data64)[0];
                    switch ((FocusProMediumCommandCode) mediumCommandCode)
                    {
                        case FocusProMediumCommandCode.ConnectSegment:
                            commandResult = new ConnectSegmentResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.ReadBlock:
                            commandResult = new ReadBlockResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteBlock:
                            commandResult = new WriteBlockResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteMediumStatus:
                            commandResult = new WriteMediumStatusResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteSegmentStatus:
                            commandResult = new WriteSegmentStatusResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteStartEndDate:
                            commandResult = new WriteStartEndDateResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteMutationNumber:
                            commandResult = new WriteMutationNumberResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteValidation:
                            commandResult = new WriteValidationResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteEventStatus:
                            commandResult = new WriteEventStatusResponse(commandCode, data64);
                            break;                        
                        case FocusProMediumCommandCode.ReadMutationSegmentInfo:
                            commandResult = new ReadMutationSegmentInfoResponse(commandCode, data64);
                            break;
                        case FocusProMediumCommandCode.WriteMutationSegmentInfo:
                            commandResult = new WriteMutationSegmentInfoResponse(commandCode, data64);
                            break;
                    }
                    break;

                case ComponentCommandCodes.SepExtensionCommands:
                   
                    var sepCommandCode = Convert.FromBase64String(data64)[0];
                    switch ((SepCommandCode) sepCommandCode)
                    {
                        case SepCommandCode.SearchMedium:
                            commandResult = new SearchMediumResponse(commandCode, data64);
                            break;

                        case SepCommandCode.SearchComponent:
                            commandResult = new SearchComponentResponse(commandCode, data64);
                            break;
                    }
                    break;

                case ComponentCommandCodes.ErrorResponse:
                    commandResult = new ErrorResponse(commandCode, data64);
                    break;

                case ComponentCommandCodes.ReadBlacklist:
                    commandResult = new ReadBlackListResponse(commandCode, data64);
                    break;

                case ComponentCommandCodes.ReadSerialNumber:
                    commandResult = new ReadSerialNumberResponse(commandCode, data64);
                    break;
                default:
                    break;
            }

            // The result is added before Parse runs, so if parsing throws, the half-parsed result
            // is already in the list. Parse sets its own flag, so later calls to Parse do not read
            // the data again.
            if (commandResult != null)
            {
                CommandResults.Add(commandResult);
                commandResult.Parse();
            }
        }


        /// <summary>
        /// Parses data and retuns a list of job results
        /// </summary>
        public static IList<JobResult> ParseResults(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // A null or length check happens before any slicing. For example, 18 bytes give two
            // results, 0 bytes give an empty list, and 10 bytes throw.
            if (data.Length % 9 != 0)
            {
                throw new ArgumentException("data length is not valid");
            }

            var results = new List<JobResult>();

            for (var i = 0; i < data.Length; i = i + 9)
            {
                var jobResultData = new byte[9];
                // Each record gets its own 9-byte array, starting at offset i, because the
                // JobResult constructor requires an array of exactly that length.
                Array.Copy(data, i, jobResultData, 0, jobResultData.Length);

                results.Add(new JobResult(jobResultData));
            }

            return results;
        }
    }
}
