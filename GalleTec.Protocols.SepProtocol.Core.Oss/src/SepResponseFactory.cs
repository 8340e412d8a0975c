/*
 * Turns a raw reply into a typed response. The first byte picks a response class by name through
 * reflection, and the rest becomes Data and is parsed by that class's LoadPayload. The generic
 * CreateResponse also turns device errors and unexpected types into ErrorMessageException.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams
{
    public class DeviceResponseFactory
    {
        public DeviceResponseBase CreateResponse (byte[] data)
        {
            CommandReader reader = new CommandReader (data);
            // The data must hold at least this code byte; the reader is then left at the first
            // payload byte for LoadPayload.
            var commandResponseCode = (DeviceCommandResponseCode)reader.ReadByte ();
            var response = CreateEmptyResponse (commandResponseCode, data);
            // The reply keeps its code and raw payload beside the fields that LoadPayload reads.
            response.ResponseCode = commandResponseCode;
            // Data drops the code byte, so a 5-byte reply gives 4 payload bytes copied from index
            // 1.
            response.Data = new byte[data.Length - 1];
            Array.Copy (data, 1, response.Data, 0, response.Data.Length);
            response.LoadPayload (reader);
            return response;
        }

        public T CreateResponse<T> (byte[] data) where T : DeviceResponseBase
        {
            var untypedResponse = CreateResponse (data);
            // An error reply throws even when T is ErrorMessageResponse.
            if (untypedResponse is ErrorMessageResponse) {
                throw new ErrorMessageException((ErrorMessageResponse)untypedResponse);
            }
            var response = untypedResponse as T;
            if (response == null) {
                // For example, this gives "Expected ReadBatteryStateResponse but got
                // DeviceResponse" when the code has no class of its own.
                throw new ErrorMessageException (string.Format ("Expected {0} but got {1}", typeof(T).Name,untypedResponse.GetType().Name));
            }
            return response;
        }

        public DeviceResponse CreateEmptyResponse (DeviceCommandResponseCode responseCode, byte[] data = null)
        {
            try {
                var type = typeof(DeviceResponse);
                // The class name is built from the enum name, so the code ErrorMessage maps to
                // ErrorMessageResponse in the responses namespace; renaming a class or an enum
                // member breaks the match.
                return (DeviceResponse)Activator.CreateInstance (
                    type.Assembly.GetType (string.Format ("{0}.{1}Response", type.Namespace, responseCode), true));
            }
            catch (TypeLoadException) {
                // GetType throws TypeLoadException when no class matches, so such codes fall back
                // to a plain DeviceResponse holding the code.
                return new DeviceResponse(responseCode, data);
            }
            catch {
                // Any other failure, such as a class without a public parameterless constructor,
                // becomes ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException (string.Format ("Unknown command code 0x{0:X2}", (byte)responseCode));
            }
        }
    }

    public class ErrorMessageException : Exception
    {
        readonly ErrorMessageResponse error;

        public ErrorMessageException (ErrorMessageResponse error)
        {
            this.error = error;
            this.Error = error.Error;
            this.Response = error;
        }

        public ErrorMessageException (string message):base(message)
        {
            // Message-only errors are tagged ErrorInCommunication and leave Response null.
            Error = Common.Telegrams.Data.CommandError.ErrorInCommunication;
        }

        public Common.Telegrams.Data.CommandError Error{ get; private set;}

        public ErrorMessageResponse Response { get; private set; }

        /// <summary>
        /// Falls back to the base description when the message-only constructor left the error
        /// field null.
        /// </summary>
        public override string ToString ()
        {
            if (error == null) {
                return base.ToString ();
            }
            // Shows the failed command, the error, the line number, the file hash, the extra bytes
            // as dash-separated hex, and the stack trace.
            return string.Format ("{0} returned {1} at line {2}:{3} \n{4}\n{5}",
                error.FailedCommand, error.Error, error.LineNumber, error.FileHash, BitConverter.ToString(error.ErrorData), this.StackTrace);
        }
    }

}
