/*
 * Gives every OSS response a typed response code and a success check. Each subclass parses its own
 * payload in LoadPayload, which the response factory calls after filling Data.
 * ErrorMessageResponse is the class used when the device reports a failed command.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class DeviceResponse : DeviceResponseBase
    {
        public DeviceResponse()
        {
        }

        public DeviceResponse (DeviceCommandResponseCode responseCode, byte[] data) : base (data)
        {
            ResponseCode = responseCode;
        }

        public DeviceCommandResponseCode ResponseCode {
            get { return (DeviceCommandResponseCode)Response; }
            set { Response = (byte)value; }
        }

        public override bool HasSucceeded {
            get {
                // Only the ErrorMessage code counts as failure; any other code, even one with no
                // enum name, counts as success.
                return ResponseCode != DeviceCommandResponseCode.ErrorMessage;
            }
        }

        public override string ToString ()
        {
            // A Response byte of 10 prints as the enum name followed by "(0x0A)".
            return string.Format("{0} (0x{1:X2})", ResponseCode, Response);
        }

        internal virtual void LoadPayload (CommandReader reader)
        {

        }

        protected virtual void SavePayload (CommandWriter writer)
        {
        }
    }

    public class ErrorMessageResponse : DeviceResponse
    {
        public ErrorMessageResponse ()
        {
        }

        public DeviceCommandResponseCode FailedCommand{ get; set;}

        public Common.Telegrams.Data.CommandError Error { get; set; }

        public int FileHash { get; private set;}

        public int LineNumber{ get; private set; }

        public byte[] ErrorData { get; private set; }

        public Common.Telegrams.Data.CommandErrorSubCode SubCode {
            // Reads the first byte of the extra data, so LoadPayload must have run first.
            get{ return (Common.Telegrams.Data.CommandErrorSubCode)ErrorData [0];}
        }

        /// <summary>
        /// Reads 16 bytes in order: failed command, error, a 16-bit file hash, a 16-bit line
        /// number, then 10 bytes of extra data.
        /// </summary>
        internal override void LoadPayload (CommandReader reader)
        {
            FailedCommand = (DeviceCommandResponseCode)reader.ReadByte ();
            Error = (Common.Telegrams.Data.CommandError)reader.ReadByte ();
            FileHash = reader.ReadInt (16);
            LineNumber = reader.ReadInt (16);
            ErrorData = reader.ReadBytes (10);
        }

        protected override void SavePayload (CommandWriter writer)
        {
        }
    }
}
