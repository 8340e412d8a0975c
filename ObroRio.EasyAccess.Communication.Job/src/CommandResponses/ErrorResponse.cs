/*
 * Wraps an error reply from a component. ParseData, which CommandResult.Parse runs once, reads the
 * code of the failed command and an error code from the payload. ToString then turns the error
 * code into a hex prefix followed by a localized message from the ErrorCodes resource class.
 */
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro;
using ErrorCodesResources = ObroRio.EasyAccess.Common.Localization.Presentation.Jobs.Commands.ErrorCodes;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses
{
    /// <summary>
    /// Generic Error Repsonse
    /// </summary>
    public class ErrorResponse : CommandResult
    {
        /// <summary>
        /// Unique code of the failed command
        /// </summary>
        public byte FailedCommandCode { get; private set; }

        /// <summary>
        /// Returned error code
        /// </summary>
        public ErrorCodes ErrorCode { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorResponse(byte commandCode, string data64) : base(commandCode, data64)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorResponse(byte commandCode, CommandReader reader) : base(commandCode, reader)
        {
        }


        /// <summary>
        /// Parses command result
        /// </summary>
        protected override void ParseData()
        {
            // The payload is two consecutive 8-bit fields: first the code of the command that
            // failed, then the error code. Reading them in the other order would swap the two
            // values. Each value is at most 8 bits, so it falls in 0–255 and the cast to byte
            // loses nothing.
            FailedCommandCode = (byte)Data.ReadInt(8);
            var code = Data.ReadInt(8);
            // The cast does not check that the number is a defined ErrorCodes member. An undefined
            // code is kept as its raw number, and ToString then falls through to the unknown-error
            // text.
            ErrorCode = (ErrorCodes)code;
        }

        /// <summary>
        /// To string
        /// </summary>
        public override string ToString()
        {
            // Formats the numeric code as two uppercase hex digits plus a trailing space, so a
            // code of 26 gives "0x1A ". Every branch below appends its message to this prefix.
            // Because the code is read as 8 bits, two digits are always enough. If Parse has not
            // run yet, ErrorCode still holds 0.
            var code = $"0x{((int)ErrorCode):X2} ";
            // Each listed enum member maps to exactly one resource string. If a member is added to
            // ErrorCodes without a case here, its text comes from the default branch instead.
            switch (ErrorCode)
            {
                case ErrorCodes.CmdNotImplemented: return code + ErrorCodesResources.CommandNotImplemented;
                case ErrorCodes.CmdLengthNok: return code + ErrorCodesResources.CommandLengthNotOk;
                case ErrorCodes.McNotInRange: return code + ErrorCodesResources.McNotInRange;
case ErrorCodes.TalNrOfTransactionsNok: return code + ErrorCodesResources.TalNrOfTransactionsNotOk;
case ErrorCodes.TalCmdNotExpected: return code + ErrorCodesResources.TalCommandNotExpected;
case ErrorCodes.TalNotConfigured: return code + ErrorCodesResources.TalNotConfigured;
case ErrorCodes.ModelNotPossible: return code + ErrorCodesResources.ModelNotPossible;
case ErrorCodes.TalSupNotInRange: return code + ErrorCodesResources.TalSetupNotInRange;
case ErrorCodes.CmdNotSupported: return code + ErrorCodesResources.CommandNotSupported;
case ErrorCodes.ScNotInRange: return code + ErrorCodesResources.ScNotInRange;
case ErrorCodes.McSizeNok: return code + ErrorCodesResources.McSizeNotOk;
case ErrorCodes.RtcStatusNok: return code + ErrorCodesResources.RtcStatusNotOk;
case ErrorCodes.TalReadModeNok:   return code + ErrorCodesResources.TalReadModeNotOk;      
case ErrorCodes.HolidayRangeNok: return code + ErrorCodesResources.HolidayRangeNotOk;
case ErrorCodes.SoWiDateNotInRange: return code + ErrorCodesResources.SummerWinterDateNotinRange;
case ErrorCodes.NoMediumError:return code + ErrorCodesResources.NoMediumError;
case ErrorCodes.KeyHwError:return code + ErrorCodesResources.KeyHwError;
case ErrorCodes.SegmentNotFound:return code + ErrorCodesResources.SegmentNotFound;
case ErrorCodes.KeyFixDataCksNok:return code + ErrorCodesResources.KeyFixDataCksNotOk;
case ErrorCodes.ZzSelectOutOfRange:return code + ErrorCodesResources.TimeZoneSelectOutOfRange;
case ErrorCodes.KeyCksNok:return code + ErrorCodesResources.KeyCksNotOk;
case ErrorCodes.LockCksNok:return code + ErrorCodesResources.LockCksNotOk;
case ErrorCodes.InvalidMediumError:return code + ErrorCodesResources.InvalidMediumError;
case ErrorCodes.MultipleMediaError:return code + ErrorCodesResources.MultipleMediaError;
case ErrorCodes.MultipleComponentsError:return code + ErrorCodesResources.MultipleComponentsError;
case ErrorCodes.KeyProtectedError:return code + ErrorCodesResources.KeyProtectedError;
case ErrorCodes.KeyTcNotValid:return code + ErrorCodesResources.KeyTcNotValid;
case ErrorCodes.NoVisionSegFound:return code + ErrorCodesResources.NoVisionSegmentFound;
case ErrorCodes.SegmentNotSelected:return code + ErrorCodesResources.SegmentNotSelected;
case ErrorCodes.CmdExecFailed:return code + ErrorCodesResources.CommandExecFailed;
case ErrorCodes.DataOutOfRange:return code + ErrorCodesResources.DataOutOfRange;
case ErrorCodes.ZylFcSystemCodeNok:return code + ErrorCodesResources.CylinderCompanyCodeSystemCodeNotOk;
case ErrorCodes.ZylScNok:return code + ErrorCodesResources.CylinderScNotOk;
case ErrorCodes.ZylModelNok:return code + ErrorCodesResources.CylinderModelNotOk;
case ErrorCodes.ZylCompareNok:return code + ErrorCodesResources.CylinderCompareNotOk;
case ErrorCodes.ParameterNotValid:return code + ErrorCodesResources.ParameterNotValid;
case ErrorCodes.NoComponentError:return code + ErrorCodesResources.NoComponentError;
case ErrorCodes.ReadKcListCmdNotExpected:return code + ErrorCodesResources.ReadKcListCmdNotExpected;
case ErrorCodes.WriteKcListCmdNotExpected:return code + ErrorCodesResources.WriteKcListCmdNotExpected;
case ErrorCodes.EraseNotInRange:return code + ErrorCodesResources.EraseNotInRange;
case ErrorCodes.WriteNotInRange:return code + ErrorCodesResources.WriteNotInRange;
case ErrorCodes.DifferentFacilityCodeError:return code + ErrorCodesResources.DifferentFacilityCodeError;
case ErrorCodes.CylinderCodeNotOk:return code + ErrorCodesResources.CylinderCodeNotOk;
case ErrorCodes.LockDataNotValid:return code + ErrorCodesResources.LockDataNotValid;
case ErrorCodes.ReadAuthorisationNotExpected:return code + ErrorCodesResources.ReadAuthorisationNotExpected;
case ErrorCodes.WriteAuthorisationNotExpected:return code + ErrorCodesResources.WriteAuthorisationNotExpected;
case ErrorCodes.ScmdNoError:return code + ErrorCodesResources.SubCommandNoError;
                // Reached for any value without a case, including numbers not defined in
                // ErrorCodes. The hex prefix still shows the raw code, so the number stays visible
                // even when the message is generic.
                default: return code + ErrorCodesResources.UnknownError;
            }
        }
    }
}
