/*
 * Turns received command bytes into typed peripheral command objects through one shared factory
 * instance. Each CreateCommand path ends in the same two steps. First, CreateEmptyCommand maps a
 * CommandCode to a new, empty command object. Then that object fills itself through LoadPayload
 * from a CommandReader over the given bytes. The code either comes as the first byte of the
 * buffer, or is passed in separately with an offset and an optional length into the buffer. A code
 * without a case in the switch ends in an ArgumentOutOfRangeException, so no partly built command
 * is returned.
 */
using System;

using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams {
    /// <summary>
    /// Sep protocol command factory.
    /// </summary>
    public class PeripheralCommandFactory : ICommandFactory {

        #region constructor

        /// <summary>
        /// Holds the one factory object. It stays null until Instance is first read, and is then
        /// reused for every later read. The factory keeps no other state, so every command it
        /// builds is a fresh object.
        /// </summary>
        static PeripheralCommandFactory instance = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        PeripheralCommandFactory() {
        }

        /// <summary>
        /// 属性
        /// </summary>
        public static PeripheralCommandFactory Instance {
            get { 
                // The constructor is private and is only reached here, so the first read of
                // Instance builds the object and every later read returns that same object.
                if (instance == null) {
                    instance = new PeripheralCommandFactory();
                }
                return PeripheralCommandFactory.instance; 
            }
        }

        #endregion constructor

        /// <summary>
        /// Creates a command of type PeripheralCommandBase.
        /// </summary>
        /// <param name="data">Command data.</param>
        /// <returns>Command PeripheralCommandBase.</returns>
        public PeripheralCommandBase CreateCommand(byte[] data) {
            // In this whole-buffer form the telegram has to start with the command code byte, with
            // that command's payload directly after it.
            CommandReader reader = new CommandReader(data);

            // Casting a byte to the enum does not fail, even for a value with no matching
            // CommandCode member. Such a value is caught instead by the default case of
            // CreateEmptyCommand.
            CommandCode commandCode = (CommandCode)reader.ReadByte();
            // The command object has to exist before any payload is read, because the concrete
            // subclass chosen by the code decides how the remaining bytes are parsed.
            PeripheralCommandBase command = this.CreateEmptyCommand(commandCode);
            // The reader that supplied the code byte is handed on unchanged, so the command reads
            // its payload from where that read left off rather than from the start of the buffer.
            command.LoadPayload(reader);
            return command;
        }

        /// <summary>
        /// Creates a command of type PeripheralCommandBase.
        /// </summary>
        /// <param name="commandCode">Command code.</param>
        /// <param name="data">Command data.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="length">Length.</param>
        /// <returns>Command PeripheralCommandBase.</returns>
        public PeripheralCommandBase CreateCommand(CommandCode commandCode, byte[] data, int offset, int? length) {
            // Here the code is supplied separately, so the buffer slice holds only payload. The
            // command is created first, so an unknown code throws before any reader is built over
            // the data.
            PeripheralCommandBase command = this.CreateEmptyCommand(commandCode);
            // The offset and length pick out the payload slice. The length is passed through as
            // given, including null.
            CommandReader reader = new CommandReader(data, offset, length);
            command.LoadPayload(reader);
            return command;
        }

        /// <summary>
        /// Creates a command of type PeripheralCommandBase.
        /// </summary>
        /// <param name="commandCode">Command code.</param>
        /// <param name="data">Command data.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="length">Length.</param>
        /// <returns>Command PeripheralCommandBase.</returns>
        public IDeviceCommand CreateCommand(byte commandCode, byte[] data, int offset, int? length) {
            // Casts the raw byte to CommandCode and delegates to the typed overload. It returns
            // the same object typed as IDeviceCommand, and an unknown byte throws there in the
            // same way.
            return this.CreateCommand((CommandCode)commandCode, data, offset, length);
        }

        /// <summary>
        /// Creates the empty command.
        /// </summary>
        /// <returns>The empty command.</returns>
        /// <param name="responseCode">Response code.</param>
        public PeripheralCommandBase CreateEmptyCommand(CommandCode responseCode) {
            // Each case returns a new instance, so callers never share command objects. The enum
            // value alone decides which subclass will parse the payload in LoadPayload. A new
            // command code needs a case here, or it falls into default and throws. The parameter
            // is named responseCode, but every caller in this class passes the command code.
            switch (responseCode) {
                case CommandCode.ReadIdentification: return new ReadIdentificationCommand();
                case CommandCode.SearchMedium: return new SearchMediumCommand();
                case CommandCode.DisconnectMedium: return new DisconnectMediumCommand();
                case CommandCode.SearchComponent: return new SearchComponentCommand();
                case CommandCode.DisconnectComponent: return new DisconnectComponentCommand();
                case CommandCode.ReadSerialNumber: return new ReadSerialNumberCommand();
                case CommandCode.WriteSerialNumber: return new WriteSerialNumberCommand();
                case CommandCode.ConnectSegment: return new ConnectSegmentCommand();
                case CommandCode.ReadBlock: return new ReadBlockCommand();
                case CommandCode.WriteBlock: return new WriteBlockCommand();
                case CommandCode.ReadFixData: return new ReadFixDataCommand();
                case CommandCode.ReadMediumStatus: return new ReadMediumStatusCommand();
                case CommandCode.WriteMediumStatus: return new WriteMediumStatusCommand();
                case CommandCode.ReadSegmentStatus: return new ReadSegmentStatusCommand();
                case CommandCode.WriteSegmentStatus: return new WriteSegmentStatusCommand();
                case CommandCode.ReadStartEndDate: return new ReadStartEndDateCommand();
                case CommandCode.WriteStartEndDate: return new WriteStartEndDateCommand();
                case CommandCode.ReadMutationNumber: return new ReadMutationNumberCommand();
                case CommandCode.WriteMutationNumber: return new WriteMutationNumberCommand();
                case CommandCode.ReadValidation: return new ReadValidationCommand();
                case CommandCode.WriteValidation: return new WriteValidationCommand();
                case CommandCode.ReadEventStatus: return new ReadEventStatusCommand();
                case CommandCode.WriteEventStatus: return new WriteEventStatusCommand();
                case CommandCode.ReadMutationSegmentInfo: return new  ReadMutationSegmentInfoCommand();
                case CommandCode.WriteMutationSegmentInfo: return new WriteMutationSegmentInfoCommand();
                case CommandCode.ReadLaunchSegmentInfo: return new ReadLaunchSegmentInfoCommand();
                case CommandCode.WriteLaunchSegmentInfo: return new WriteLaunchSegmentInfoCommand();
                case CommandCode.ReadFatalHistory: return new ReadFatalHistoryCommand();
                case CommandCode.ReadSegmentLength: return new ReadSegmentLengthCommand();
                case CommandCode.ReadTimeZone: return new ReadTimeZoneCommand();
                case CommandCode.WriteTimeZone: return new WriteTimeZoneCommand();
                case CommandCode.WriteCommunicationStatus: return new WriteCommunicationStatusCommand();
                case CommandCode.ReadCommunicationStatus: return new ReadCommunicationStatusCommand();
                case CommandCode.WriteTimeZoneStatus: return new WriteTimeZoneStatusCommand();
                case CommandCode.ReadTimeZoneStatus: return new ReadTimeZoneStatusCommand();
                case CommandCode.WriteLastTalPage: return new WriteLastTalPageCommand();
                case CommandCode.ReadLastTalPage: return new ReadLastTalPageCommand();
                case CommandCode.EnableSc: return new EnableScCommand();
                case CommandCode.DisableSc: return new DisableScCommand();
                case CommandCode.EraseScList: return new EraseScListCommand();
                case CommandCode.ReadScList: return new ReadScListCommand();
                case CommandCode.SelectMedium: return new SelectMediumCommand();
                case CommandCode.ReadVisionMutationNumber: return new ReadVisionMutationNumberCommand();
                case CommandCode.WriteVisionMutationNumber: return new WriteVisionMutationNumberCommand();
                case CommandCode.WriteMediumStatus2: return new WriteMediumStatus2Command();
                case CommandCode.ReadMediumStatus2: return new ReadMediumStatus2Command();
                case CommandCode.SearchDesStartupMedium: return new SearchDesStartupMediumCommand();
                case CommandCode.SearchOssStartupMedium: return new SearchOssStartupMediumCommand();
                case CommandCode.SearchOssComponent: return new SearchOssComponentCommand();
                case CommandCode.GetServiceFlags: return new GetServiceFlagsCommand();
                case CommandCode.SetServiceFlags: return new SetServiceFlagsCommand();
                case CommandCode.GetLaunchStamp: return new GetLaunchStampCommand();
                case CommandCode.DeleteLaunchStamp: return new DeleteLaunchStampCommand();
                case CommandCode.GetBatteryState: return new GetBatteryStateCommand();
                case CommandCode.WriteSeaSegment: return new WriteSeaSegmentCommand();
                case CommandCode.ReadStackUsage: return new ReadStackUsageCommand();
                case CommandCode.UpdateSoftware: return new UpdateSoftwareCommand();
                case CommandCode.UpdateFlashErase: return new UpdateFlashEraseCommand();
                case CommandCode.UpdateFrame: return new UpdateFrameCommand();
                case CommandCode.ReadBleRssi: return new ReadBleRssiCommand();
                case CommandCode.ReadTxpType: return new ReadTxpTypeCommand();
                case CommandCode.ReadLegicInfo: return new ReadLegicInfoCommand();
                case CommandCode.ReadBleMac: return new ReadBleMacCommand();
                case CommandCode.ReadBootloaderInfo: return new ReadBootloaderInfoCommand();
                case CommandCode.GetCertificatePassword: return new GetCertificatePasswordCommand();
                default:
                    // The code is formatted as two uppercase hex digits, for example a code of 10
                    // reads 0x0A and 171 reads 0xAB, so the failing value can be matched against
                    // the telegram bytes.
                    throw new ArgumentOutOfRangeException(string.Format("Unknown command code 0x{0:X2}", (int)responseCode));
            }
        }
    }
}
