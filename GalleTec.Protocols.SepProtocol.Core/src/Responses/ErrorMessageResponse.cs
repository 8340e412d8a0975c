/*
 * Decodes an error reply whose payload holds the failed command (byte 0), the error code (1), the
 * file hash (2-3), the line number (4-5) and up to ten bytes of error data (6-15). Every getter
 * except FailedCommand falls back to a neutral value when Data is too short, so partial replies
 * can still be formatted.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using System;
using System.Linq;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ErrorMessageResponse : DeviceResponse
    {
        public DeviceCommandResponseCode FailedCommand
        {
            // This getter has no guard and throws when Data is empty.
            get => (DeviceCommandResponseCode)this.Data[0];
        }

        public CommandError CommandError
        {
            get
            {
                try
                {
                    return (CommandError)this.Data[1];
                }
                catch
                {
                    return CommandError.NoError;
                }
            }
        }

        public int FileHash
        {
            get
            {
                try
                {
                    // BitConverter uses the machine's byte order here, not
                    // EndianBitConverter.Little.
                    return (int)BitConverter.ToUInt16(this.Data, 2);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public int LineNumber
        {
            get
            {
                try
                {
                    return (int)BitConverter.ToUInt16(this.Data, 4);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public byte[] ErrorData
        {
            get
            {
                try
                {
                    // Skip and Take return fewer bytes for a short payload instead of throwing;
                    // for example, an 8-byte payload yields 2 bytes.
                    return this.Data.Skip<byte>(6).Take<byte>(10).ToArray<byte>();
                }
                catch
                {
                    return new byte[10];
                }
            }
        }

        public CommandErrorSubCode SubCode
        {
            get
            {
                try
                {
                    // Reads the same byte as the first byte of ErrorData.
                    return (CommandErrorSubCode)this.Data[6];
                }
                catch
                {
                    return (CommandErrorSubCode)0;
                }
            }
        }

        public ErrorMessageResponse()
        {
        }

        public ErrorMessageResponse(DeviceResponse deviceResponse)
        {
            if (deviceResponse.ResponseCode != DeviceCommandResponseCode.ErrorMessage)
                throw new ArgumentException("Can't cast deviceResponse to ErrorMessageResponse");
            // Takes over the wrapped response's code byte and payload.
            this.Response = deviceResponse.Response;
            this.Data = deviceResponse.Data;
        }

        public ErrorMessageResponse(
          DeviceCommandResponseCode commandCode,
          CommandError error)
        {
            this.Response = byte.MaxValue;
            // Only the first two fields are filled, so FileHash and LineNumber read 0, ErrorData
            // is empty and SubCode is 0.
            this.Data = new byte[2];
            this.Data[0] = (byte)commandCode;
            this.Data[1] = (byte)error;
        }

        public override string ToString() => string.Format("Error ({0}, {1}) {2}@0x{3:X4}", (object)this.FailedCommand, (object)this.CommandError, (object)this.LineNumber, (object)this.FileHash);
    }
}
