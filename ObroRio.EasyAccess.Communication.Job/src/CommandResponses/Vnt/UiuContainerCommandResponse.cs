/*
 * Unwraps a device reply that arrives as a hex string inside a text response. ParseData is sealed
 * and empty, so the caller has to call ParseUiuResponse after construction. That method turns the
 * hex into bytes and decrypts them in place. It then skips a fixed header, records DeviceCode and
 * reads an object code. The object code selects an ErrorResponse or, through CreateCommandResult,
 * one of the UIU reply types, which is then parsed.
 */
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.Encryption;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using System;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class UiuContainerCommandResponse : VntCommandResponse
    {
        public UiuContainerCommandResponse(string operationName, string dataString)
            : base(operationName, dataString) { }

        /// <summary>
        /// Sealed and empty so that no subclass parses the hex payload during construction;
        /// ParseUiuResponse does that work on demand.
        /// </summary>
        protected sealed override void ParseData() { }

        public CommandResult ParseUiuResponse()
        {
            // ReadChars continues after the error code that the base class already parsed. An odd
            // number of hex digits throws InvalidCastException.
            string data = ReadChars();
            if (data.Length % 2 != 0) throw new InvalidCastException();

            var dataBytes = new byte[data.Length / 2];
            for (int i = 0; i < data.Length; i += 2)
            {
                int high = data[i];
                int low = data[i + 1];

                // Each character is mapped to a 4-bit value from its character code. Codes below
                // 58 ('0'–'9') subtract 48, codes below 71 ('A'–'F') subtract 55, and anything
                // else (the lowercase letters) subtracts 87. For example, "3F" gives x = 51 - 48 =
                // 3 and y = 70 - 55 = 15, so the value is (3 << 4) | 15 = 63. Other characters are
                // not rejected.
                int x = high < 58 ? high - 48 : high < 71 ? high - 55 : high - 87;
                int y = low < 58 ? low - 48 : low < 71 ? low - 55 : low - 87;

                int value = (x << 4) | y;

                dataBytes[i / 2] = (byte)value;
            }

            // The key index is taken from byte 3 before decryption. Decryption works in place on
            // dataBytes starting at offset 8, so the CommandReader below sees the decrypted bytes.
            byte encryptionKeyIndex = dataBytes[3];
            SeaNetEncryption.Decrypt(dataBytes, encryptionKeyIndex, 8, dataBytes.Length - 3);

            var reader = new CommandReader(dataBytes);
            // The header widths 8+16+8+16+8+8 add up to 64, which is eight bytes at 8 per byte.
            // DeviceCode therefore starts at byte 8, the same offset passed to Decrypt.
            reader.ReadInt(8); //Body Type
            reader.ReadInt(16); //Source
            reader.ReadInt(8); //Destination
            reader.ReadInt(16); //Reserved 1
            reader.ReadInt(8); //Next
            reader.ReadInt(8); //Length

            // DeviceCode is set before the object code is checked, so it is filled in even when no
            // result is returned.
            DeviceCode = reader.ReadInt(16);

            int command = reader.ReadInt(8); //ObjectCode

            CommandResult result = null;
            ComponentCommandCodes commandCode = (ComponentCommandCodes)command;
            switch (commandCode)
            {
                // Extension replies carry one more byte, the subcommand, which selects the
                // concrete reply type.
                case ComponentCommandCodes.UiuExtensionCommands:
                    var subCommand = (byte)reader.ReadInt(8); //Subcommand
                    result = CreateCommandResult(subCommand, reader);
                    break;
                case ComponentCommandCodes.ErrorResponse:
                    // ErrorResponse is given the object code itself, not a subcommand.
                    result = new ErrorResponse((byte)command, reader);
                    break;
            }

            // An unknown object code or subcommand leaves result null; in that case nothing is
            // parsed and the caller receives null.
            if (result != null)
                result.Parse();

            return result;
        }

        public int DeviceCode { get; private set; }

        /// <summary>
        /// Maps a subcommand byte to a reply object that shares the given reader. The object is not
        /// parsed here; ParseUiuResponse does that. An unmatched code returns null.
        /// </summary>
        private CommandResult CreateCommandResult(byte subCommand, CommandReader reader)
        {
            CommandResult result = null;
            var commandCode = (UiuCommandCodes)subCommand;
            switch (commandCode)
            {
                case UiuCommandCodes.EnableCommands:
                    result = new EnableCommandsResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadLockInterfaceConfiguration:
                    result = new ReadLockInterfaceConfigurationResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.WriteLockInterfaceConfiguration:
                    result = new WriteLockInterfaceConfigurationResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadLockData:
                    result = new ReadLockDataResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadExtendedLockData:
                    result = new ReadExtendedLockDataResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.WriteLockData:
                    result = new WriteLockDataResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.WriteExtendedLockData:
                    result = new WriteExtendedLockDataResponse(subCommand, reader);
                    break;
                // Both media list read codes produce the denied-list reply types. The
                // authorization list code further down produces ReadMediaListResponse.
                case UiuCommandCodes.ReadMediaList:
                    result = new ReadDeniedMediaListResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadMediaListContinue:
                    result = new ReadDeniedMediaListContinueResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.WriteMediaList:
                    result = new WriteMediaListResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadTransactions:
                    result = new ReadTransactionsResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadTransactionsContinue:
                    result = new ReadTransactionsContinueResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadInterfaceStatus:
                    result = new ReadInterfaceStatusResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.DeleteTransactions:
                    result = new DeleteTransactionsResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.InitLock:
                    result = new InitLockResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadAuthorizationList:
                    result = new ReadMediaListResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.WriteAuthorizationList:
                    result = new WriteAuthorizationMediaListResponse(subCommand, reader);
                    break;
                case UiuCommandCodes.ReadIndentification:
                    result = new ReadIdentificationResponse(subCommand, reader);
                    break;
            }

            return result;
        }
    }
}
